/*
 * Moves the home object to the right only while it holds loot, spending one loot every 2.5 s. Its
 * speed is raised by a tenth of its distance to the player, and the player adds loot through
 * LootChange.
 */
using UnityEngine;

public class HomeScript : MonoBehaviour
{

    public int lootCount;
    public float speedMod = 1f;
    public float speed;
    public float timer = 0;
    Vector2 target;
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        target = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(lootCount > 0)
        {
            timer += Time.deltaTime;
            if(timer >= 2.5)
            {
                if (lootCount > 0)
                    lootCount--;

                timer = 0;
            }
        }


        float distance = Vector2.Distance(transform.position, player.transform.position);
        // Once speedMod goes above 10, this update stops and speedMod keeps that value.
        if (speedMod <= 10)
            speedMod = distance / 10;
        if (lootCount > 0)
        {
            target.x = transform.position.x + speed;
            transform.position = Vector2.MoveTowards(transform.position, target, (speed + speedMod) * Time.deltaTime);
        }
    }

    public void LootChange(int change)
    {
        lootCount += change;
    }
}
