/*
 * Builds a platform path one block at a time. When a block starts, it may place loot or an enemy
 * one unit above itself. Once the player comes within 10 units on x, it clones the block prefab to
 * its right, one time only. When the player touches it, it unfreezes after 0.8 s and is destroyed
 * with smoke 0.6 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blockspawner : MonoBehaviour
{

    public GameObject enemy;
    public GameObject loot;
    public GameObject block;
    public GameObject player;
    public float distance;
    public bool spawned = false;
    public bool first = true;
    public GameObject smoke;


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            DetachStart(0.8f);
        }
        // A block that meets another block at exactly its own x position removes itself, but only
        // when first is false.
        if (collision.gameObject.tag == "Block" && first == false)
        {
            if (transform.position.x == collision.transform.position.x)
            {
                Destroy(gameObject);
            }
        }
    }
    void Start()
    {
        first = true;
        int space = Random.Range(0, 20);
        // Only 18 and 19 of the values 0 to 19 pass, so loot appears with a 2 in 20 chance.
        if (space >= 18)
        {
            Vector2 position = transform.position;
            position.y = transform.position.y + 1f;
            Instantiate(loot, position, transform.rotation);
        }
        int creature = Random.Range(0, 40);
        // Integer Range excludes 40, so 37, 38 and 39 pass, giving a 3 in 40 chance of an enemy.
        if (creature >= 37)
        {
            Vector2 position = transform.position;
            position.y = transform.position.y + 1;
            Instantiate(enemy, position, transform.rotation);
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (spawned == false)
            distance = Mathf.Abs(player.transform.position.x - transform.position.x);

        if (distance <= 10 && spawned == false)
        {
            Vector2 position = transform.position;
            position.y = transform.position.y;
            // Integer Range(1, 5) gives a gap of 1 to 4 units.
            position.x = transform.position.x + Random.Range(1, 5);
            Instantiate(block, position, transform.rotation);
            // Setting spawned also stops distance updating, so each block spawns its successor
            // only once.
            spawned = true;
        }






    }

    public void DetachStart (float delay)
    {
        StartCoroutine(DetachObject(delay));
    }

    IEnumerator DetachObject(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        BeginDestroy();
    }

    public void BeginDestroy()
    {

        StartCoroutine(DestroyDelay(0.6f));
    }
    IEnumerator DestroyDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        Instantiate(smoke, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
