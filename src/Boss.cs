/*
 * Runs a pooled boss that chases the player from beyond 10 units, fires a six-way bullet ring
 * every half second and drops four energy pickups on death. A Field-tagged overlap sets timeSpeed
 * to 0. That stops its turning, movement and fire timer until the trigger exit restores 1.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    Rigidbody2D rigi;
    GameManager gm;
    public float timeSpeed;
    public int hp;
    public float moveSpeed;
    public float bulletSpeed;
    float timer;
    public float fireInterval;
    private void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        fireInterval = 0.5f;
    }
    /// <summary>
    /// Pool.Get reactivates a reused boss, which calls this again, so hit points and the timer
    /// restart at every spawn, while Awake runs only once.
    /// </summary>
    private void OnEnable()
    {
        timeSpeed = 1;
        timer = 0;
        hp = 20;
    }
    private void Update()
    {
        // While frozen it keeps its last heading rather than tracking the player.
        if (timeSpeed > 0)
            transform.up = gm.player.position - transform.position;
        if (Vector3.Distance(transform.position, gm.player.position) > 10)
            rigi.velocity = Vector3.ClampMagnitude(transform.up, 1) * moveSpeed * timeSpeed;
        else
            rigi.velocity = Vector3.zero;

        if(hp <= 0)
        {
            // Returning to the pool deactivates the object, but this block still runs, so the pickups
            // are spawned around the last position; the return keeps the dead boss from firing.
            gm.bossPool.Put(transform);
            gm.energyPool.Get(transform.position + new Vector3(1, 0, 0), transform.rotation, null);
            gm.energyPool.Get(transform.position + new Vector3(0, 1, 0), transform.rotation, null);
            gm.energyPool.Get(transform.position + new Vector3(-1, 0, 0), transform.rotation, null);
            gm.energyPool.Get(transform.position + new Vector3(0, -1, 0), transform.rotation, null);
            return;
        }

        if(timer > fireInterval)
        {
            Shoot();
            timer = 0;
        }
        else
        {
            // Scaling by timeSpeed stops the countdown inside a field, and the frame that fires
            // adds no time.
            timer += Time.deltaTime * timeSpeed;
        }
    }
    void Shoot()
    {
        // The six bullets spawn 60 degrees apart. For i = 2 the spawn point is transform.up * 2
        // rotated by 120 degrees, and the bullet is turned the same 120 degrees, so each one flies
        // straight outward.
        for(int i = 0; i < 6; i++)
        {
            Transform bullet = gm.bulletPool.Get(transform.position + Quaternion.Euler(0,0,60 * i) * (transform.up * 2), transform.rotation, null);
            bullet.Rotate(0, 0, 60 * i);
            bullet.GetComponent<Bullet>().speed = 10;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet")
            hp--;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Field")
            timeSpeed = 0;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Field")
            timeSpeed = 1;
    }
}
