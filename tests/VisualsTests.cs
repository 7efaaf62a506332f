using System.Reflection;
using FPSRetroKit;
using UnityEngine;
using Xunit;
using static PlayerTests;

/// <summary>The camera's effects and the things drawn in the level.</summary>
public class VisualsTests
{
    [Fact]
    public void CameraPixelationRopeBillboardsAndScaler()
    {
        var player = Start();

        // The camera turns to a rotation and stays there.
        var fx = player.GetComponent<CameraFxSystem>();
        fx.StartRotateCamera(Quaternion.Euler(0, 0, 10), 0.1f);
        Host.Execute("wait 10");
        Assert.Equal(10, fx.cameraHolder.localEulerAngles.z, 2);

        // The pixelation strength reaches the material on each frame.
        var pixelation = GameObject.Find("Main Camera").GetComponent<CameraPixelationPostProcess>();
        var material = (Material)typeof(CameraPixelationPostProcess).GetField("material", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(pixelation)!;
        Assert.Equal(100, material.GetFloat("_PixelationStrength"));
        pixelation.intensity = 40;
        Host.Execute("wait 1");
        Assert.Equal(40, material.GetFloat("_PixelationStrength"));

        // The billboard faces the way the camera looks; the static one picks its sprite by angle.
        Host.Execute("mouse 5 0 9");
        Assert.Equal(90, GameObject.Find("FaceCameraBillboard").transform.eulerAngles.y, 1);
        var barrel = GameObject.Find("StaticBillboard").GetComponent<SpriteRenderer>();
        Assert.Equal("barrel_front", barrel.sprite.name);
        Host.Execute("hold W 60");
        Assert.Equal("barrel_left", barrel.sprite.name);

        Assert.Equal(Vector3.one * 3.2f, GameObject.Find("ScaledSprite").transform.localScale);
    }

    [Fact]
    public void RopeSpansItsEnds()
    {
        Start();
        var rope = Object.Instantiate(Player.GetComponent<AugmentSystem>().grappleConfig.ropePrefab).GetComponent<RopeRendering>();
        rope.Connect(new Vector3(0, 1, 0), new Vector3(0, 1, 4));
        Host.Execute("wait 1");
        Assert.Equal(4, rope.length, 3);
        Assert.Equal(Vector3.forward, rope.transform.forward);
        Assert.Equal(20, rope.GetComponentInChildren<SpriteRenderer>().size.x, 3);
    }
}
