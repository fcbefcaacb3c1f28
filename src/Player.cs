/*
 * Drives the player character. Each frame it records the furthest x reached, regains stamina, and
 * moves and animates from horizontal input, while FixedUpdate refreshes the grounded flag that
 * Movement and AirControl read. Triggers run the game loop: loot is collected and then cashed in
 * at Home for health and stamina, and each enemy contact costs 25 health until death freezes the
 * player and shows the buttons.
 */
using UnityEngine;
using UnityEngine.UI;



public class Player : MonoBehaviour
{
    public int lootHeld = 0;
    public float speed = 10f;
    public float speedMod = 1f;
    public int state = 3;
    public Slider healthBar; // health
    public Slider stamBar; // stamina
    public int health;
    public int stamina;          //speed depletion  
    public int heal;
    public int vigor;
    public float jump = 1f;
    public Transform groundcheck;
    public float acceleration = 1.05f;
    public bool grounded = false;
    private float groundRadius = 0.2f;
    public LayerMask whatIsGround;
    public float energy = 1f;
    public float energyCurve = 1.1f;
    public float timer = 0;
    public Sprite[] player;

    public float distance = 0;
    public bool dead = false;
    public AudioSource playerSounds;
    public AudioClip[] walking;
    public Text traveled;
    public Text Death;
    public Text Loot;
    public GameObject Buttons;


    // Start is called before the first frame update
    void Start()
    {
        // The restart buttons stay hidden until death.
        Buttons.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // distance only grows, so walking back leaves the displayed maximum unchanged.
        if (transform.position.x > distance)
        {
            distance = transform.position.x;
            traveled.text = "Distance Reached: " + distance;
        }
        timer += Time.deltaTime;
        // Stamina regains one point per 0.15 s, about 6.7 per second, up to a cap of 200.
        if (timer >= 0.15 && stamina < 200)
        {
            stamina += 1;
            stamBar.value = stamina;
            timer = 0f;
        }
        // With no stamina left, horizontal movement runs at half speed.
        if (stamina == 0)
            speedMod = 0.5f;
        if (stamina != 0)
            speedMod = 1f;

        Movement();
    }

    private void FixedUpdate()
    {
        // check if grounded
        grounded = Physics2D.OverlapCircle(groundcheck.position, groundRadius, whatIsGround);
    }


    void Movement()
    {
        float move = Input.GetAxis("Horizontal") * speed;
        // While airborne, AirControl() halves horizontal control.
        transform.Translate(move * Time.deltaTime * AirControl() * speedMod, 0f, 0f);

        // A jump needs ground contact and 25 stamina. With speed 10 the upward impulse is 10 /
        // 1.2, about 8.3.
        if (Input.GetKeyDown("space") && grounded && stamina >= 25)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, (speed) / 1.2f), ForceMode2D.Impulse);
            stamina -= 25;
            stamBar.value = stamina;
        }


        jump = 10 + (speed / 3);

        // Sprite slots are 0 for idle, 1 for jumping while still, 2 for walking and 3 for jumping
        // while moving. flipX faces the sprite left for negative input.
        if (move == 0 && !grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[1]; //idle jump 
        }
        if (move > 0 && grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[2];//walk
            gameObject.GetComponent<SpriteRenderer>().flipX = false;
        }
        if (move < 0 && grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[2];//walk
            gameObject.GetComponent<SpriteRenderer>().flipX = true;
        }
        if (move == 0 && grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[0];//idle 
        }
        if (move == 0 && !grounded)
            GetComponent<SpriteRenderer>().sprite = player[1]; //idle jump 
        if (move > 0 && !grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[3]; // run jump 
            gameObject.GetComponent<SpriteRenderer>().flipX = false;
        }
        if (move < 0 && !grounded)
        {
            GetComponent<SpriteRenderer>().sprite = player[3]; // run jump 
            gameObject.GetComponent<SpriteRenderer>().flipX = true;
        }




    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Loot")
        {
            lootHeld++;
            Loot.text = "X " + lootHeld;
            Destroy(other.gameObject);
        }
        if (other.tag == "Home")
        {
            // Each carried loot is worth heal health and vigor stamina. With heal 10 and three
            // loot, health rises by 30, capped at 200.
            health += heal * lootHeld;
            if (health > 200)
            {
                health = 200;
            }
            stamina += vigor * lootHeld;
            if (stamina > 200)
            {
                stamina = 200;
            }
            healthBar.value = health;
            stamBar.value = stamina;
            // The home object receives the whole carried amount before the count resets to zero.
            other.SendMessage("LootChange", lootHeld);
            lootHeld = 0;
            Loot.text = "X " + lootHeld;
        }
        if (other.tag == "Enemy")
        {
            health -= 25;
            healthBar.value = health;
            // The dead flag keeps the death sequence from running more than once. Setting speed to
            // zero stops walking and also makes the jump impulse zero.
            if (health <= 0 && !dead)
            {
                gameObject.transform.Rotate(0, 0, 90);
                dead = true;
                Death.text = "YOU LOSE";
                Buttons.SetActive(true);
                stamina = 0;
                speed = 0;
            }
        }
    }
    float AirControl()
    {
        if (!grounded)
            return 0.5f;
        else
            return 1f;
    }


}
