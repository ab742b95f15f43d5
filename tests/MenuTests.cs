/*
 * Menu tests: the list page and take-off, the Info and Credits sub-pages, and settings, which take
 * effect and are written to the prefs file only when the page closes. They also cover the phone
 * layout applying at the next start, the free tour's fade and animation, the social dialogs
 * (Twitter freezes the view, Facebook toggles) and the email screenshot. Panel state is read
 * through Get, Active and Alpha, and the fade through Overlay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Run
{
    /// <summary>
    /// Gives an empty string until the prefs file exists, so a check can show that nothing was
    /// saved yet.
    /// </summary>
    string SavedPrefs => File.Exists(PlayerPrefs.FilePath) ? File.ReadAllText(PlayerPrefs.FilePath) : "";

    [Fact]
    public void ListOpensTakesOffToASpotAndCloses()
    {
        EnterMainView();
        Do("tap ButtonList", "frames 80");
        Assert.True(Get<UIPanel>("PageList").enabled);
        Assert.False(Active("Page_Icon_Menu"));
        Do("tap ButtonCloseList", "frames 80");
        Assert.False(Active("PageList"));
        Assert.True(Active("Page_Icon_Menu"));
        // Taking off to spot 02 closes the list. Page02 exists only as a clone, so the page is
        // built from a prefab.
        Do("tap ButtonList", "frames 80", "tap ButtonTakeoff02", "frames 400");
        Assert.False(Active("PageList"));
        Assert.True(Get<UIPanel>("Page02(Clone)").enabled);
    }

    [Fact]
    public void InfoAndCreditsOpenAndClose()
    {
        Start();
        Do("tap ButtonInfo", "frames 40");
        Assert.True(Get<UIPanel>("PageSubMenu_Info").enabled);
        Assert.Equal(1f, Alpha("PageSubMenu_Info"));
        // While a sub-page is open, the PageSubMenu collider is enabled; closing the sub-page
        // disables it again.
        Assert.True(Get<Collider>("PageSubMenu").enabled);
        Do("tap ButtonUpSubMenu", "frames 40");
        Assert.False(Get<UIPanel>("PageSubMenu_Info").enabled);
        Assert.False(Get<Collider>("PageSubMenu").enabled);
        Do("tap ButtonCredits", "frames 40");
        Assert.Equal(1f, Alpha("PageSubMenu_Credits"));
        Do("tap ButtonUpSubMenu", "frames 40");
        Assert.False(Active("PageSubMenu_Credits"));
    }

    [Fact]
    public void SettingsAreAppliedAndSavedWhenTheyClose()
    {
        Start();
        Do("tap SettingsButton", "frames 40");
        Assert.Equal(1f, Alpha("ButtonTreeOnSelected"));
        // The taps run with no frames between them. The highlight swaps at once (selected alpha 1,
        // plain alpha 0), yet the trees stay on and nothing is saved until the page closes.
        Do("tap ButtonTreeOff", "tap ButtonTextureHigh");
        Assert.Equal(1f, Alpha("ButtonTextureHighSelected"));
        Assert.Equal(0f, Alpha("ButtonTextureHigh"));
        Assert.True(Active("Trees_Inner"));
        Assert.Equal("", SavedPrefs);
        Do("tap ButtonUpSubMenu", "frames 40");
        Assert.False(Active("Trees_Inner") || Active("Trees_Outer") || Active("PageSubMenu_Settings"));
        // Closing applies both choices together: trees off, terrain lightmap 255, quality 0, and
        // both keys written.
        Assert.Equal(255, Get<Renderer>("Terrain").lightmapIndex);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Contains("TreesOn=0", SavedPrefs);
        Assert.Contains("TextureLevel=0", SavedPrefs);

        Do("tap SettingsButton", "frames 40", "tap ButtonTreeOn", "tap ButtonUpSubMenu", "frames 40");
        Assert.True(Active("Trees_Inner"));
        // Switching the trees back on also restores their lightmap index to 1.
        Assert.Equal(1, Get<Renderer>("Trees_Inner").lightmapIndex);
    }

    [Fact]
    public void PhoneLayoutChosenInSettingsTakesEffectAtTheNextStart()
    {
        Start();
        Do("tap SettingsButton", "frames 40", "tap ButtonInterfacePhone", "tap ButtonUpSubMenu", "frames 40");
        // The current run keeps the tablet root; only the saved TabletMode=0 switches the layout
        // on the next Start.
        Assert.True(Active("UI Root (2D)"));
        Assert.Contains("TabletMode=0", SavedPrefs);
        Start();
        Assert.True(Active("UI Root (2D)-iphone"));
        Assert.False(Active("UI Root (2D)"));
    }

    [Fact]
    public void FreeTourFadesOutPlaysAndUpFadesBackToTheIntroMenu()
    {
        Start();
        // 100 frames let the intro settle first. 30 frames after the tap the overlay is mid-fade
        // and the tour animation has not started yet.
        Do("frames 100", "tap ButtonFreeTour", "frames 30");
        var tour = Get<Animation>("Main")["FreeTour"];
        Assert.InRange(Overlay, 0.3f, 0.7f);
        Assert.False(tour.enabled);
        Do("frames 40");
        Assert.True(tour.enabled && tour.time > 0f);
        Assert.True(Get<UIPanel>("Page_Icon_SubMenu").enabled);
        Assert.False(Get<UIPanel>("PageMainMenu").enabled);
        // Up fades the overlay again. The intro menu panel only comes back, and the tour only
        // stops, once the fade has finished about 100 frames later.
        Do("frames 60", "tap ButtonUpSubMenu", "frames 30");
        Assert.InRange(Overlay, 0.3f, 0.7f);
        Assert.False(Get<UIPanel>("PageMainMenu").enabled);
        Do("frames 100");
        Assert.False(tour.enabled);
        Assert.True(Get<UIPanel>("PageMainMenu").enabled);
        Assert.Equal(0f, Overlay);
        Do("tap mainMenu_Collider", "frames 120");
        Assert.True(Active("Page_Icon_Menu"));
    }

    [Fact]
    public void TwitterDialogFreezesTheViewUntilItCloses()
    {
        EnterMainView();
        Do("tap ButtonSocialMenu", "frames 40");
        Assert.Equal(1f, Alpha("PageSocialButtons"));
        Do("tap ButtonTwitter", "frames 10");
        float yaw = Yaw;
        // While the Twitter dialog is open, a drag must leave the yaw exactly unchanged, with no
        // idle spin either.
        Do("drag 300 300 400 300", "frames 10");
        Assert.Equal(yaw, Yaw);
        Do("tap ButtonTwitterNo", "frames 40");
        Assert.Equal(0f, Alpha("PageSocialDialogTwitter"));
        Assert.Equal(0f, Alpha("PageSocialButtons"));
        // No closes the dialog and the social bar together and disables its own collider. Dragging
        // then turns the view again.
        Assert.False(Get<Collider>("ButtonTwitterNo").enabled);
        Do("drag 300 300 400 300");
        Assert.NotEqual(yaw, Yaw);
    }

    [Fact]
    public void FacebookDialogTogglesAndYesClosesItWithTheBar()
    {
        Start();
        Do("tap ButtonSocial", "frames 40", "tap ButtonFacebook", "frames 40");
        Assert.Equal(1f, Alpha("PageSocialDialogFacebook"));
        // A second tap on the Facebook button closes its dialog but leaves the social bar up; Yes
        // closes both.
        Do("tap ButtonFacebook", "frames 40");
        Assert.Equal(0f, Alpha("PageSocialDialogFacebook"));
        Assert.Equal(1f, Alpha("PageSocialButtons"));
        Do("tap ButtonFacebook", "frames 40", "tap ButtonFacebookYes", "frames 40");
        Assert.Equal(0f, Alpha("PageSocialDialogFacebook"));
        Assert.Equal(0f, Alpha("PageSocialButtons"));
    }

    [Fact]
    public void EmailSavesTheScreenshotAndHandsItToTheMail()
    {
        Start();
        Do("tap ButtonSocial", "frames 40", "tap ButtonEmail");
        // The screenshot is written to the data folder before the mail is set up. Bytes 0 to 3 are
        // the PNG signature, and bytes 16 to 23 are the IHDR width and height, so the image has a
        // fixed size.
        byte[] png = File.ReadAllBytes(Path.Combine(data, "screenshot.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 2, 0, 0, 0, 1, 128 }, png.Skip(16).Take(8));
        // The logged attachment size must equal the saved file's length, so the mail is handed
        // that same file.
        Assert.Contains("IOSEmail: a mail would open with a " + png.Length + " byte attachment", output.ToString());
    }
}
