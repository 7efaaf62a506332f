/*
 * Grants one augment at a time through DebugSystem's F5 and then drives the scene with
 * Host.Execute scripts. Each fact checks the water left, the enemy's state, the spawned clones and
 * the player's position. Start and Player come from PlayerTests through the static import. The
 * water asserts read as drops from 10, so each augment's cost shows as the size of the drop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerTests;

/// <summary>Each augment, granted by DebugSystem's F5, does its act with its key and water cost.</summary>
public class AugmentTests
{
    /// <summary>
    /// Setting hackedAugments before holding F5 makes the grant give exactly this one augment,
    /// since the new list replaces whatever DebugSystem held.
    /// </summary>
    static GameObject Grant(AugmentEnum augment)
    {
        var player = Start();
        player.GetComponent<DebugSystem>().hackedAugments = new List<AugmentEnum> { augment };
        Host.Execute("hold F5");
        return player;
    }

    static int Water => Player.GetComponent<WaterSystem>().CurrentWater;

    [Fact]
    public void AirDashInTheAirUntilLanding()
    {
        var player = Grant(AugmentEnum.AirDash);
        var holder = player.GetComponent<MoveSystem>().cameraHolderTransform;
        Host.Execute("hold LeftShift");
        // LeftShift on the ground leaves water at 10, so the dash takes no water unless the player
        // is in the air.
        Assert.Equal(10, Water);

        Host.Execute("hold Space");
        Host.Execute("wait 10");
        Host.Execute("hold LeftShift D");
        Host.Execute("wait 5");
        // One dash in the air costs 1 water, 10 to 9. An x velocity above 10 shows the push toward
        // D.
        Assert.Equal(9, Water);
        Assert.True(player.GetComponent<Rigidbody>().velocity.x > 10);
        Assert.NotNull(GameObject.Find("SpeedLines(Clone)"));
        Assert.NotEqual(Quaternion.identity, holder.localRotation);

        // After this wait the speed lines are gone and the camera holder's tilt is back to
        // identity.
        Host.Execute("wait 90");
        Assert.Null(GameObject.Find("SpeedLines(Clone)"));
        Assert.Equal(Quaternion.identity, holder.localRotation);
    }

    [Fact]
    public void GraspingVinesStunsAndPullsTheEnemyThenCoolsDown()
    {
        Grant(AugmentEnum.GraspingVines);
        var bulb = Get<EnemyController>("BulbHead");
        Host.Execute("hold W 40");

        Host.Execute("hold Mouse1");
        Host.Execute("wait 10");
        // The vines cost 2 water, 10 to 8. The enemy has stopped, and its z under 13 shows it
        // being pulled toward the player.
        Assert.Equal(8, Water);
        Assert.False(bulb.IsMoving());
        Assert.NotNull(GameObject.Find("Rope(Clone)"));
        Assert.True(bulb.transform.position.z < 13);

        Host.Execute("wait 80");
        Assert.Null(GameObject.Find("Rope(Clone)"));
        Assert.True((bulb.transform.position - Player.transform.position).magnitude < 3);
        // A second Mouse1 right after the rope ends leaves water at 8, which is the cool-down the
        // fact's name means.
        Host.Execute("hold Mouse1");
        Assert.Equal(8, Water);
    }

    [Fact]
    public void GrappleOnAnActivatedPointWhileHeld()
    {
        var player = Grant(AugmentEnum.Grapple);
        var point = GameObject.Find("GrapplePoint");
        Host.Execute("mouse 0 1 10");
        Host.Execute("hold Mouse1");
        // Mouse1 before walking up to the point costs nothing, so water stays at 10.
        Assert.Equal(10, Water);

        Host.Execute("hold W 25");
        Host.Execute("wait 30");
        Assert.Equal("GrapplePoint", point.tag);
        Assert.True(GameObject.Find("LightBeam").activeSelf);

        float startZ = player.transform.position.z;
        Host.Execute("hold Mouse1 30");
        // Holding Mouse1 on the activated point costs 1 water and carries the player more than 0.5
        // forward on z.
        Assert.Equal(9, Water);
        Assert.NotNull(GameObject.Find("Rope(Clone)"));
        Assert.True(player.transform.position.z > startZ + 0.5f);
        Host.Execute("wait 2");
        // The rope is gone within two more waits after Mouse1 is let go.
        Assert.Null(GameObject.Find("Rope(Clone)"));
    }

    [Fact]
    public void GroundStompHitsEnemiesInRadiusOnLanding()
    {
        var player = Grant(AugmentEnum.GroundStomp);
        var bulb = Get<EnemyController>("BulbHead");
        Host.Execute("hold W 75");
        Host.Execute("wait 40");

        Host.Execute("hold Space");
        Host.Execute("wait 15");
        Host.Execute("hold LeftShift");
        Host.Execute("wait 20");
        Assert.Equal(8, Water);
        // Health 70 from the start of 100 that the momentum fact also assumes means one stomp
        // dealt 30. The stomp costs 2 water.
        Assert.Equal(70, bulb.health);
        Assert.False(bulb.IsMoving());
        // The stomp also leaves the ground collider under HitScanController disabled.
        Assert.False(player.GetComponentInChildren<HitScanController>().groundCollider.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void WallRunHoldsThePlayerOnAWallUntilItLeaves()
    {
        var player = Grant(AugmentEnum.WallRun);
        Host.Execute("hold W 80");
        Host.Execute("hold A 40");
        Host.Execute("hold Space A");
        Host.Execute("hold A 60");
        // An x between -2.1 and -1.9 puts the player against the wall on the A side.
        Assert.InRange(player.transform.position.x, -2.1f, -1.9f);
        // It holds on at the peak of a plain jump (1.78), not climbing the wall.
        Assert.InRange(player.transform.position.y, 1.5f, 1.85f);
        Host.Execute("hold A 30");
        Assert.InRange(player.transform.position.y, 1.5f, 1.85f);

        Host.Execute("hold D 10");
        Host.Execute("wait 40");
        // With precision 1, Assert.Equal rounds the actual value to one decimal. Any y from 0.95
        // to just under 1.05 passes, which shows the player back on the ground after pushing off
        // with D.
        Assert.Equal(1, player.transform.position.y, 1);
    }

    [Fact]
    public void MomentumScalesPunchDamageWithSpeed()
    {
        var player = Grant(AugmentEnum.Momentum);
        var bulb = Get<EnemyController>("BulbHead");
        while (bulb.transform.position.z - player.transform.position.z > 5) Host.Execute("hold W");
        Host.Execute("hold W Mouse0 5");
        Host.Execute("hold W 20");
        // 20 × (1 + a little charge) × (1 + 0.1 × walking speed 5).
        Assert.InRange(100 - bulb.health, 29, 33);
    }
}
