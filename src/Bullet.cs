/*
 * Moves a pooled bullet along its facing at the speed its shooter sets after taking it from the
 * pool. It returns the bullet to GameManager.bulletPool when it touches anything other than
 * bullets, fields or energy pickups. Inside a field its velocity drops to 0.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    GameManager gm;
    Rigidbody2D rigi;
    public float timeSpeed;
    public float speed;
    private void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    private void OnEnable()
    {
        timeSpeed = 1;
    }
    private void Update()
    {
        rigi.velocity = transform.up * speed * timeSpeed;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != "Bullet" && collision.tag != "Field" && collision.tag != "Energy")
            gm.bulletPool.Put(transform);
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
