/*
 * Counts down a pooled field's life, shows the seconds left to two decimals, and returns the field
 * to GameManager.fieldPool once lifeLength is reached.
 */
using UnityEngine;
using TMPro;

public class Field : MonoBehaviour
{
    GameManager gm;
    public float lifeLength;
    float timer;
    public TextMeshProUGUI remainingTime;
    private void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    private void OnEnable()
    {
        timer = 0;
        remainingTime.text = lifeLength.ToString("f2");
    }
    private void Update()
    {
        if(timer >= lifeLength)
        {
            timer = 0;
            gm.fieldPool.Put(transform);
        }
        else
        {
            // Uses scaled time, so the countdown pauses while the player aims a new field.
            timer += Time.deltaTime;
            remainingTime.text = (lifeLength - timer).ToString("f2");
        }
    }
}
