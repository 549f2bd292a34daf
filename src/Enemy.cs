/*
 * Runs a pooled basic enemy that always faces the player and closes in until it is within 5 units.
 * It fires one bullet per second and leaves one energy pickup when its five hit points are gone.
 * Field overlaps set timeSpeed to 0, which halts its movement and fire timer.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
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
        fireInterval = 1;
    }
    /// <summary>
    /// Runs on every Pool.Get reactivation, restoring hp and the fire timer for the reused
    /// instance.
    /// </summary>
    private void OnEnable()
    {
        timeSpeed = 1;
        timer = 0;
        hp = 5;
    }
    void Start()
    {
        
    }
    private void Update()
    {
        // Unlike the boss, it keeps turning toward the player even while frozen.
        transform.up = gm.player.position - transform.position;
        if (Vector3.Distance(transform.position, gm.player.position) > 5)
            rigi.velocity = Vector3.ClampMagnitude(transform.up, 1) * moveSpeed * timeSpeed;
        else
            rigi.velocity = Vector3.zero;

        if(hp <= 0)
        {
            // Put deactivates the object, yet Update would finish this frame, so return before the
            // shot check below.
            gm.enemyPool.Put(transform);
            gm.energyPool.Get(transform.position, transform.rotation, null);
            return;
        }

        if(timer > fireInterval)
        {
            Shoot();
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime * timeSpeed;
        }
    }
    void Shoot()
    {
        // The bullet spawns one unit ahead of the enemy's centre along its facing, and its speed
        // of 10 is set after the pool has activated it.
        Transform bullet = gm.bulletPool.Get(transform.position + transform.up, transform.rotation, null);
        bullet.GetComponent<Bullet>().speed = 10;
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
