using UnityEngine;

public class Ground : MonoBehaviour
{

    public GameObject ground;
    public GameObject player;
    public float distance;
    public bool spawned = false;
    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        if (spawned == false)
            distance = Mathf.Abs(player.transform.position.x - transform.position.x);

        // Each ground piece spawns one copy exactly 10 units to its right when the player is
        // within 10 units. The spawned flag keeps it to one.
        if (distance <= 10 && spawned == false)
        {
            Vector2 position = transform.position;
            position.y = transform.position.y;
            position.x = transform.position.x + 10;
            Instantiate(ground, position, transform.rotation);
            spawned = true;
        }
    }
}
