/*
 * Builds the level in code: a player with its bars, texts and ground probe, a home, a ground
 * piece, an enemy, a loot box and a frozen block, each box made by Box with a sized Collider2D.
 * Only the player and home go into the scene through Engine.Load. Copies of ground and block are
 * then put in with Object.Instantiate, while the enemy, loot and the originals of ground and block
 * stay outside the scene, held only in script fields. Play then drives Engine.Step frame by frame
 * with Input set.
 */
using UnityEngine;
using UnityEngine.UI;

// Builds in code what the game's scene holds, with blank art, and hands the scene's objects to the engine.
public static class Level
{
    public const int GroundLayer = 8;

    public static Player Load()
    {
        var player = new GameObject { tag = "Player" };
        player.AddComponent<Collider2D>();
        player.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        player.AddComponent<SpriteRenderer>();
        // A 1-unit box at y 0.5 has its bottom at 0, the top of the ground copy placed at y -0.5
        // below.
        player.transform.position = new Vector3(0, 0.5f, 0);
        var script = player.AddComponent<Player>();
        script.health = script.stamina = 200;
        script.heal = script.vigor = 20;
        script.player = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        script.groundcheck = new GameObject().transform;
        script.groundcheck.parent = player.transform;
        // Half a unit down from the player's centre is the bottom edge of its 1-unit box.
        script.groundcheck.localPosition = new Vector3(0, -0.5f, 0);
        // Layer 8 gives the mask 256, the bit that Physics2D.OverlapCircle tests against each
        // box's layer; ground and block are put on that layer.
        script.whatIsGround = 1 << GroundLayer;
        script.healthBar = new GameObject().AddComponent<Slider>();
        script.stamBar = new GameObject().AddComponent<Slider>();
        script.healthBar.value = script.stamBar.value = 200;
        script.traveled = new GameObject().AddComponent<Text>();
        script.Death = new GameObject().AddComponent<Text>();
        script.Loot = new GameObject().AddComponent<Text>();
        script.Loot.text = "X 0";
        script.Buttons = new GameObject();

        var home = Box("Home", 2, 2, true);
        home.transform.position = new Vector3(-6, 1, 0);
        var homeScript = home.AddComponent<HomeScript>();
        homeScript.speed = 2;
        homeScript.player = player;

        var ground = Box("Ground", 10, 1, false);
        ground.layer = GroundLayer;
        var groundScript = ground.AddComponent<Ground>();
        groundScript.ground = ground;
        groundScript.player = player;

        var enemy = Box("Enemy", 1, 1, true);
        enemy.AddComponent<Enemy>().speed = 3;
        var block = Box("Block", 1, 1, false);
        block.layer = GroundLayer;
        block.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        var spawner = block.AddComponent<Blockspawner>();
        spawner.block = block;
        spawner.loot = Box("Loot", 0.5f, 0.5f, true);
        spawner.enemy = enemy;
        spawner.smoke = new GameObject();
        spawner.player = player;

        // Engine.Load clears the scene, routines and contacts first, so calling Load again starts
        // over.
        Engine.Load(player, home);
        Object.Instantiate(ground, new Vector3(0, -0.5f, 0), Quaternion.identity);
        // The block keeps FreezeAll, so the engine's gravity loop skips it until that is changed.
        Object.Instantiate(block, new Vector3(4, 2, 0), Quaternion.identity);
        return script;
    }

    // Holds the Horizontal axis for that long at 60 frames a second, pressing space on the first frame.
    public static void Play(float axis, float seconds, bool jump = false)
    {
        Input.horizontal = axis;
        // The loop runs while frame < seconds * 60, so a count that is not whole rounds up, and
        // any positive time runs at least one frame.
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Input.spaceDown = jump && frame == 0;
            Engine.Step(1 / 60f);
        }
    }

    static GameObject Box(string tag, float width, float height, bool trigger)
    {
        var box = new GameObject { tag = tag }.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box.gameObject;
    }
}
