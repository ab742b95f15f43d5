/*
 * Drives levels through scripted taps, drags, pinches and frames, then checks how the viewers
 * respond. The spinning model turns and tilts within limits set per level and coasts after
 * release. The weapon rig orbits and zooms within its limits, and taps replay animations while
 * drags begun on the UI do nothing. A label keeps facing the camera, and spots fade with distance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Run
{
    static Transform Model => Find("y_cloth").transform;
    /// <summary>
    /// Tilt of the model's up axis toward Z, in degrees: atan2 of its z and y parts, so an upright
    /// model reads 0.
    /// </summary>
    static float ModelPitch => Angle((Model.rotation * new Vector3(0f, 1f, 0f)).z, (Model.rotation * new Vector3(0f, 1f, 0f)).y);
    /// <summary>
    /// Yaw as the arcsine of the forward axis's x part, in degrees, which holds for yaws within
    /// ±90.
    /// </summary>
    static float ModelYaw => (float)(Math.Asin((Model.rotation * new Vector3(0f, 0f, 1f)).x) * 180.0 / Math.PI);
    static float Angle(float y, float x) => (float)(Math.Atan2(y, x) * 180.0 / Math.PI);
    static Transform Rig => Find("Rig").transform;

    [Fact]
    public void JanissarySpinsTurnsWithADragAndCoasts()
    {
        Load(2);
        float yaw = ModelYaw;
        Do("frames 50");
        Assert.Equal(1f, ModelYaw - yaw, 2);
        Do("drag 500 400 450 420");
        // Yaw was read before the 50 frames, so the expected value keeps their 1 degree of spin;
        // the 50 px drag adds 10 and the 20 px drop adds 4 of pitch, that is 0.2 degrees per
        // pixel.
        Assert.Equal(yaw + 1f + 10f, ModelYaw, 1);
        Assert.Equal(4f, ModelPitch, 1);
        float released = ModelYaw;
        Do("frames 5");
        Assert.True(ModelYaw - released > 0.5f);
    }

    [Fact]
    public void JanissaryHoldsPitchAndScaleInTheirLimits()
    {
        Load(2);
        Do("drag 500 100 500 700");
        Assert.Equal(20f, ModelPitch, 1);
        Do("drag 500 700 500 100");
        Assert.Equal(-30f, ModelPitch, 1);
        Do("pinch 500 400 100 500");
        Assert.Equal(3f, Model.localScale.x, 3);
        Do("pinch 500 400 500 100");
        Assert.Equal(1f, Model.localScale.x, 3);
    }

    [Fact]
    public void CariyeHoldsPitchUnderTen()
    {
        Load(5);
        Do("drag 500 100 500 700");
        Assert.Equal(10f, ModelPitch, 1);
        Do("frames 30");
        Assert.Equal(10f, ModelPitch, 1);
    }

    [Fact]
    public void WeaponViewOrbitsInItsLimits()
    {
        Load(3);
        Do("drag 100 300 900 300");
        // eulerAngles reads 0..360, so the yaw limits of -3 and -177 show as 357 and 183.
        Assert.Equal(360f - 3f, Rig.eulerAngles.y, 1);
        Do("drag 900 300 100 300");
        Assert.Equal(360f - 177f, Rig.eulerAngles.y, 1);
        Do("drag 512 100 512 700");
        // 300 is -60 degrees in the same 0..360 reading.
        Assert.Equal(300f, Rig.eulerAngles.z, 1);
        Do("pinch 300 400 100 600");
        Assert.Equal(200f, Rig.position.magnitude, 1);
        Do("pinch 300 400 600 100");
        Assert.Equal(500f, Rig.position.magnitude, 1);
        // Two fingers pushing yaw past its limit re-anchor at their midpoint: held still, the view stays.
        Player.Step(new[] { new Touch(0, new Vector2(900f, 300f), TouchPhase.Began), new Touch(1, new Vector2(1000f, 300f), TouchPhase.Began) });
        for( int i = 0; i < 2; i++ )
            Player.Step(new[] { new Touch(0, new Vector2(100f, 300f), TouchPhase.Moved), new Touch(1, new Vector2(200f, 300f), TouchPhase.Moved) });
        Assert.Equal(360f - 177f, Rig.eulerAngles.y, 1);
    }

    [Fact]
    public void WeaponViewReplaysTheAnimationsOnATapAndIgnoresTheUI()
    {
        Load(4);
        var fire = Get<Animation>("Weapon01")["fire"];
        Assert.False(fire.enabled);
        Do("tap ind02_04", "frames 30");
        Assert.True(fire.enabled && fire.time > 0.5f);
        Do("tap ind02_10");
        // A fresh tap restarts the clip, so its time drops back near zero.
        Assert.InRange(fire.time, 0.01f, 0.05f);
        Quaternion before = Rig.rotation;
        var logo = Player.ScreenPoint(Find("Logo")).Value;
        Do(FormattableString.Invariant($"drag {logo.x} {logo.y} 300 300"));
        // The default struct Equals compares the four components exactly, so any turn from a drag
        // begun on the logo would fail this.
        Assert.Equal(before, Rig.rotation);
    }

    [Fact]
    public void BillboardFollowsTheCamera()
    {
        Load(5);
        var camera = Find("Camera").transform;
        camera.rotation = Quaternion.Euler(10f, 30f, 0f);
        Do("frames 1");
        Quaternion expected = camera.rotation * Quaternion.Euler(90f, 180f, 0f), actual = Find("Label").transform.rotation;
        // Rotated axes are compared rather than quaternions, since q and -q give the same
        // rotation.
        foreach( var axis in new[] { new Vector3(0f, 0f, 1f), new Vector3(0f, 1f, 0f) } )
            Assert.Equal(0f, Vector3.Distance(expected * axis, actual * axis), 3);
    }

    [Fact]
    public void SpotsFadeWithDistanceAndLoseTheirColliderPastMax()
    {
        Start();
        Vector3 camera = Any("cam_null").transform.position;
        foreach( var spot in new[] { "n01", "n02", "n16_Lite" }.Select(Find) )
        {
            float distance = Vector3.Distance(camera, spot.transform.position);
            // Expected alpha falls linearly from 1 at 300 units to 0 at 500; a spot 400 away gets
            // 0.5.
            Assert.Equal(Math.Clamp((500f - distance) / 200f, 0f, 1f), spot.GetComponent<Renderer>().material.GetFloat("_Alpha"), 3);
        }
        var n02 = Find("n02").GetComponent<DistFade>();
        n02.max = 10f;
        Do("frames 1");
        // With max below the spot's distance, the spot loses its collider and fades fully; a min
        // past that distance then brings both back.
        Assert.False(n02.collider.enabled);
        Assert.Equal(0f, n02.renderer.material.GetFloat("_Alpha"));
        n02.min = 1000f;
        n02.max = 2000f;
        Do("frames 1");
        Assert.True(n02.collider.enabled);
        Assert.Equal(1f, n02.renderer.material.GetFloat("_Alpha"));
    }
}
