/*
 * Holds the HUD references that Player resizes and rewrites each frame: texts, bars and the cost
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI : MonoBehaviour
{
    public TextMeshProUGUI time;
    public TextMeshProUGUI score;
    public RectTransform currentEnergy;
    public RectTransform consumption;
    public Image consumptionColor;
    public RectTransform currentHp;
}
