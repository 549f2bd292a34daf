/*
 * Plays the game through Program.Run with scripted input lines, then checks printed HUD words or
 * inspects live objects, often stepping more frames with Engine.Frame afterwards. Engine, Input,
 * Time and Application hold static state shared by every test, so parallel runs are turned off,
 * and each Play call rebuilds the scene through Engine.Start. Shoot, Volleys and Kill place pooled
 * bullets and watch shooters and targets frame by frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static GameManager Gm => GameObject.Find("GameManager").GetComponent<GameManager>();
    static Player Player => Gm.player.GetComponent<Player>();

    static string[] Play(params string[] lines)
    {
        var output = new StringWriter();
        Program.Run(new StringReader(string.Join("\n", lines)), output);
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Gives the word after key, so a fields list with several entries yields only its first word,
    /// and a closing bracket as in [1.98] shows a single live field.
    /// </summary>
    static string Read(string hud, string key)
    {
        var words = hud.Split(' ');
        return words[Array.IndexOf(words, key) + 1];
    }

    static List<T> Live<T>() where T : Component
    {
        return Program.Live<T>().ToList();
    }

    /// <summary>
    /// Input keeps what the last Play line set, apart from the key, which each frame clears.
    /// </summary>
    static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    static Transform Shoot(Vector3 at)
    {
        return Gm.bulletPool.Get(at, Quaternion.identity, null);
    }

    // Frames on which the shooter let out a volley of the given size.
    static List<int> Volleys(Transform shooter, int size, int frames)
    {
        var volleys = new List<int>();
        for (int f = 0; f < frames; f++)
        {
            var before = Live<Bullet>();
            Engine.Frame();
            // Bullets are compared by reference, so a pooled bullet reactivated this frame counts
            // as new; the 2.5 unit radius keeps other shots out.
            if (Live<Bullet>().Count(b => !before.Contains(b) && Vector3.Distance(b.transform.position, shooter.position) < 2.5f) == size)
                volleys.Add(f);
        }
        return volleys;
    }

    // Puts a bullet on the target each frame until it dies, and counts the hits it took.
    static int Kill(dynamic target)
    {
        int hits = 0;
        // dynamic lets one helper read hp on both Enemy and Boss; hits sums hp lost each frame,
        // and 100 frames bound a target that never dies.
        for (int i = 0; i < 100 && target.gameObject.activeSelf; i++)
        {
            int hp = target.hp;
            Shoot(target.transform.position);
            Engine.Frame();
            hits += hp - target.hp;
        }
        return hits;
    }

    [Fact]
    public void AxesMoveThePlayerAndTheCameraFollows()
    {
        // With moveSpeed 5 and 1/60 s frames, 60 frames at h=1 reach x 5.00; the diagonal second
        // adds 3.54 on each axis, a length of 5, so diagonal input is not faster.
        var hud = Play("60 h=1", "60 h=1 v=1", "1");
        Assert.Equal("5.00,0.00", Read(hud[0], "player"));
        Assert.Equal("8.54,3.54", Read(hud[1], "player"));
        Assert.Equal(new Vector3(Gm.player.position.x, Gm.player.position.y, -10), Camera.main.transform.position);
    }

    [Fact]
    public void PlayerFacesTheMouseAndFiresEveryInterval()
    {
        // Screen x 520 is 120 pixels, 2 units, right of the camera at the origin, so the player
        // faces +x; at fireInterval 0.5 s no shot comes in the first 30 frames.
        var hud = Play("30 mouse=520,300", "1", "31");
        Assert.Equal(new[] { "0", "1", "2" }, hud.Select(h => Read(h, "bullets")));
        Assert.Equal(1, Gm.player.up.x, 3);
        Assert.Equal(new[] { 2f, 9.75f }, Live<Bullet>().Select(b => b.transform.position.x).OrderBy(x => x));
        Assert.All(Live<Bullet>(), b => Assert.Equal(1, b.transform.up.x, 3));
    }

    [Fact]
    public void HudShowsTimeAndScoreGrowingFasterWhileMoving()
    {
        var hud = Play("60", "60 h=1");
        // Standing still adds 1 to the score in a second; moving the next second adds 6, giving
        // 7.00.
        Assert.Equal(("1.00", "1.00"), (Read(hud[0], "time"), Read(hud[0], "score")));
        Assert.Equal(("2.00", "7.00"), (Read(hud[1], "time"), Read(hud[1], "score")));
    }

    [Fact]
    public void PortalSendsAnEnemyAndThenABoss()
    {
        var hud = Play("121 mouse=700,300", "1", "478", "1");
        Assert.Equal(new[] { "0", "1" }, hud.Take(2).Select(h => Read(h, "enemies")));
        Assert.Equal(new[] { "0", "1" }, hud.Skip(2).Select(h => Read(h, "bosses")));
    }

    [Fact]
    public void EnemyChasesFiresEverySecondAndDiesAfterFiveHits()
    {
        Play("150");
        var enemy = Live<Enemy>().Single();
        var volleys = Volleys(enemy.transform, 1, 170);
        // Single shots come 62 frames apart, and the enemy is held just inside 5 units.
        Assert.Equal(new[] { 62, 62 }, volleys.Zip(volleys.Skip(1), (a, b) => b - a));
        Assert.InRange(Vector3.Distance(enemy.transform.position, Gm.player.position), 4.95f, 5);
        var at = enemy.transform.position;
        Assert.Equal(5, Kill(enemy));
        Assert.Equal(at, Live<Transform>().Single(t => t.tag == "Energy").position);
    }

    [Fact]
    public void BossChasesFiresRingsAndDiesAfterTwentyHits()
    {
        Play("601 mouse=700,300");
        var boss = Live<Boss>().Single();
        var volleys = Volleys(boss.transform, 6, 70);
        // Exactly two rings of six fall within 70 frames, 31 frames apart, with the boss held just
        // inside 10 units.
        Assert.Equal(new[] { 31 }, volleys.Zip(volleys.Skip(1), (a, b) => b - a));
        Assert.InRange(Vector3.Distance(boss.transform.position, Gm.player.position), 9.95f, 10);
        var at = boss.transform.position;
        Assert.Equal(20, Kill(boss));
        var drops = Live<Transform>().Where(t => t.tag == "Energy").Select(t => t.position - at);
        Assert.Equal(new[] { new Vector3(1, 0), new Vector3(0, 1), new Vector3(-1, 0), new Vector3(0, -1) }, drops.TakeLast(4));
    }

    [Fact]
    public void BulletsGoBackToTheirPoolOnAHitAndAreReused()
    {
        Play("130");
        // Two bullets on each other and one on an Energy pickup stay active, so neither touch
        // spends a bullet.
        var clear = new[] { Shoot(new Vector3(0, -5)), Shoot(new Vector3(0, -5)), Shoot(new Vector3(0, -8)) };
        Gm.energyPool.Get(new Vector3(0, -8), Quaternion.identity, null);
        var at = Live<Enemy>()[0].transform.position;
        Gm.enemyPool.Get(at, Quaternion.identity, null);
        var hit = Shoot(at);
        Engine.Frame();
        Assert.All(clear, b => Assert.True(b.gameObject.activeSelf));
        Assert.False(hit.gameObject.activeSelf);
        Assert.Same(Gm.bulletPool.transform, hit.parent);
        Assert.Single(Gm.bulletPool.list, hit);
        int made = Engine.objects.Count;
        Assert.Same(hit, Shoot(Vector3.zero));
        Assert.Equal(made, Engine.objects.Count);
    }

    [Fact]
    public void PickupsGiveTenEnergyUpToTheMaximum()
    {
        Play("1 rmb", "1 rmb mouse=520,420", "1");
        Assert.Equal(84, Player.energy);
        Gm.energyPool.Get(Gm.player.position, Quaternion.identity, null);
        Step(2);
        // The energy bar is 4 per point: 94 gives 376, and a second pickup stops at 100, 400, with
        // the one pooled pickup reused.
        Assert.Equal((94, 376), (Player.energy, Gm.ui.currentEnergy.sizeDelta.x));
        Gm.energyPool.Get(Gm.player.position, Quaternion.identity, null);
        Step(2);
        Assert.Equal((100, 400), (Player.energy, Gm.ui.currentEnergy.sizeDelta.x));
        Assert.Single(Gm.energyPool.list);
    }

    [Fact]
    public void DraggingTheRightButtonPlacesAPaidField()
    {
        var hud = Play("1", "1 rmb", "1 rmb mouse=460,390", "1", "60 h=1", "1 rmb", "1 rmb mouse=1000,1000", "1");
        Assert.Equal("1.00", Read(hud[1], "aim"));
        Assert.Equal(new[] { "3.00", "24", "1,1,0" }, new[] { "aim", "use", "colour" }.Select(k => Read(hud[2], k)));
        // Time is the same in hud 1 and hud 3, so the aiming frames did not move the clock.
        Assert.Equal(Read(hud[1], "time"), Read(hud[3], "time"));
        Assert.Equal(new[] { "off", "0", "[0.00]" }, new[] { "aim", "use", "fields" }.Select(k => Read(hud[3], k)));
        Assert.Equal(new[] { "376", "[2.00]", "0.08,0.00" }, new[] { "energy", "fields", "player" }.Select(k => Read(hud[4], k)));
        // Aiming at 1000,1000 asks for 400, more than the 376 bar left, and shows red; hud 7 keeps
        // 376 and one field, so nothing was placed.
        Assert.Equal(new[] { "10.00", "400", "1,0,0" }, new[] { "aim", "use", "colour" }.Select(k => Read(hud[6], k)));
        Assert.Equal(new[] { "376", "[1.98]" }, new[] { "energy", "fields" }.Select(k => Read(hud[7], k)));
    }

    [Fact]
    public void FieldFreezesWhatIsInsideUntilItGoesBackToItsPool()
    {
        var hud = Play("130 mouse=1120,300", "1 rmb", "1 rmb mouse=1240,420", "1", "60");
        // Aiming starts at screen x 1120, 12 units right of the camera at the origin, which is the
        // portal's x.
        Assert.Equal("[3.00]", Read(hud[4], "fields"));
        var enemy = Live<Enemy>()[0];
        var bullet = Live<Bullet>().First(b => b.timeSpeed == 0);
        var at = (enemy.transform.position, bullet.transform.position);
        Assert.Empty(Volleys(enemy.transform, 1, 170));
        Assert.Equal(at, (enemy.transform.position, bullet.transform.position));
        Assert.Equal(2, Live<Enemy>().Count);
        // Twenty more frames retire the field to its pool, and the frozen pair has moved.
        Step(20);
        Assert.False(Gm.fieldPool.list.Single().gameObject.activeSelf);
        Assert.NotEqual(at, (enemy.transform.position, bullet.transform.position));
    }

    [Fact]
    public void FrozenBossKeepsItsFacingWhileAFrozenEnemyTurns()
    {
        Play("602 mouse=1120,300", "1 rmb", "1 rmb mouse=1240,420", "1", "30 v=1");
        var boss = Live<Boss>().Single();
        var enemy = Live<Enemy>().Last();
        Assert.Equal(0, boss.timeSpeed);
        Assert.Equal(0, enemy.timeSpeed);
        Assert.Equal(0, boss.transform.up.y, 3);
        Assert.True(enemy.transform.up.y > 0.1f);
    }

    [Fact]
    public void FieldThatCostsAllTheEnergyLeftIsPlaced()
    {
        var hud = Play("1 rmb", "1 rmb mouse=1000,1000", "1", "1");
        // A field costing all the energy left shows yellow rather than red, and placing it leaves
        // 0 with one field.
        Assert.Equal("1,1,0", Read(hud[1], "colour"));
        Assert.Equal(("0", "[9.98]"), (Read(hud[3], "energy"), Read(hud[3], "fields")));
    }

    [Fact]
    public void BulletsTakeHpAndDeathStopsTime()
    {
        Play("1");
        Shoot(Gm.player.position);
        Step(2);
        // One hit costs 1 hp, and the bar is 40 per hp: 9 gives 360.
        Assert.Equal((9, 360), (Player.hp, Gm.ui.currentHp.sizeDelta.x));
        var hud = Play("600", "60");
        Assert.Equal("0", Read(hud[0], "hp"));
        // Once hp reaches 0 time stops, so 60 more frames print the same HUD.
        Assert.Equal(hud[0], hud[1]);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RStartsAFreshGame()
    {
        var hud = Play("600", "30 key=R", "60");
        // The key lasts one frame, so the fresh game has run 29 frames, 0.48 s, with full 400 hp
        // and no enemies.
        Assert.Equal(new[] { "0.48", "400", "0" }, new[] { "time", "hp", "enemies" }.Select(k => Read(hud[1], k)));
        Assert.Equal("1.48", Read(hud[2], "time"));
    }

    [Fact]
    public void EscapeQuits()
    {
        // Quitting on the first frame ends Run, so the second line is never read and one HUD line
        // prints.
        Assert.Single(Play("1 key=Escape", "60"));
        Assert.True(Application.quit);
    }
}
