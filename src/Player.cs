/*
 * Controls the player: keyboard movement, automatic forward fire, mouse facing, HUD bars, score,
 * and a right-button gesture that places a field paid for with energy. Each frame it advances the
 * fire timer and survival time. While hp is above 0 it also updates score, facing and
 * FieldControl. At 0 hp it sets Time.timeScale to 0 until R reloads the scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    Rigidbody2D rigi;
    GameManager gm;
    public Transform cam;
    public float timeSpeed;
    public int hp;
    public int maxHp;
    float timer;
    public float fireInterval;
    public float surviveTime; // 생존 시간
    public float surviveScore;
    public float moveSpeed;
    public float energy;
    public float maxEnergy;
    public float fieldEnergyCost;
    Vector2 mousePressPosi;
    public float radius;
    public float lifeLength;
    private void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        timeSpeed = 1;
        maxEnergy = 100;
        energy = maxEnergy;
        hp = maxHp;
    }
    void Start()
    {
        gm.aim.gameObject.SetActive(false);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
            SceneManager.LoadScene(0);

        cam.position = new Vector3(transform.position.x, transform.position.y, -10);

        // The health bar width is hp / maxHp of 400 units, and 1f forces float division, so hp 5
        // of maxHp 10 gives 200.
        gm.ui.currentHp.sizeDelta = new Vector2(hp * 1f / maxHp * 400,50);

        if (timer > fireInterval)
        {
            Shoot();
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime * timeSpeed;
        }

        // Clamping to moveSpeed keeps diagonals from being faster: input (1, 1) with moveSpeed 5
        // has a length of about 7.07 and is cut to 5.
        rigi.velocity = Vector2.ClampMagnitude(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * moveSpeed * timeSpeed, moveSpeed);

        surviveTime += Time.deltaTime * timeSpeed;

        if (hp>0)
        {
            // Score grows by one per second plus the distance moved, and unlike surviveTime it
            // ignores timeSpeed.
            surviveScore += Time.deltaTime + rigi.velocity.magnitude * Time.deltaTime;
            
            gm.ui.time.text = surviveTime.ToString("f2");
            gm.ui.score.text = surviveScore.ToString("f2");

            Vector3 mousePosi;
            mousePosi = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            if(timeSpeed > 0)
                transform.up = new Vector3(mousePosi.x, mousePosi.y);

            FieldControl();
        }
        else
            Time.timeScale = 0;
    }
    void FieldControl()
    {
        gm.ui.currentEnergy.sizeDelta = new Vector2(energy / maxEnergy * 400, 50);

        // Pressing the right button freezes the game with timeScale 0 and marks the field centre.
        // Update keeps running, so the drag below still reads input.
        if (Input.GetMouseButtonDown(1))
        {
            Time.timeScale = 0;
            mousePressPosi = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            gm.aim.gameObject.SetActive(true);
            gm.aim.position = mousePressPosi;
        }
        if (Input.GetMouseButton(1))
        {
            // Horizontal drag sets the diameter and vertical drag sets the duration, each doubled
            // and clamped to 1..10. Dragging 3 units right and 2 up gives radius 6 and lifeLength
            // 4, which costs 24 energy and draws a preview bar of 24 / 100 * 400 = 96.
            radius = Mathf.Clamp(Mathf.Abs(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - mousePressPosi.x) * 2, 1, 10);
            lifeLength = Mathf.Clamp(Mathf.Abs(Camera.main.ScreenToWorldPoint(Input.mousePosition).y - mousePressPosi.y) * 2, 1, 10);
            gm.aim.localScale = new Vector3(radius, radius, 1);
            gm.fieldLifeLength.text = lifeLength.ToString("f2");

            gm.ui.consumption.sizeDelta = new Vector2(radius * lifeLength / maxEnergy * 400, 50);
            if (energy - radius * lifeLength >= 0)
                gm.ui.consumptionColor.color = Color.yellow;
            else
                gm.ui.consumptionColor.color = Color.red;
        }
        if (Input.GetMouseButtonUp(1))
        {
            gm.ui.consumption.sizeDelta = Vector2.zero;
            Time.timeScale = 1;
            gm.aim.gameObject.SetActive(false);
            fieldEnergyCost = radius * lifeLength;
            // Without enough energy, releasing only clears the preview and resumes time.
            if(energy >= fieldEnergyCost)
            {
                energy -= fieldEnergyCost;
                Transform field = gm.fieldPool.Get(new Vector3(mousePressPosi.x, mousePressPosi.y), Quaternion.identity, null);
                field.localScale = new Vector3(radius, radius, 1);
                field.GetComponent<Field>().lifeLength = lifeLength;
            }
        }
    }
    void Shoot()
    {
        Transform bullet = gm.bulletPool.Get(transform.position + transform.up * 2, transform.rotation, null);
        // Player bullets start 2 units ahead and travel at 15, faster than enemy bullets at 10.
        bullet.GetComponent<Bullet>().speed = 15;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet")
            hp--;
        else if(collision.tag == "Energy")
        {
            // Each pickup adds 10 energy, capped at maxEnergy, and goes back to energyPool.
            energy = Mathf.Clamp(energy + 10,0,maxEnergy);
            gm.energyPool.Put(collision.transform);
        }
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
