/*
 * Unit tests that drive the built level through Level.Play at 60 frames a second and check the
 * numbers the scripts leave on the player, home, enemies, blocks and ground. Each test gets a
 * fresh level from the constructor: the random seed is fixed at 0, the level is loaded, and 0.1
 * seconds of idle play pass before player.timer is reset. Helpers find scene objects by tag and
 * copy the block spawner's enemy and loot into the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    readonly Player player;
    readonly SpriteRenderer sprite;
    const float frame = 1 / 60f;

    public GameTests()
    {
        // A fixed seed makes the spawner's random choices repeat from run to run.
        Random.InitState(0);
        player = Level.Load();
        sprite = player.GetComponent<SpriteRenderer>();
        // Six idle frames let every script's Start run and the player come to rest on the ground.
        Level.Play(0, 0.1f);
        player.timer = 0;
    }

    static GameObject[] Tagged(string tag) => Engine.scene.Where(o => o.tag == tag).ToArray();
    /// <summary>
    /// The first Block in the scene is the copy made in Level.Load, and its spawner holds the enemy
    /// and loot originals.
    /// </summary>
    static Blockspawner Spawner => Tagged("Block")[0].GetComponent<Blockspawner>();
    static GameObject Spawn(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    [Fact]
    public void RunMovesAtSpeedTimesAxisHalvedWithoutStaminaOrInTheAir()
    {
        Assert.Same(player.player[0], sprite.sprite);
        Level.Play(-0.5f, 1);
        // Axis -0.5 for 1 second moving 5 units means 10 units a second at full axis.
        Assert.Equal(-5, player.transform.position.x, 3);
        Assert.Same(player.player[2], sprite.sprite);
        Assert.True(sprite.flipX);
        player.stamina = 0;
        player.timer = 0;
        Level.Play(1, 0.1f);
        // From -5, axis 1 for 0.1 seconds with no stamina moves only 0.5, half of the 1 unit at
        // full speed.
        Assert.Equal(-4.5, player.transform.position.x, 3);
        Assert.False(sprite.flipX);
        player.transform.position = new Vector3(0, 10, 0);
        player.stamina = 100;
        // One frame at y 10 leaves the player in the air before the 0.1 seconds at axis -1, which
        // again covers only 0.5.
        Level.Play(0, frame);
        Level.Play(-1, 0.1f);
        Assert.Equal(-0.5, player.transform.position.x, 3);
        Assert.Same(player.player[3], sprite.sprite);
        Assert.True(sprite.flipX);
    }

    [Fact]
    public void JumpOnTheGroundCosts25StaminaAndIsRefusedWithLessOrInTheAir()
    {
        player.stamina = 24;
        Level.Play(0, frame, true);
        // 24 stamina is one short of the jump's cost, so the stamina stays unchanged.
        Assert.Equal(24, player.stamina);
        player.stamina = 25;
        Level.Play(0, frame, true);
        Assert.Equal(0, player.stamBar.value);
        Level.Play(0, 0.3f);
        // Within 0.3 seconds after the jump the player is expected between 2.5 and 2.7 units up.
        Assert.InRange(player.transform.position.y, 2.5, 2.7);
        player.stamina = 100;
        Level.Play(0, frame, true);
        // Still in the air, a jump with plenty of stamina takes nothing.
        Assert.Equal(100, player.stamina);
    }

    [Fact]
    public void StaminaComesBackAPointEvery015SecondsUpTo200()
    {
        player.stamina = 190;
        Level.Play(0, 0.9f);
        // 0.9 seconds at one point every 0.15 seconds is 6 points: 190 becomes 196, and the next
        // second's 6 or 7 points stop at 200.
        Assert.Equal(196, player.stamBar.value);
        Level.Play(0, 1);
        Assert.Equal(200, player.stamBar.value);
    }

    [Fact]
    public void DistanceKeepsTheFurthestX()
    {
        Level.Play(1, 0.5f);
        Level.Play(-1, 0.3f);
        Assert.Equal("Distance Reached: " + player.distance, player.traveled.text);
        // 0.5 seconds at 10 units a second reaches x 5; walking back 0.3 seconds leaves the
        // distance at that furthest x.
        Assert.Equal(5, player.distance, 3);
    }

    [Fact]
    public void TouchingLootAddsOneAndRemovesIt()
    {
        var loot = Spawn(Spawner.loot, player.transform.position);
        Level.Play(0, frame);
        Assert.Equal("X 1", player.Loot.text);
        Assert.DoesNotContain(loot, Engine.scene);
    }

    [Fact]
    public void DeliveringLootHomeHealsCappedAt200AndHandsItOver()
    {
        player.lootHeld = 3;
        player.health = 100;
        player.stamina = 190;
        // The home box spans -7 to -5, so a 1-unit player at x -4.6 overlaps it by 0.1.
        player.transform.position = new Vector3(-4.6f, 0.5f, 0);
        Level.Play(0, frame);
        // Three loot at 20 heal each raise 100 to 160, and the stamina of 190 is filled to 200.
        Assert.Equal(160, player.healthBar.value);
        Assert.Equal(200, player.stamBar.value);
        Assert.Equal("X 0", player.Loot.text);
        Assert.Equal(3, Tagged("Home")[0].GetComponent<HomeScript>().lootCount);
    }

    [Fact]
    public void HomeMovesRightWhileItHoldsLootUsingOneEvery25Seconds()
    {
        var home = Tagged("Home")[0].GetComponent<HomeScript>();
        home.LootChange(1);
        // After 2.4 seconds the one loot is still held; by 2.6 it is used up and the home has
        // moved right of -6, then stays put.
        Level.Play(0, 2.4f);
        Assert.Equal(1, home.lootCount);
        Level.Play(0, 0.2f);
        float stopped = home.transform.position.x;
        Assert.True(stopped > -6);
        Level.Play(0, 1);
        Assert.Equal(stopped, home.transform.position.x);
    }

    [Fact]
    public void EnemyChasesThePlayerFasterFurtherFromHomeAndIsRemovedNearHome()
    {
        var far = Spawn(Spawner.enemy, new Vector3(30, 5, 0));
        var near = Spawn(Spawner.enemy, new Vector3(-6, 5, 0));
        // This enemy starts within the home's reach and is expected gone within the first 0.1
        // seconds.
        var gone = Spawn(Spawner.enemy, new Vector3(-5, 1, 0));
        Level.Play(0, 0.1f);
        Assert.DoesNotContain(gone, Engine.scene);
        // The enemy 36 units from home covers more ground in 0.1 seconds than the one at home's x.
        Assert.True(30 - far.transform.position.x > Vector2.Distance(near.transform.position, new Vector2(-6, 5)));
        Level.Play(0, 6);
        Assert.True(Vector2.Distance(far.transform.position, player.transform.position) < 5);
    }

    [Fact]
    public void EnemyTouchesCost25HealthAndKillOnceAtZero()
    {
        Assert.False(player.Buttons.activeSelf);
        player.health = 30;
        Hit();
        // 30 - 25 = 5 leaves the player alive with no death text.
        Assert.Equal(5, player.healthBar.value);
        Assert.Null(player.Death.text);
        Hit();
        Assert.Equal("YOU LOSE", player.Death.text);
        Assert.True(player.Buttons.activeSelf);
        Assert.Equal(0, player.speed);
        Assert.Equal(0, player.stamina);
        Hit();
        // A third hit still takes 25 (5 - 25 - 25 = -45), but the death turn stays at 90 degrees
        // instead of adding up.
        Assert.Equal(-45, player.health);
        Assert.Equal(90, player.transform.rotation.angle);

        void Hit()
        {
            Spawn(Spawner.enemy, player.transform.position);
            Level.Play(0, frame);
        }
    }

    [Fact]
    public void EachBlockLaysOneNextBlock1To4UnitsRightWithin10Units()
    {
        Level.Play(0, 1);
        var blocks = Tagged("Block").Select(b => (Vector2)b.transform.position).OrderBy(p => p.x).ToList();
        Level.Play(0, 1);
        // A second run adds no block, so each block lays only once.
        Assert.Equal(blocks.Count, Tagged("Block").Length);
        Assert.All(blocks.Zip(blocks.Skip(1)), pair => Assert.InRange(pair.Second.x - pair.First.x, 1, 4));
        Assert.All(blocks, b => Assert.Equal(2, b.y));
        // The last block lies past x 10 and the one before it within 10, so laying stops past that
        // point.
        Assert.True(blocks[^2].x <= 10 && blocks[^1].x > 10);
    }

    [Fact]
    public void NewBlockMayDropLootAndAnEnemyOneUnitAbove()
    {
        // Seed 79 makes the first block's roll drop both a loot and an enemy at (4, 3), one unit
        // above it.
        Random.InitState(79);
        Level.Load();
        Level.Play(0, frame);
        Assert.Equal(new Vector3(4, 3, 0), Tagged("Loot").Single().transform.position);
        Assert.Equal(new Vector3(4, 3, 0), Tagged("Enemy").Single().transform.position);
    }

    [Fact]
    public void TouchedBlockIsFreedAfter08SecondsAndDestroyed06LaterLeavingSmoke()
    {
        var block = Tagged("Block")[0];
        var body = block.GetComponent<Rigidbody2D>();
        // The block's top is at 2.5, so a player at y 3 stands on it.
        player.transform.position = new Vector3(4, 3, 0);
        Level.Play(0, 0.75f);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        Level.Play(0, 0.1f);
        Assert.Equal(RigidbodyConstraints2D.None, body.constraints);
        // Freed at about 0.8 seconds, the block is still there at 1.35 and gone by 1.45, some 0.6
        // seconds later.
        Level.Play(0, 0.5f);
        Assert.Contains(block, Engine.scene);
        Level.Play(0, 0.1f);
        Assert.DoesNotContain(block, Engine.scene);
        // The smoke object has no tag, so an Untagged object is left in the scene.
        Assert.Contains(Engine.scene, o => o.tag == "Untagged");
    }

    [Fact]
    public void EachGroundPieceLaysOneNext10UnitsRightWithin10Units()
    {
        Level.Play(1, 0.5f);
        // At x 5 after 0.5 seconds pieces stand at 0, 10 and 20; at about x 11 a piece at 30 is
        // added.
        Assert.Equal(new[] { 0f, 10, 20 }, Tagged("Ground").Select(g => g.transform.position.x));
        Level.Play(1, 0.6f);
        Assert.Equal(new[] { 0f, 10, 20, 30 }, Tagged("Ground").Select(g => g.transform.position.x));
    }
}
