/*
 * Holds the helpers the other test classes import: loading the level, finding objects by name,
 * walking toward a target and sampling a value frame by frame. The tests here use those helpers to
 * check the player's own systems. Parallel runs are turned off for the assembly, since every test
 * loads and reads the same scene through static lookups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player: movement, punches, kicks, water, health, pickups, keys and sounds, on typed input in the example's level.</summary>
public class PlayerTests
{
    /// <summary>
    /// Looked up by name on every access, so after a reload it returns the new player.
    /// </summary>
    internal static GameObject Player => GameObject.Find("Player");

    /// <summary>
    /// Loads Level1 and runs two frames before returning the player. Plain Scenes.Start, as used by
    /// the second half of the key test and by the lab test, skips that wait.
    /// </summary>
    internal static GameObject Start()
    {
        Scenes.Start(Scenes.Level1);
        Host.Execute("wait 2");
        return Player;
    }

    /// <summary>
    /// Finds the object by name and returns its component of type T; a missing name fails with a
    /// null reference.
    /// </summary>
    internal static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    internal static void WalkTo(GameObject target, float distance, float turn = 0)
    {
        // Nine mouse steps of turn / 18 make turn / 2 units in all. Since "mouse 5 0 9" gives 90
        // degrees, each unit is two degrees, so the total turn is turn degrees. A turn of 0 skips
        // the command.
        if (turn != 0) Host.Execute($"mouse {turn / 18} 0 9");
        // Walks forward one frame at a time until within distance, stopping after 2000 steps. It
        // never steers, so the target must be straight ahead after the turn.
        for (int i = 0; i < 2000 && (target.transform.position - Player.transform.position).magnitude > distance; i++)
            Host.Execute("hold W");
    }

    /// <summary>Runs frames one at a time and gathers what the probe reads after each.</summary>
    internal static List<T> Watch<T>(int frames, System.Func<T> probe)
    {
        // The probe runs after each frame, so the list holds exactly frames values and never the
        // state before the first one.
        var seen = new List<T>();
        for (int i = 0; i < frames; i++)
        {
            Host.Execute("wait 1");
            seen.Add(probe());
        }
        return seen;
    }

    [Fact]
    public void WalkLookAndJump()
    {
        var player = Start();
        var source = player.GetComponent<AudioSource>();

        Host.Execute("hold W 30");
        // Thirty frames of W move the player 1.5 to 3 along z, play walk sounds and shift the
        // camera holder off its origin.
        Assert.InRange(player.transform.position.z, 1.5f, 3f);
        Assert.Contains("walk", source.played);
        Assert.NotEqual(Vector3.zero, player.GetComponent<MoveSystem>().cameraHolderTransform.localPosition);

        Host.Execute("mouse 5 0 9");
        // Nine mouse steps of 5 turn the yaw to 90.
        Assert.InRange(player.transform.eulerAngles.y, 89f, 91f);

        // Clearing the played list leaves only the jump's sounds for the check below.
        source.played.Clear();
        Host.Execute("hold Space");
        Host.Execute("wait 20");
        Assert.True(player.transform.position.y > 1.5f);
        Host.Execute("wait 90");
        // After 110 frames the player is back at a height of about 1, and only the jump and land
        // sounds played apart from walking.
        Assert.InRange(player.transform.position.y, 0.95f, 1.05f);
        Assert.Equal(new[] { "player_jump", "player_land" }, source.played.Where(c => c != "walk"));

        // Set on top of the WallRunWall, the player walks off its end: Space while falling does not jump.
        player.transform.position = new Vector3(-3, 6, 11);
        // Thirty frames let the player settle on the wall before it walks forward until its height
        // drops below 5.7, off the end.
        Host.Execute("wait 30");
        while (player.transform.position.y > 5.7f) Host.Execute("hold W");
        // With the height taken after leaving the ledge, every sample over the next 20 frames must
        // stay below it, so Space gave no lift.
        float ledge = player.transform.position.y;
        Host.Execute("hold Space");
        Assert.All(Watch(20, () => player.transform.position.y), y => Assert.True(y < ledge));
    }

    [Fact]
    public void ChargedPunchScalesWithChargeAndAugments()
    {
        Start();
        var bulb = Get<EnemyController>("BulbHead");
        var hands = Get<PlayerAnimator>("Player").handAnimator;
        Host.Execute("hold W 75");
        Host.Execute("wait 30");
        // A jump's punch, with the starting level camera.
        Host.Execute("hold Space");
        Host.Execute("hold Mouse0 10");
        Host.Execute("wait 40");
        // Each damage figure is 100 minus the BulbHead's health, less the figures before it; this
        // first one is the punch thrown in the air.
        float air = 100 - bulb.health;

        Host.Execute("hold Mouse0 10");
        // Samples each frame whether the hit particles exist: true at some point, and false by the
        // last frame.
        var effects = Watch(50, () => GameObject.Find("HitParticles(Clone)") != null);
        float light = 100 - bulb.health - air;
        // The hit's effect shows, then removes itself once its clip has run.
        Assert.Contains(true, effects);
        Assert.False(effects[^1]);
        Assert.InRange(light, 20.5f, 24f);

        // Held past chargeDuration: the heavy punch, at the full-charge damage 20 × (1 + 1).
        Host.Execute("hold Mouse0 130");
        var clips = Watch(60, () => hands.CurrentState);
        Assert.Contains(clips, c => c.StartsWith("heavy-punch"));
        // Held for 130 frames, the hand plays a heavy-punch clip and the total damage rises by
        // exactly 40.
        Assert.Equal(air + light + 40, 100 - bulb.health, 3);
        // DebugSystem grants FalconPunch: in the air the same light punch did twice the damage.
        Assert.InRange(air, 2 * light - 1, 2 * light + 1);
    }

    [Fact]
    public void KickDamagesStunsAndKnocksBackThenCoolsDown()
    {
        Start();
        var bulb = Get<EnemyController>("BulbHead");
        Host.Execute("hold W 75");
        Host.Execute("wait 60");

        Host.Execute("hold F");
        // Samples the BulbHead's velocity for 25 frames after the kick. A sample with positive y
        // and positive z is the knock up and away from the player.
        var knocks = Watch(25, () => bulb.rgBody.velocity);
        Assert.Equal("kick", Get<PlayerAnimator>("Player").handAnimator.CurrentState);
        // The kick costs 15 of 100 and stuns the BulbHead.
        Assert.Equal(85, bulb.health);
        Assert.Contains(knocks, v => v.y > 0 && v.z > 0);
        Assert.False(bulb.IsMoving());

        // A second kick right after the first does nothing, and health stays at 85.
        Host.Execute("hold F");
        Host.Execute("wait 30");
        Assert.Equal(85, bulb.health);
        Assert.Contains("player_kick_swing", Player.GetComponent<AudioSource>().played);

        // An EnemyParent takes the kick's damage too: two kicks of 15 bring the Automabot below 75.
        Start();
        var robot = GameObject.Find("Automabot");
        WalkTo(robot, 1.8f, 135);
        Host.Execute("hold F");
        // The 90 frames between the two kicks let the cooldown pass.
        Host.Execute("wait 90");
        Host.Execute("hold F");
        Host.Execute("wait 30");
        Assert.Equal(1, robot.GetComponent<Animator>().GetFloat("Damage"));
    }

    [Fact]
    public void WaterPickupHazardAndAugmentsWithoutWater()
    {
        var player = Start();
        var water = player.GetComponent<WaterSystem>();
        var health = player.GetComponent<HealthSystem>();

        // Full: the pickup stays. Below 10 on a second visit: it adds one and is gone.
        Host.Execute("hold D 50");
        // Water starts at 10, so the pickup passed on the way right stays.
        Assert.NotNull(GameObject.Find("WaterPickup"));
        // Removing 3 leaves 7. Walking out and back picks up one, for 8, and removes the pickup.
        water.AddWater(-3);
        Host.Execute("hold A 30");
        Host.Execute("hold D 30");
        Assert.Equal(8, water.CurrentWater);
        Assert.Null(GameObject.Find("WaterPickup"));

        // With no water, AirDash (granted on F5) does nothing.
        water.AddWater(-8);
        // Replaces the debug system's augment list with AirDash alone, which F5 then grants.
        player.GetComponent<DebugSystem>().hackedAugments = new List<AugmentEnum> { AugmentEnum.AirDash };
        Host.Execute("hold F5");
        Host.Execute("hold Space");
        Host.Execute("wait 10");
        // Dashing with Shift and W in the air shows no speed lines and gives no forward speed
        // above 1.
        Host.Execute("hold LeftShift W");
        Host.Execute("wait 10");
        Assert.Null(GameObject.Find("SpeedLines(Clone)"));
        Assert.InRange(player.GetComponent<Rigidbody>().velocity.z, -1f, 1f);

        // The hazard at x = -6 costs damageRate (5) health per second while inside it.
        Host.Execute("wait 60");
        while (player.transform.position.x > -5.5f) Host.Execute("hold A");
        Host.Execute("wait 10");
        // Health is taken 10 frames inside; 60 more frames cost 5, so this check treats 60 frames
        // as one second.
        float entered = health.health;
        Host.Execute("wait 60");
        Assert.Equal(entered - 5, health.health, 0);
    }

    [Fact]
    public void HealthFlashShakeFaceDeathAndPickup()
    {
        var player = Start();
        var health = player.GetComponent<HealthSystem>();
        var holder = player.GetComponent<CameraFxSystem>().cameraHolder;

        health.EnemyHit(25);
        Host.Execute("wait 3");
        Assert.Equal(75, health.health);
        Assert.Contains("player_hurt", player.GetComponent<AudioSource>().played);
        // Three frames after the hit of 25, the flash is visible and the camera holder is tilted.
        // Both have cleared 30 frames later, and at 75 the face plays its 70% clip.
        Assert.True(Get<UnityEngine.UI.Image>("Flash").color.a > 0);
        Assert.NotEqual(Quaternion.identity, holder.localRotation);
        Host.Execute("wait 30");
        Assert.Equal("70%HP", health.faceAnim.CurrentState);
        Assert.Equal(0, Get<UnityEngine.UI.Image>("Flash").color.a);
        Assert.Equal(Quaternion.identity, holder.localRotation);

        // Not full: the pickup at x = 6 heals 20.
        Host.Execute("hold D 75");
        // 75 + 20 = 95, and the pickup is used up.
        Assert.Equal(95, health.health);
        Assert.Null(GameObject.Find("HealthPickup"));

        // A hit of 96 exceeds the 95 left, so the player dies: within two frames the DeathVideo
        // scene has replaced the level.
        health.EnemyHit(96);
        Host.Execute("wait 2");
        Assert.Equal("DeathVideo", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void KeyShowsInRowAndOpensItsDoor()
    {
        var player = Start();
        var door = GameObject.Find("KeyedDoor");

        // Around the key: the door stays shut.
        Host.Execute("hold S 25");
        // Stepping back 25 frames and then right 200 frames passes by the key. The door's collider
        // stays on and stops the player before x = 21.
        Host.Execute("hold D 200");
        Assert.True(door.GetComponent<BoxCollider>().enabled);
        Assert.True(player.transform.position.x < 21);

        Scenes.Start(Scenes.Level1);
        // Walking straight right picks up the red key, shows its icon and plays the pickup hand
        // clip.
        Host.Execute("hold D 120");
        Assert.Contains(KeyEnum.Red, Player.GetComponent<InventorySystem>().GetKeys());
        Assert.NotNull(GameObject.Find("KeyIconRed(Clone)"));
        Assert.Equal("pickup-water", Player.GetComponent<PlayerAnimator>().handAnimator.CurrentState);

        // At the door the key opens it, is used up, and its icon is removed.
        Host.Execute("hold D 150");
        Assert.False(GameObject.Find("KeyedDoor").GetComponent<BoxCollider>().enabled);
        Assert.Equal("OpenDoor", GameObject.Find("KeyedDoor").GetComponent<Animator>().lastTrigger);
        Assert.Empty(Player.GetComponent<InventorySystem>().GetKeys());
        Assert.Null(GameObject.Find("KeyIconRed(Clone)"));
    }

    [Fact]
    public void EveryNamedClipPlaysAtEntryTimesGlobalVolume()
    {
        Start();
        var mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        var source = Player.GetComponent<AudioSource>();
        // At half global volume, every named clip must play and report a volume of 0.4.
        mixer.globalVolume = 50;
        foreach (var clip in Scenes.ClipNames)
        {
            mixer.PlaySound(clip, source);
            Assert.Equal(clip, source.played[^1]);
            Assert.Equal(0.4f, source.volume, 4);
        }

        int count = source.played.Count;
        // An unknown clip name plays nothing.
        mixer.PlaySound("no_such_clip", source);
        Assert.Equal(count, source.played.Count);
    }
}
