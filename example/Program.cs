// Plays the engine's part: builds scene 0 and the prefabs, feeds input lines to the frames, prints the HUD.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Run(Console.In, Console.Out);
    }

    public static void Run(TextReader input, TextWriter output)
    {
        var bullet = Body("Bullet", "Bullet", 0.1f, true);
        bullet.AddComponent<Bullet>();
        var enemy = Body("Enemy", null, 0.5f, true);
        enemy.AddComponent<Enemy>().moveSpeed = 3;
        var boss = Body("Boss", null, 1, true);
        boss.AddComponent<Boss>().moveSpeed = 2;
        var field = Body("Field", "Field", 0.5f, false);
        // The Field's text reference points at a component on the same prefab, and Instantiate
        // remaps such references, so each clone shows its own remaining time.
        field.AddComponent<Field>().remainingTime = field.AddComponent<TextMeshProUGUI>();
        foreach (var o in new[] { bullet, enemy, boss, field, Body("Energy", "Energy", 0.3f, false) })
            Resources.prefabs[o.name] = o;
        // Engine.Start clears Engine.objects before building the scene, so the prefabs made above
        // drop out of the frame loop and live on only in Resources.prefabs, with no Awake, Start
        // or Update of their own.
        Engine.Start(Scene);
        string line;
        while (!Application.quit && (line = input.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Axes and the right button last only for the line that names them, while the mouse
            // position carries over; a key is cleared at the end of the first frame, so in "30
            // key=R" only frame one sees R.
            Input.h = Input.v = 0;
            Input.held = false;
            // Each later word is name=value or a bare flag such as rmb; mouse=520,300 becomes
            // screen point (520, 300).
            foreach (var w in words.Skip(1).Select(w => w.Split('=')))
            {
                if (w[0] == "h")
                    Input.h = float.Parse(w[1]);
                else if (w[0] == "v")
                    Input.v = float.Parse(w[1]);
                else if (w[0] == "mouse")
                    Input.mousePosition = new Vector3(float.Parse(w[1].Split(',')[0]), float.Parse(w[1].Split(',')[1]));
                else if (w[0] == "rmb")
                    Input.held = true;
                else if (w[0] == "key")
                    Input.key = Enum.Parse<KeyCode>(w[1]);
            }
            // The first word is the frame count; a count of zero still prints a HUD line, and a
            // quit stops both these frames and the reading of input.
            for (int i = int.Parse(words[0]); i > 0 && !Application.quit; i--)
                Engine.Frame();
            output.WriteLine(Hud());
        }
    }

    static void Scene()
    {
        var gm = Make<GameManager>("GameManager");
        var ui = gm.ui = gm.gameObject.AddComponent<UI>();
        ui.time = Make<TextMeshProUGUI>("Time");
        ui.score = Make<TextMeshProUGUI>("Score");
        ui.currentHp = Make<RectTransform>("Hp");
        ui.currentEnergy = Make<RectTransform>("EnergyBar");
        ui.consumption = Make<RectTransform>("Consumption");
        ui.consumptionColor = ui.consumption.gameObject.AddComponent<Image>();
        // The Aim text object doubles as the aim marker; Hud shows its text only while that object
        // is active and off otherwise.
        gm.fieldLifeLength = Make<TextMeshProUGUI>("Aim");
        gm.aim = gm.fieldLifeLength.transform;
        gm.bulletPool = Pool("Bullet");
        gm.enemyPool = Pool("Enemy");
        gm.bossPool = Pool("Boss");
        gm.fieldPool = Pool("Field");
        gm.energyPool = Pool("Energy");
        var player = Body("Player", null, 0.5f, true).AddComponent<Player>();
        gm.player = player.transform;
        player.maxHp = 10;
        player.moveSpeed = 5;
        player.fireInterval = 0.5f;
        player.cam = Make<Camera>("Main Camera").transform;
        player.cam.gameObject.tag = "MainCamera";
        var portal = Make<Portal>("Portal");
        portal.transform.position = new Vector3(12, 0);
        portal.enemyInterval = 2;
        portal.bossInterval = 10;
    }

    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Pool Pool(string address)
    {
        var pool = Make<Pool>(address + "Pool");
        pool.prefabAddress = address;
        return pool;
    }

    /// <summary>
    /// Radius is in world units before localScale.x, only bodies given a Rigidbody2D are moved by
    /// Engine.Step, and a null tag is allowed.
    /// </summary>
    static GameObject Body(string name, string tag, float radius, bool moves)
    {
        var o = new GameObject(name) { tag = tag };
        o.AddComponent<CircleCollider2D>().radius = radius;
        if (moves)
            o.AddComponent<Rigidbody2D>();
        return o;
    }

    /// <summary>
    /// Prints space-separated name and value pairs that tests pick apart by keyword; bar widths use
    /// 0.##, so 376 prints as 376, and positions use two decimals.
    /// </summary>
    static string Hud()
    {
        var gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        var ui = gm.ui;
        var c = ui.consumptionColor.color;
        var p = gm.player.position;
        var aim = gm.aim.gameObject.activeSelf ? gm.fieldLifeLength.text : "off";
        var fields = string.Join(" ", Live<Field>().Select(f => f.remainingTime.text));
        return $"time {ui.time.text} score {ui.score.text} hp {ui.currentHp.sizeDelta.x:0.##} energy {ui.currentEnergy.sizeDelta.x:0.##} use {ui.consumption.sizeDelta.x:0.##} colour {c.r},{c.g},{c.b} aim {aim} fields [{fields}] enemies {Live<Enemy>().Count()} bosses {Live<Boss>().Count()} bullets {Live<Bullet>().Count()} pickups {Engine.objects.Count(o => o.activeSelf && o.tag == "Energy")} player {p.x:f2},{p.y:f2}";
    }

    /// <summary>
    /// Only active objects count, in Engine.objects order, each giving its first T component.
    /// </summary>
    public static IEnumerable<T> Live<T>() where T : Component
    {
        return Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).Where(c => c != null);
    }
}
