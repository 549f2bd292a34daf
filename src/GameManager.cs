/*
 * Holds the scene-wide references that other scripts reach through GameObject.Find("GameManager"):
 * the player, the five pools, HUD parts and the aiming marker.
 */
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{
    public Transform player;
    public Pool bulletPool;
    public Pool enemyPool;
    public Pool bossPool;
    public Pool fieldPool;
    public Pool energyPool;
    public UI ui;
    public Transform aim;
    public TextMeshProUGUI fieldLifeLength;
    private void Awake()
    {
        player = GameObject.Find("Player").transform;
    }
    private void OnEnable()
    {
        Debug.Log("On Enable");
        // Time.timeScale survives a scene reload, so this undoes the pause left by death when
        // Player reloads with R.
        Time.timeScale = 1;
    }
    void Start()
    {
        
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
