/*
 * Tests of the spot pages: flying to a spot opens its page, missing pages are built from Resources
 * for tablet and phone layouts, and the Lite spot opens at once without flying. They also cover
 * turning the page's 3D object by drag, the close-up orbit and its way back, the fade back to the
 * main view, and the tutorial hints that show once and go on the first action. OpenPage and
 * EnterMainView set the scene state before each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PageTests : Run
{
    [Fact]
    public void FlyingToASpotOpensItsPage()
    {
        OpenPage("n01");
        // The landing is seen through the text the run writes to output.
        Assert.Contains("CameraLanding", output.ToString());
        Assert.True(Get<UIPanel>("Page01").enabled);
        Assert.True(Active("Page01_3d"));
        Assert.True(Get<UIPanel>("Page01_background").enabled);
        Assert.Equal(1f, Alpha("Panel_Scroll_Bar01"));
        Assert.True(Get<Collider>("collider01").enabled);
        // The spot number markers stay hidden while a page is open.
        Assert.False(Active("numbers_prefab"));
    }

    [Fact]
    public void PagesMissingFromTheLevelComeFromResourcesForEachLayout()
    {
        OpenPage("n02");
        var page = Find("Page02(Clone)");
        // The cloned page is placed under an Anchor and wired to the level's scroll bar for spot
        // 02.
        Assert.Equal("Anchor", page.transform.parent.name);
        Assert.Same(Find("Panel_Scroll_Bar02/Scroll Bar").GetComponent<UIScrollBar>(), page.GetComponent<UIDraggablePanel>().verticalScrollBar);
        Assert.True(Active("Page02_3d(Clone)/collider02"));

        SavePrefs("TabletMode=0\n");
        OpenPage("n02");
        // The second OpenPage picks up the saved phone layout, which uses a different page prefab.
        Assert.True(Active("Page02 1(Clone)"));
    }

    [Fact]
    public void LiteSpotOpensPage16AtOnce()
    {
        EnterMainView();
        Vector3 pose = MainView.position;
        Do("tap n16_Lite", "frames 70");
        // The Lite spot never takes off. Its page is shown without the fade-in, has no close-up
        // button, and leaves the camera where it was.
        Assert.DoesNotContain("CameraTakeOff", output.ToString());
        Assert.True(Get<UIPanel>("Page16").enabled);
        Assert.False(Get<FadeInPanel>("Page16").enabled);
        Assert.False(Active("Icon_Close_Ferman"));
        Assert.Equal(pose, MainView.position);
    }

    [Fact]
    public void DragOnThePagesObjectTurnsIt()
    {
        OpenPage("n01");
        // A 100-pixel drag at y = 234 hits the object and leaves it at 310 degrees. The same drag
        // lower down at y = 384 misses it, so the angle holds.
        Do("drag 512 234 612 234");
        Assert.Equal(310f, Find("Page01_object").transform.localEulerAngles.y, 2);
        Do("drag 512 384 612 384");
        Assert.Equal(310f, Find("Page01_object").transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void CloseUpOrbitsTheSpotAndUpReturnsToTheMainView()
    {
        EnterMainView();
        Vector3 pose = MainView.position;
        Do("tap n01", "frames 300", "tap Icon_Close_Ferman", "frames 100");
        Assert.False(Active("Page01"));
        Assert.True(Active("Header01"));
        Assert.Equal(1f, Alpha("Page_Icon_Scene"));
        // In the close-up the camera orbits the spot's marker. A vertical drag changes the pitch
        // to 10 while the distance to the marker stays within 1 unit.
        Vector3 focus = Any("n01").transform.position;
        float distance = Vector3.Distance(MainView.position, focus);
        Do("drag 300 100 300 700");
        Assert.Equal(10f, MainView.eulerAngles.z, 1);
        Assert.Equal(distance, Vector3.Distance(MainView.position, focus), 1);

        Do("tap ButtonOpenScene", "frames 90");
        Assert.True(Get<UIPanel>("Page01").enabled);
        // Going up from the close-up returns to the main view at the exact pose it left, within
        // 0.01 units.
        Do("tap Icon_Close_Ferman", "frames 100", "tap ButtonUpScene", "frames 130");
        Assert.True(Active("Page_Icon_Menu"));
        Assert.False(Active("Header01"));
        Assert.Equal(0f, Vector3.Distance(pose, MainView.position), 2);
    }

    [Fact]
    public void UpFromAPageFadesBackToTheMainViewAsItWasLeft()
    {
        EnterMainView();
        Vector3 pose = MainView.position;
        Do("tap n01", "frames 300", "tap ButtonUpFerman", "frames 90");
        // 90 frames after Up the overlay is mid-fade. The page is swapped for the main view behind
        // it, and 60 frames later the overlay has cleared.
        Assert.InRange(Overlay, 0.2f, 0.9f);
        Do("frames 60");
        Assert.False(Active("Page01"));
        Assert.True(Active("numbers_prefab") && Active("Page_Icon_Menu"));
        Assert.Equal(0f, Vector3.Distance(pose, MainView.position), 2);
        Do("frames 60");
        Assert.Equal(0f, Overlay);
    }

    [Fact]
    public void MenuAndSceneHintsShowOnceAndGoOnTheFirstAction()
    {
        Start();
        Do("frames 40");
        Assert.Equal(1f, Alpha("PageTutorialMenu"));
        Do("tap mainMenu_Collider", "frames 120");
        Assert.Equal(0f, Alpha("PageTutorialMenu"));
        Assert.Equal(1f, Alpha("PageTutorialScene"));
        // A 20-pixel drag is enough to dismiss the scene hint.
        Do("drag 300 300 320 300", "frames 40");
        Assert.Equal(0f, Alpha("PageTutorialScene"));
        Do("tap ButtonUp", "frames 60", "tap mainMenu_Collider", "frames 120");
        // After going up and back in, neither hint shows again within the same run.
        Assert.Equal(0f, Alpha("PageTutorialMenu"));
        Assert.Equal(0f, Alpha("PageTutorialScene"));
    }

    [Fact]
    public void PageHintsGoOnATapOnThePageAndTheCloseUpHintOnATouch()
    {
        OpenPage("n01");
        // All three page hints show on opening and all go after one tap on the page text.
        Assert.True(new[] { "PageTutorialFerman", "PageTutorialScroll", "PageTutorial3d" }.All(h => Alpha(h) == 1f));
        Do("tap Page01_text", "frames 40");
        Assert.True(new[] { "PageTutorialFerman", "PageTutorialScroll", "PageTutorial3d" }.All(h => Alpha(h) == 0f));
        Do("tap Icon_Close_Ferman", "frames 100");
        Assert.Equal(1f, Alpha("PageTutorialCloseUp"));
        Do("drag 300 300 320 300", "frames 40");
        Assert.Equal(0f, Alpha("PageTutorialCloseUp"));
    }
}
