/*
 * xUnit tests for the main scene, driven through the Run base: Start loads the scene, Do runs
 * scripted taps, drags, pinches, key presses and frame steps, and Active, Get and Alpha read back
 * object state. They check the defaults at start and how saved prefs and the graphics device name
 * change them. They also check Escape, the entry into the orbiting main view, the drag, coast,
 * pitch and zoom limits, and the way back to the intro menu. Pitch and Zoom read the camera pose
 * from MainView, and Yaw is read the same way.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainViewTests : Run
{
    /// <summary>
    /// The camera's Euler z angle is what these tests treat as its pitch, so the 7 to 70 limits
    /// below are checked on it.
    /// </summary>
    static float Pitch => MainView.eulerAngles.z;

    // The camera's distance from the orbit's centre is 250 x the zoom.
    static float Zoom
    {
        get
        {
            // The orbit centre used here shifts along z with the yaw: at a yaw of 90 degrees it
            // sits at (40, 0, -100), and at a yaw of 0 it sits at (40, 0, 0).
            double yaw = Yaw * Math.PI / 180.0;
            return Vector3.Distance(MainView.position, new Vector3(40f, 0f, (float)(-Math.Sin(yaw) * 100.0))) / 250f;
        }
    }

    [Fact]
    public void StartLoadsTheMainLevelWithTheDefaults()
    {
        Start();
        Assert.Equal(1, Engine.loadedLevel);
        // With no saved prefs, the quality level is 2, the tablet UI root is active and both tree
        // groups are on.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(Active("UI Root (2D)"));
        Assert.False(Active("UI Root (2D)-iphone"));
        Assert.True(Active("Trees_Inner") && Active("Trees_Outer"));
        Assert.True(Get<FadeInPanel>("PageTutorialMenu").enabled);
        // Straight after Start the tutorial hint is part way through its fade-in, so its alpha
        // lies strictly between 0 and 1.
        Assert.InRange(Alpha("PageTutorialMenu"), 0.01f, 0.5f);
    }

    [Fact]
    public void SavedTextureLevelAndPhoneLayoutAreApplied()
    {
        // Prefs are newline-separated key=value pairs. TextureLevel=0 becomes quality level 0, and
        // TabletMode=0 picks the phone UI root.
        SavePrefs("TextureLevel=0\nTabletMode=0\n");
        Start();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.True(Active("UI Root (2D)-iphone"));
        Assert.False(Active("UI Root (2D)"));
        // 120 frames let the intro-to-main-view transition finish. The page is then looked up by
        // its full path under the phone root.
        Do("tap mainMenu_Collider", "frames 120");
        Assert.True(Active("/UI Root (2D)-iphone/Camera/Anchor/Page_Icon_Menu"));
    }

    [Fact]
    public void MaliDeviceKeepsTheTreesOff()
    {
        SavePrefs("TreesOn=1\n");
        // The device name is set before Start so the start-up check sees it. On this device the
        // saved TreesOn=1 is overridden, and the terrain keeps lightmap index 255, which Unity
        // uses for an unlit object.
        Environment.SetEnvironmentVariable("GRAPHICS_DEVICE_NAME", "Mali-400 MP");
        Start();
        Assert.False(Active("Trees_Inner") || Active("Trees_Outer"));
        Assert.Equal(255, Get<Renderer>("Terrain").lightmapIndex);
    }

    [Fact]
    public void EscapeQuits()
    {
        Start();
        Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TapOnTheIntroMenuEntersTheSpinningMainView()
    {
        Start();
        Assert.False(Active("Page_Icon_Menu"));
        Do("tap mainMenu_Collider", "frames 120");
        Assert.True(Active("Page_Icon_Menu"));
        Assert.False(Get<UIPanel>("PageMainMenu").enabled);
        // A zoom of 0.8 on entry means the camera sits 200 units from the centre.
        Assert.Equal(0.8f, Zoom, 2);
        float yaw = Yaw;
        Do("frames 10");
        // Left alone, the view spins 0.75 degrees in 10 frames, which is 0.075 degrees per frame.
        Assert.Equal(0.75f, Math.Abs(Yaw - yaw), 2);
    }

    [Fact]
    public void DragTurnsTheViewAndItCoastsAfterRelease()
    {
        EnterMainView();
        float yaw = Yaw;
        Do("drag 300 300 400 300");
        // A 100-pixel drag to the right raises the yaw by 25 degrees, which is 0.25 degrees per
        // pixel, checked to whole degrees.
        Assert.Equal(yaw - (-25f), Yaw, 0);
        float released = Yaw;
        Do("frames 5");
        Assert.True(Math.Abs(Yaw - released) > 1f);
        // After 200 frames the yaw must hold to two decimals over 10 more frames, so neither the
        // coasting nor the idle spin goes on after a drag.
        Do("frames 200");
        float settled = Yaw;
        Do("frames 10");
        Assert.Equal(settled, Yaw, 2);
    }

    [Fact]
    public void PitchAndZoomStayInTheirLimits()
    {
        EnterMainView();
        // Dragging down the screen pins the pitch at its lower limit of 7, and dragging up pins it
        // at 70.
        Do("drag 300 100 300 700");
        Assert.Equal(7f, Pitch, 1);
        Do("drag 300 700 300 100");
        Assert.Equal(70f, Pitch, 1);
        // Pinching the fingers together stops the zoom at 2 (500 units away), and spreading them
        // stops it at 0.4 (100 units).
        Do("pinch 512 384 1000 10");
        Assert.Equal(2f, Zoom, 2);
        Do("pinch 512 384 10 1000");
        Assert.Equal(0.4f, Zoom, 2);
    }

    [Fact]
    public void TouchNearTheRightEdgeDoesNotTurnTheView()
    {
        EnterMainView();
        float yaw = Yaw;
        // The screen centre used in these tests is (512, 384), so x = 1000 is near the right edge;
        // a drag that starts there must leave the yaw unchanged.
        Do("drag 1000 300 600 300");
        Assert.Equal(yaw, Yaw, 3);
    }

    [Fact]
    public void UpFromTheMainViewReturnsToTheIntroMenu()
    {
        EnterMainView();
        Do("tap ButtonUp", "frames 60");
        Assert.False(Active("Page_Icon_Menu"));
        Assert.True(Get<Collider>("mainMenu_Collider").enabled);
        // Going back to the intro menu re-enables the tap collider and zooms out to 1.8 (450
        // units). The second tap checks that the main view can be entered again.
        Assert.Equal(1.8f, Zoom, 2);
        Do("tap mainMenu_Collider", "frames 120");
        Assert.True(Active("Page_Icon_Menu"));
    }
}
