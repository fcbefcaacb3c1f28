/*
 * Moves an enemy toward a point near the player and removes it once it is within 2.5 units of the
 * Home object. The point is chosen again every 0.5 s, with a random offset of up to 3 units on
 * each axis.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{

    public float speedMod = 1f;
    private float timer = 0f;
    private GameObject player;
    private GameObject home;
    public int damage;
    public float speed;
    private Vector2 target;
    // Start is called before the first frame update
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        home = GameObject.FindGameObjectWithTag("Home");
    }

    // Update is called once per frame
    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 0.5f)
        {
            target = player.transform.position;
            target.x += Random.Range(-3f, 3f);
            target.y += Random.Range(-3f, 3f);
            timer = 0;
        }
        float distance = Vector2.Distance(transform.position, home.transform.position);
        // The further the enemy is from home, the faster it moves. At 16 units speedMod is 2,
        // which is then shifted randomly by up to 1 either way and added to speed each frame.
        speedMod = distance / 8;
        speedMod += Random.Range(-1f, 1f);
        if (distance < 2.5)
        {
            Destroy(gameObject);
        }
        transform.position = Vector2.MoveTowards(transform.position, target, (speed + speedMod) * Time.deltaTime);
    }
}
