/*
 * Spawns an enemy at the portal's position every enemyInterval seconds and a boss every
 * bossInterval seconds, on two independent timers. Both timers use scaled time, so spawning stops
 * while the game is paused, but fields do not slow it.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    GameManager gm;
    public float timer1;
    public float timer2;
    public float enemyInterval;
    public float bossInterval;
    private void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    private void Update()
    {
        if(timer1 > enemyInterval)
        {
            gm.enemyPool.Get(transform.position, Quaternion.identity, null);
            timer1 = 0;
        }
        else
        {
            timer1 += Time.deltaTime;
        }
        if(timer2 > bossInterval)
        {
            gm.bossPool.Get(transform.position, Quaternion.identity, null);
            timer2 = 0;
        }
        else
        {
            timer2 += Time.deltaTime;
        }
    }
}
