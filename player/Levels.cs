// The levels as the engine would load them from the project's scene files, which are not part of
// this source: the plainest objects, components and inspector values that let each level's
// scripts run. Art is left out: renderers and widgets draw nothing.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each level's objects when the engine loads that level. Install hooks Build in, and Build
/// picks a builder by level number.
/// </summary>
public static class Levels
{
    /// <summary>
    /// These are layer numbers. Masks are made by shifting 1 left by them, and Install gives them
    /// names so that LayerMask.NameToLayer("ly_gui") returns 8.
    /// </summary>
    const int Gui = 8, Numbers = 11, Social = 14, List = 15;
    /// <summary>
    /// UI roots are placed here. An orthographic UI camera's rays start near this point and run
    /// along +Z, so they pass far from the world objects built near the origin.
    /// </summary>
    static readonly Vector3 uiOrigin = new Vector3(100000f, 0f, 0f);
    // The numbered spots of the main level: page 1 is in the level, page 2 comes from Resources,
    // and the "_Lite" spot opens page 16.
    static readonly (int page, string name, Vector3 at)[] spots =
        { (1, "n01", new Vector3(40f, 0f, 60f)), (2, "n02", new Vector3(0f, 0f, 110f)), (16, "n16_Lite", new Vector3(80f, 0f, 100f)) };

    /// <summary>
    /// MainLevel sets this before it builds any UI. Button and Page copy it into every script they
    /// make, so those helpers must not run before it is set.
    /// </summary>
    static Main main;
    /// <summary>
    /// This is the camera of the UI root being built, and Button places every button relative to
    /// it.
    /// </summary>
    static Transform uiCamera;
    /// <summary>
    /// This is the next free button place. UIRoot resets it to 0, so both roots of the main level
    /// lay out their buttons at the same spots.
    /// </summary>
    static int slot;

    /// <summary>
    /// Call this before Engine.LoadLevel, as Player.Start does. Without it, no layers have names
    /// and no level gets built.
    /// </summary>
    public static void Install()
    {
        LayerMask.names[Gui] = "ly_gui";
        LayerMask.names[Numbers] = "numbers";
        LayerMask.names[Social] = "ly_gui_social";
        LayerMask.names[List] = "list";
        Engine.levelBuilder = Build;
    }

    /// <summary>
    /// Level 0 holds only InitScript and 1 is the main level. Levels 2 and 5 show a model with
    /// Janissary or cariye, and every other number, including negative ones, gets the weapon level.
    /// </summary>
    static void Build(int level)
    {
        if( level == 0 )
            Obj("InitScript").AddComponent<InitScript>();
        else if( level == 1 )
            MainLevel();
        else if( level == 2 )
            ModelLevel<Janissary>();
        else if( level == 5 )
            ModelLevel<cariye>();
        else
            WeaponLevel();
    }

    /// <summary>
    /// With a parent, the new object takes the parent's layer, a unit scale and no rotation. This
    /// keeps x, y and z as local offsets, and they are world coordinates when there is no parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var o = new GameObject(name);
        if( parent != null )
        {
            o.layer = parent.layer;
            o.transform.parent = parent.transform;
            o.transform.localScale = Vector3.one;
            o.transform.localRotation = Quaternion.identity;
        }
        // The position is set after parenting so that it is measured from the parent.
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Adds a box collider around the object's own position. It returns the collider so a caller
    /// can disable it.
    /// </summary>
    static Collider Box(GameObject o, float width, float height, float depth)
    {
        var c = o.AddComponent<Collider>();
        c.size = new Vector3(width, height, depth);
        return c;
    }

    static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

    /// <summary>
    /// Adds a UIPanel and two fade scripts that start disabled. It returns the object so calls can
    /// be chained, as Panel and the store buttons do.
    /// </summary>
    static GameObject Fades(GameObject o)
    {
        // The fade-out comes first: where both run, the fade-in has the last word.
        o.AddComponent<UIPanel>();
        o.AddComponent<FadeOutPanel>().enabled = false;
        o.AddComponent<FadeInPanel>().enabled = false;
        return o;
    }

    /// <summary>
    /// Builds a fading panel with one widget.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, int layer = Gui)
    {
        var o = Fades(Obj(name, parent));
        // The layer inherited from the parent is replaced here. The layer decides which UI
        // cameras' rays can hit the panel's children that keep it.
        o.layer = layer;
        o.AddComponent<UIWidget>();
        return o;
    }

    // A button with its script, at the next free place of the screen's top rows.
    static T Button<T>(string name, GameObject parent, float depth = 90f) where T : MonoBehaviour, new()
    {
        var o = Obj(name, parent);
        // Places go in rows of 16, 64 units apart, starting 480 left of and 352 above the UI
        // camera, at depth units in front of it. For example, slot 17 in the main level lands at
        // (100000 - 416, 288, depth). Setting the world position ignores where the parent sits.
        o.transform.position = uiCamera.position + new Vector3(-480f + slot % 16 * 64f, 352f - slot / 16 * 64f, depth);
        // Each button gets its own place, so no two buttons of one root overlap and a tap aimed at
        // one can't hit another.
        slot++;
        o.AddComponent<UIWidget>();
        // The 56 by 56 box is smaller than the 64-unit spacing, which leaves a gap between
        // neighbours.
        Box(o, 56f, 56f, 2f);
        var script = o.AddComponent<T>();
        // The main field is set by reflection only when T declares a public field named main.
        // Types without one are left untouched.
        typeof(T).GetField("main")?.SetValue(script, main);
        return script;
    }

    /// <summary>
    /// Like Button, but also adds a UIImageButton that targets the button's widget.
    /// </summary>
    static T ImageButton<T>(string name, GameObject parent) where T : MonoBehaviour, new()
    {
        var button = Button<T>(name, parent);
        button.gameObject.AddComponent<UIImageButton>().target = button.GetComponent<UIWidget>();
        return button;
    }

    /// <summary>
    /// Builds page n's draggable panel, named with two digits. Page 2 gives Page02 and Page02_text.
    /// </summary>
    static GameObject Page(int n, GameObject parent)
    {
        string nn = n.ToString("00");
        var page = Panel("Page" + nn, parent);
        page.AddComponent<UIDraggablePanel>();
        // The text sits at depth 96 and holds ScrollClicked and an 800 by 600 collider, so taps on
        // the page reach it.
        var text = Obj("Page" + nn + "_text", page, 0f, 0f, 96f);
        text.AddComponent<UIWidget>();
        text.AddComponent<ScrollClicked>().main = main;
        Box(text, 800f, 600f, 2f);
        return page;
    }

    /// <summary>
    /// Builds page n's 3D view: a renderer and a 300 by 200 collider, both 150 below the panel's
    /// centre at depth 93.
    /// </summary>
    static GameObject Page3D(int n, GameObject parent)
    {
        string nn = n.ToString("00");
        var page3D = Panel("Page" + nn + "_3d", parent);
        Obj("Page" + nn + "_object", page3D, 0f, -150f, 93f).AddComponent<Renderer>();
        // The collider starts disabled, so the 3D view takes no taps until something enables it.
        Box(Obj("collider" + nn, page3D, 0f, -150f, 93f), 300f, 200f, 2f).enabled = false;
        return page3D;
    }

    /// <summary>
    /// Builds the world, gives Main its inspector values, then builds both UI roots and page 2's
    /// prefabs.
    /// </summary>
    static void MainLevel()
    {
        var mainObject = Obj("Main");
        main = mainObject.AddComponent<Main>();
        var clips = mainObject.AddComponent<Animation>();
        // The clips are named after the pages: FreeTour lasts 30 seconds, and n01 to n31 last 2
        // seconds each.
        clips.AddClip(Clip("FreeTour", 30f), "FreeTour");
        for( int i = 1; i <= 31; i++ )
            clips.AddClip(Clip("n" + i.ToString("00"), 2f), "n" + i.ToString("00"));
        var camera = Obj("Camera", mainObject);
        camera.AddComponent<Camera>();
        Obj("cam_null", camera);

        // This camera sits 5000 units behind the origin and looks at its own plane 10 units ahead.
        var freeze = Obj("FreezeCamera", null, 0f, 0f, -5000f);
        Obj("Plane", freeze, 0f, 0f, 10f).AddComponent<Renderer>();
        // The terrain, tree and character renderers get lightmap indices 0 to 3, in that order.
        foreach( var (name, index) in new[] { ("Terrain", 0), ("Trees_Inner", 1), ("Trees_Outer", 2), ("Character_LOD", 3) } )
            Obj(name).AddComponent<Renderer>().lightmapIndex = index;

        var numbers = Obj("numbers_prefab");
        numbers.layer = Numbers;
        // The array has 31 slots, one per page, but only the spots' pages get a header. The rest
        // stay null.
        main.numberHeaders = new GameObject[31];
        foreach( var spot in spots )
        {
            var o = Obj(spot.name, numbers, spot.at.x, spot.at.y, spot.at.z);
            Box(o, 20f, 20f, 20f);
            o.AddComponent<Renderer>();
            var fade = o.AddComponent<DistFade>();
            fade.min = 300f;
            fade.max = 500f;
            // Page p's header goes into index p - 1, 30 units above its spot. Page 16 fills index
            // 15.
            main.numberHeaders[spot.page - 1] = Obj("Header" + spot.page.ToString("00"), null, spot.at.x, spot.at.y + 30f, spot.at.z);
        }

        // These are made-up parameters per page. Index i gets (11 * i, -25, 0.5), so page 3 gets
        // (22, -25, 0.5).
        main.cameraParameters = Enumerable.Range(0, 31).Select(i => new Vector3(i * 11f, -25f, 0.5f)).ToArray();
        // FirstOrDefault on a tuple array returns the default tuple when nothing matches. Pages
        // without a spot therefore focus on (0, 0, 0).
        main.closeUpFocus = Enumerable.Range(0, 31).Select(i => spots.FirstOrDefault(s => s.page == i + 1).at).ToArray();
        main.closeUpAngleLimits = Enumerable.Repeat(new Vector4(0f, 0f, -60f, -10f), 31).ToArray();
        main.closeUpZoomLimits = Enumerable.Repeat(new Vector2(0.2f, 1f), 31).ToArray();
        // All layers are kept except ly_gui, ly_gui_social and list (bits 8, 14 and 15). The
        // numbers layer stays in.
        main.defaultLayerMask = ~((1 << Gui) | (1 << Social) | (1 << List));
        // The freeze frame matches the screen size, while snapshots are a fixed 512 by 384.
        main.freezeFrame = new RenderTexture(Screen.width, Screen.height, 24);
        main.snapshotFrame = new RenderTexture(512, 384, 24);
        main.freezeCamera = freeze.AddComponent<Camera>();
        main.black = new Texture2D(1, 1);
        // The four flags match the four store buttons built in UIRoot, with indices 0 to 3.
        main.purchased = new bool[4];

        // Both roots are built the same way. When this returns, uiCamera points at the second
        // root's camera.
        UIRoot("UI Root (2D)");
        UIRoot("UI Root (2D)-iphone");
        // Page 2 is built twice without a parent and stored under Page02 and Page02 1 (with the 3D
        // view likewise), so the game can load either layout by name.
        foreach( string layout in new[] { "", " 1" } )
        {
            Resources.Add("Page02" + layout, Page(2, null));
            Resources.Add("Page02_3d" + layout, Page3D(2, null));
        }
    }

    // A UI root far from the world, with its orthographic camera on layer ly_gui.
    static GameObject UICamera(string rootName, int cullingMask)
    {
        var root = Obj(rootName);
        root.layer = Gui;
        root.transform.position = uiOrigin;
        var cameraObject = Obj("Camera", root);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        // Half the screen height makes one unit one pixel. With a screen 768 high the size is 384,
        // so the top edge lies 384 units above the camera.
        camera.orthographicSize = Screen.height / 2f;
        camera.cullingMask = cullingMask;
        return cameraObject;
    }

    static void UIRoot(string name)
    {
        slot = 0;
        // The camera object inherits ly_gui from the root through Obj, which is the layer
        // Player.UIHit looks for. Its mask also takes in the social layer.
        var cameraObject = UICamera(name, (1 << Gui) | (1 << Social));
        uiCamera = cameraObject.transform;
        var anchor = Obj("Anchor", cameraObject);
        // The anchor holds every page, so the 5-second PageOpen clip on it covers the whole UI.
        anchor.AddComponent<Animation>().AddClip(Clip("PageOpen", 5f), "PageOpen");

        var menu = Panel("PageMainMenu", anchor);
        // This full-screen collider sits at depth 99, behind the menu buttons at 97. A tap that
        // misses every button lands on it.
        Box(Obj("mainMenu_Collider", menu, 0f, 0f, 99f), Screen.width, Screen.height, 2f);
        Button<InfoButton>("ButtonInfo", menu, 97f);
        Button<CreditsButton>("ButtonCredits", menu, 97f);
        Button<SettingsButton>("SettingsButton", menu, 97f);
        Button<StoreButton>("StoreButton", menu, 97f);
        Button<FreeTourButton>("ButtonFreeTour", menu, 97f);
        Button<SocialButton>("ButtonSocial", menu, 97f);
        Panel("PageSocial", anchor);

        var icons = Panel("Page_Icon_Menu", anchor);
        Button<UpButton>("ButtonUp", icons);
        Button<ListOpenButton>("ButtonList", icons);
        Button<SocialButton>("ButtonSocialMenu", icons);
        var ferman = Panel("Page_Icon_Ferman", anchor);
        Button<ScrollCloseButton>("Icon_Close_Ferman", ferman);
        Button<UpButton>("ButtonUpFerman", ferman);
        var scene = Panel("Page_Icon_Scene", anchor);
        Button<ScrollOpenButton>("ButtonOpenScene", scene);
        Button<UpButton>("ButtonUpScene", scene);
        Button<ScrollCloseButton>("ButtonCloseList", Panel("Page_Icon_List", anchor));
        Button<UpButton>("ButtonUpSubMenu", Panel("Page_Icon_SubMenu", anchor));

        var subMenu = Panel("PageSubMenu", anchor);
        // At depth 95 this full-screen box lies in front of the menu buttons (97), the page texts
        // (96) and the menu collider (99). Buttons at the default depth of 90 stay in front of it.
        subMenu.transform.localPosition = new Vector3(0f, 0f, 95f);
        Box(subMenu, Screen.width, Screen.height, 2f);
        subMenu.AddComponent<UIDragPanelContents>();
        Panel("PageSubMenu_Info", anchor).AddComponent<UIDraggablePanel>();
        Panel("PageSubMenu_Credits", anchor).AddComponent<UIDraggablePanel>();
        var settings = Panel("PageSubMenu_Settings", anchor);
        settings.AddComponent<UIDraggablePanel>();
        // Each settings button is built twice, once plain and once with Selected. TextureButton's
        // which runs 0, 1, 2 from high to low, and on is true only for the tree-on and tablet
        // buttons.
        foreach( string selected in new[] { "", "Selected" } )
        {
            ImageButton<TreesButton>("ButtonTreeOn" + selected, settings).on = true;
            ImageButton<TreesButton>("ButtonTreeOff" + selected, settings);
            ImageButton<TextureButton>("ButtonTextureHigh" + selected, settings).which = 0;
            ImageButton<TextureButton>("ButtonTextureMedium" + selected, settings).which = 1;
            ImageButton<TextureButton>("ButtonTextureLow" + selected, settings).which = 2;
            ImageButton<InterfaceButton>("ButtonInterfaceTablet" + selected, settings).on = true;
            ImageButton<InterfaceButton>("ButtonInterfacePhone" + selected, settings);
        }
        var store = Panel("PageSubMenu_Store", anchor);
        for( int i = 0; i < 4; i++ )
        {
            // Fades adds its panel and fade scripts to the button's own object, and GetComponent
            // fetches the script back to set its index, 0 to 3.
            Fades(Button<PurchaseButton>("PageSubMenu_Store_Button" + (i + 1), store).gameObject).GetComponent<PurchaseButton>().index = i;
            Fades(Button<ViewPurchasedButton>("PageSubMenu_Store_Button" + (i + 1) + "_purchased", store).gameObject).GetComponent<ViewPurchasedButton>().index = i;
        }
        Button<RestoreButton>("PageSubMenu_Store_RestoreButton", store);
        foreach( string hint in new[] { "3d", "CloseUp", "Ferman", "Menu", "Scene", "Scroll" } )
            Panel("PageTutorial" + hint, anchor);

        // This panel is on the social layer. The UI cameras' masks include that layer, but Main's
        // defaultLayerMask leaves it out.
        var social = Panel("PageSocialButtons", anchor, Social);
        Button<FacebookButton>("ButtonFacebook", social);
        Button<TwitterButton>("ButtonTwitter", social);
        Button<EmailButton>("ButtonEmail", social);
        var facebook = Panel("PageSocialDialogFacebook", anchor);
        Button<FacebookYesButton>("ButtonFacebookYes", facebook);
        Button<FacebookNoButton>("ButtonFacebookNo", facebook);
        var twitter = Panel("PageSocialDialogTwitter", anchor);
        Button<TwitterYesButton>("ButtonTwitterYes", twitter);
        Button<TwitterNoButton>("ButtonTwitterNo", twitter);

        var list = Panel("PageList", anchor);
        list.AddComponent<UIDraggablePanel>();
        foreach( var spot in spots )
            Button<TakeoffButton>("ButtonTakeoff" + spot.page.ToString("00"), list).target = spot.page - 1;
        Panel("Panel_Scroll_BarList", anchor);
        foreach( string part in new[] { "center", "top", "bottom" } )
            Obj("panel_ferman_" + part, anchor).AddComponent<UIPanel>();
        // Find works only because the three ferman panels were made on the line before.
        anchor.transform.Find("panel_ferman_center").gameObject.AddComponent<UIDragPanelContents>();

        Page(1, anchor);
        Page3D(1, anchor);
        Panel("Page01_background", anchor);
        Page(16, anchor);
        // Builds Panel_Scroll_Bar01 to Panel_Scroll_Bar31, each holding a child named Scroll Bar
        // with a UIScrollBar.
        for( int i = 1; i <= 31; i++ )
            Obj("Scroll Bar", Panel("Panel_Scroll_Bar" + i.ToString("00"), anchor)).AddComponent<UIScrollBar>();
    }

    static void ModelLevel<T>() where T : MonoBehaviour, new()
    {
        // The camera sits 1 up and 5 back and looks along +Z toward the model near the origin.
        Obj("Camera", null, 0f, 1f, -5f).AddComponent<Camera>();
        Obj("y_cloth").AddComponent<Renderer>();
        Obj("Viewer").AddComponent<T>();
        var label = Obj("Label", null, 0f, 2f, 0f);
        label.AddComponent<Renderer>();
        // The label floats 2 units above the origin.
        label.AddComponent<Billboard>();
    }

    static void WeaponLevel()
    {
        var rig = Obj("Rig");
        var weaponCamera = rig.AddComponent<WeaponCamera>();
        // This camera leaves out ly_gui, so Player.ScreenPoint finds the logo only through the UI
        // camera below.
        Obj("Camera", rig).AddComponent<Camera>().cullingMask = ~(1 << Gui);
        // The logo's 120 by 80 collider sits at (440, 320), up and to the right of the UI camera,
        // at depth 90. This root's mask takes in ly_gui only.
        Box(Obj("Logo", UICamera("UI Root (2D)", 1 << Gui), 440f, 320f, 90f), 120f, 80f, 2f);
        // Four 30-unit target boxes sit 60 units left, right, above and below the origin.
        foreach( var (name, x, y) in new[] { ("ind02_04", -60f, 0f), ("ind02_06", 60f, 0f), ("ind02_08", 0f, 60f), ("ind02_10", 0f, -60f) } )
            Box(Obj(name, null, x, y, 0f), 30f, 30f, 30f);
        // WeaponCamera gets Weapon01 and Weapon02 in that order, each holding a 1.5-second fire
        // clip.
        weaponCamera.animations = new[] { "Weapon01", "Weapon02" }.Select(name =>
        {
            var animation = Obj(name).AddComponent<Animation>();
            animation.AddClip(Clip("fire", 1.5f), "fire");
            return animation;
        }).ToArray();
    }
}
