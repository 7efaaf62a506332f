/*
 * Walks the player up to each enemy in the level and checks, through animator states, body
 * velocities, played sound names, the player's health and the objects left in the scene, that each
 * one reacts, hurts the player and dies as the tests expect. The spawner test checks what it
 * releases, and in what counts. Every test first calls PlayerTests.Start, which reloads the level.
 * Input goes through Host.Execute commands, whose waits count frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerTests;

/// <summary>The four kinds of enemy and the spawner, each met as the player walks up to it in the example's level.</summary>
public class EnemyTests
{
    /// <summary>
    /// Read fresh on each access, so a value taken before a step and one taken after it differ. The
    /// player starts at 100, and the damage checks below subtract from that.
    /// </summary>
    static float Health => Player.GetComponent<HealthSystem>().health;

    [Fact]
    public void BulbHeadChasesSwingsAndDies()
    {
        Start();
        var bulb = Get<EnemyController>("BulbHead");
        var clips = bulb.GetComponent<BulbHeadAnimator>().animator;
        Host.Execute("wait 60");
        // With no input the BulbHead stays at its spawn point (0, 1, 14) and idles, so any later
        // movement comes from the player's approach.
        Assert.Equal(new Vector3(0, 1, 14), bulb.transform.position);
        Assert.Equal("idle 0", clips.CurrentState);

        // Holding W for 75 frames brings the player close enough that the BulbHead starts running.
        Host.Execute("hold W 75");
        Host.Execute("wait 10");
        Assert.True(bulb.IsMoving());
        Assert.Equal("run 0", clips.CurrentState);

        // Over 90 frames it must reach its attack clip, and a health of 90 means exactly one hit
        // of 10 landed in that window.
        var swings = Watch(90, () => clips.CurrentState);
        Assert.Contains("attack 0", swings);
        Assert.Equal(90, Health);

        // Punches until the BulbHead's health reaches 0: each punch is held for 10 frames, then 45
        // frames pass. The cap of 10 rounds ends the loop even if punches miss.
        for (int i = 0; i < 10 && bulb.health > 0; i++)
        {
            Host.Execute("hold Mouse0 10");
            Host.Execute("wait 45");
        }
        Host.Execute("wait 30");
        var played = bulb.GetComponent<AudioSource>().played;
        Assert.Contains("enemy_bulbhead_hurt", played);
        Assert.Contains("enemy_bulbhead_death", played);
        Assert.Equal("bulbhead_dead", bulb.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(clips.enabled);
        // Tests the Player layer's bit in the collider's excludeLayers mask: a nonzero result
        // means the dead body no longer collides with the player.
        Assert.NotEqual(0, bulb.GetComponent<BoxCollider>().excludeLayers & (1 << LayerMask.NameToLayer("Player")));
        // The kill drops exactly one water pickup clone.
        Assert.Single(Object.FindObjectsOfType<WaterPickup>(), p => p.name == "WaterDrop(Clone)");
    }

    [Fact]
    public void AutomabotuChargesDashesAndHurtsOnce()
    {
        Start();
        var robot = Get<EnemyController>("Automabotu");
        var clips = robot.GetComponent<AutomabotuAnimator>().animator;
        // Right after backing off with S for 80 frames, the Automabotu is already in its charge-up
        // clip.
        Host.Execute("hold S 80");
        Assert.Equal("Charge_up_front 0", clips.CurrentState);

        var speeds = Watch(60, () => robot.rgBody.velocity.z);
        // A forward speed above 14 marks the dash. A health of 85 means the whole dash cost a
        // single 15, not one hit for each frame of contact.
        Assert.Contains(speeds, v => v > 14);
        Assert.Equal(85, Health);
        // The dash has ended: it charges up again.
        Assert.Equal("Charge_up_front 0", clips.CurrentState);
    }

    [Fact]
    public void StunHoldsTheEnemyForItsTimeThenItGoesOn()
    {
        Start();
        var bulb = Get<EnemyController>("BulbHead");
        Host.Execute("hold W 75");
        while ((bulb.transform.position - Player.transform.position).magnitude > 4.2f) Host.Execute("wait 1");
        Assert.True(bulb.IsMoving());

        Host.Execute("hold F");
        Host.Execute("wait 20");
        Assert.False(bulb.IsMoving());
        Assert.Contains("enemy_bulbhead_stunned", bulb.GetComponent<AudioSource>().played);
        // A shorter second stun does not cut the kick's 1.5 s short; a longer one lengthens it.
        bulb.Stun(0.1f);
        // Sixty frames after the short stun the enemy still stands, so the earlier, longer stun
        // was kept.
        Host.Execute("wait 60");
        Assert.False(bulb.IsMoving());
        // A stun of 1 outlasts what remains of the kick's stun, so the enemy is still held 40
        // frames later and moves again within the next 60.
        bulb.Stun(1f);
        Host.Execute("wait 40");
        Assert.False(bulb.IsMoving());
        Assert.Contains(true, Watch(60, bulb.IsMoving));

        // An Automabotu kicked during its charge-up, whose clip ends in the stun, dashes after it.
        Start();
        var clips = Get<AutomabotuAnimator>("Automabotu").animator;
        // Turns the view half a turn, since "mouse 5 0 9" gives 90 degrees in PlayerTests (two
        // degrees per unit). W then walks toward the Automabotu.
        Host.Execute("mouse 90 0 1");
        Host.Execute("hold W 100");
        while (clips.CurrentState != "Charge_up_front 0") Host.Execute("wait 1");
        // The kick lands during the charge-up. Sixty frames later the Automabotu idles in its
        // stun, and its run clip afterward shows the dash still goes ahead.
        Host.Execute("hold F");
        Host.Execute("wait 60");
        Assert.Equal("Idle_front 0", clips.CurrentState);
        Assert.Contains("Run_front 0", Watch(60, () => clips.CurrentState));
    }

    [Fact]
    public void AutomabotChargesAreaDamagesDashesAndDies()
    {
        Start();
        var robot = GameObject.Find("Automabot");
        var automabot = robot.GetComponent<Automabot>();
        var clips = robot.GetComponent<Animator>();
        // The turn of 135 points the player at the Automabot. The robot's yaw of 315 is 135 + 180,
        // so it faces back at the player.
        WalkTo(robot, 7.8f, 135);
        Host.Execute("wait 2");
        // By the time the player is within 7.8, the robot has triggered Charge and switched on its
        // area damage.
        Assert.Equal("Charge", clips.lastTrigger);
        Assert.True(GameObject.Find("AreaDamage").activeSelf);
        Assert.Equal(315, robot.transform.eulerAngles.y, 0);

        WalkTo(robot, 2.2f);
        // Within 2.2 the player stands in the area damage, which costs between 1 and 3 over 20
        // frames.
        float inside = Health;
        Host.Execute("wait 20");
        Assert.InRange(inside - Health, 1f, 3f);

        var triggers = Watch(90, () => clips.lastTrigger);
        // Skips triggers up to the first Dash, then requires an Idle after it, so the dash has
        // ended. The dash itself took more than 20 health.
        Assert.Contains("Idle", triggers.SkipWhile(t => t != "Dash"));
        Assert.True(Health < inside - 20);

        Assert.Equal(0, clips.GetFloat("Damage"));
        // Punches until the Automabot component disables itself, at most 20 rounds. The Damage
        // float goes from 0 to 1 by the second punch (i == 1).
        for (int i = 0; i < 20 && automabot.enabled; i++)
        {
            Host.Execute("hold Mouse0 10");
            Host.Execute("wait 45");
            if (i == 1) Assert.Equal(1, clips.GetFloat("Damage"));
        }
        Assert.False(automabot.enabled);
        Assert.Equal("Death", clips.lastTrigger);
        // After death, every collider on the robot and its children is off.
        Assert.All(robot.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
    }

    [Fact]
    public void TorchcoatRoamsApproachesShootsBurnsRestsAndDies()
    {
        Start();
        var torchcoat = GameObject.Find("Torchcoat");
        var clips = torchcoat.GetComponent<Animator>();
        var xs = Watch(240, () => torchcoat.transform.position.x);
        // FindIndex gives -1 for a position never reached. The range 0 to second − 1 needs the
        // Torchcoat to pass x = −15 before x = −21 while it roams, and fails if either position is
        // missing.
        int first = xs.FindIndex(x => Mathf.Abs(x + 15) < 0.05f), second = xs.FindIndex(x => Mathf.Abs(x + 21) < 0.05f);
        Assert.InRange(first, 0, second - 1);

        WalkTo(torchcoat, 9.5f, -45);
        // Counts live projectiles on each of 180 frames; a maximum of 6 means all six were out at
        // once.
        var shots = Watch(180, () => Object.FindObjectsOfType<TorchcoatProjectile>().Length);
        Assert.Equal("Attack", clips.lastTrigger);
        Assert.Equal(6, shots.Max());
        // Each of the six projectiles either hit the player (10) or left a fire.
        Assert.Equal(6, (100 - Health) / 10 + Object.FindObjectsOfType<TorchcoatFire>().Length);
        Assert.NotEmpty(Object.FindObjectsOfType<TorchcoatFire>());

        // Walk into a fire that landed: it burns 20 per second, then goes out.
        var fire = Object.FindObjectsOfType<TorchcoatFire>().Select(f => f.transform).OrderBy(f => (f.position - Player.transform.position).magnitude).First();
        var to = fire.position - Player.transform.position;
        // Atan2(x, z) gives the fire's bearing from +z in degrees, and subtracting the player's
        // yaw gives the turn needed. The mouse command halves it because each unit is two degrees.
        float turn = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg - Player.transform.eulerAngles.y;
        Host.Execute($"mouse {turn / 2} 0 1");
        // Steps forward until within 0.5 of the fire, giving up after 120 steps.
        for (int i = 0; i < 120 && (fire.position - Player.transform.position).Flattened(Vector3.up).magnitude > 0.5f; i++) Host.Execute("hold W");
        float before = Health;
        Host.Execute("wait 30");
        // At 20 per second, 30 frames at 60 frames per second cost 10; 8 to 12 is allowed.
        Assert.InRange(before - Health, 8, 12);
        Host.Execute("wait 120");
        // Within 120 more frames the fire is out and the Torchcoat rests in Idle. A hundred frames
        // after that, it attacks again.
        Assert.Empty(Object.FindObjectsOfType<TorchcoatFire>());
        Assert.Equal("Idle", clips.lastTrigger);

        Host.Execute("wait 100");
        Assert.Equal("Attack", clips.lastTrigger);

        // 100 damage kills it within one frame: the Death trigger fires and its collider turns
        // off.
        torchcoat.GetComponent<Torchcoat>().AddDamage(100);
        Host.Execute("wait 1");
        Assert.Equal("Death", clips.lastTrigger);
        Assert.False(torchcoat.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void SpawnReleasesOnePerKindAFrameUpToItsCounts()
    {
        Start();
        var spawn = GameObject.Find("Spawn");
        // Stopped 6 away from the spawner, nothing has been released yet.
        WalkTo(spawn, 6, 210);
        Assert.Equal(0, spawn.transform.childCount);
        while ((spawn.transform.position - Player.transform.position).magnitude > 5) Host.Execute("hold W");
        var names = spawn.transform.Cast<Transform>().Select(t => t.name).ToList();
        Assert.Equal(new[] { "BulbHead(Clone)", "Automabot(Clone)", "Torchcoat(Clone)" }, names);
        Host.Execute("wait 5");
        // Five frames later there are two BulbHead clones but still one Automabot and one
        // Torchcoat, so each kind stops at its own count.
        Assert.Equal(2, Object.FindObjectsOfType<EnemyController>().Count(e => e.name == "BulbHead(Clone)"));
        Assert.Single(Object.FindObjectsOfType<Automabot>(), e => e.name == "Automabot(Clone)");
        Assert.Single(Object.FindObjectsOfType<Torchcoat>(), e => e.name == "Torchcoat(Clone)");
    }
}
