using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player's jobs, run from the example's level on typed input.</summary>
public class PlayerTests
{
    static GameObject Player => GameObject.Find("Player");

    static GameObject Start()
    {
        Scenes.Start(Scenes.Level1);
        Host.Execute("wait 2");
        return Player;
    }

    [Fact]
    public void WalkLookAndJump()
    {
        var player = Start();
        var source = player.GetComponent<AudioSource>();

        Host.Execute("hold W 30");
        Assert.InRange(player.transform.position.z, 1.5f, 3f);
        Assert.Contains("walk", source.played);
        Assert.NotEqual(Vector3.zero, player.GetComponent<MoveSystem>().cameraHolderTransform.localPosition);

        Host.Execute("mouse 5 0 9");
        Assert.InRange(player.transform.eulerAngles.y, 89f, 91f);

        source.played.Clear();
        Host.Execute("hold Space");
        Host.Execute("wait 20");
        Assert.True(player.transform.position.y > 1.5f);
        Host.Execute("wait 90");
        Assert.InRange(player.transform.position.y, 0.95f, 1.05f);
        Assert.Equal(new[] { "player_jump", "player_land" }, source.played.Where(c => c != "walk"));
    }
}
