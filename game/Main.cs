/*
 * Drives a touch-controlled orbit camera over a 3D scene and the layered 2D menus around it, as
 * one state machine held in the mode field. Awake looks up every scene object and UI panel by
 * name, caches each panel's UIPanel, FadeInPanel and FadeOutPanel components, and disables or
 * hides them. Button callbacks and touch raycasts then change mode and switch on the fade
 * components for the panels they want shown. Each frame, Update runs one branch per mode: it turns
 * drags and pinches into orbit angles and zoom, steps scripted camera moves toward targets, and
 * watches animation time or fade components to finish transitions. LateUpdate blends the camera
 * during take-off, OnGUI draws timed full-screen black fades that advance their own modes, and
 * Unibiller callbacks fill the purchased array that the store panels read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


/// <summary>
/// Must sit on the object whose child named "Camera" is the main view camera and which carries the
/// Animation holding the "FreeTour" clip and the "nNN" take-off clips. Every transition goes
/// through the private mode field, and each public method is a UI callback that acts only in the
/// modes it checks.
/// </summary>
public class Main : MonoBehaviour
{
	/// <summary>
	/// Read from the "TabletMode" preference in Awake and not re-read after that. It picks which of
	/// the two UI roots stays active, and in OpenScroll it picks the page prefab names: an empty
	/// suffix when true, " 1" when false.
	/// </summary>
	public bool iPadMode;

	/// <summary>
	/// Screen position where the current drag or pinch started; rotation is always recomputed from
	/// the offset to this point rather than summed frame by frame.
	/// </summary>
	protected float anchorX;
	protected float anchorY;
	/// <summary>
	/// Orbit angles in degrees: rotationX turns the camera about the vertical axis, and rotationY
	/// tilts it. Outside LookAround, rotationY is clamped to -70..-7 every time it changes.
	/// </summary>
	protected float rotationX;
    protected float rotationY;
    /// <summary>
    /// Change of rotationX per frame. The 0.075 start value gives a slow idle drift; StartTakeoff
    /// sets it to plus or minus 4; during a drag it becomes the last frame's step, so the view
    /// keeps turning after release until dampingFactor decays it.
    /// </summary>
    protected float derivativeX = 0.075f;
    protected float derivativeY;
	/// <summary>
	/// Yaw written to the open page's "_object" model while a scroll is open; it is kept apart from
	/// the camera angles so turning the model does not move the view.
	/// </summary>
	protected float objectRotationX;
	protected float objectRotationY;
	protected float objectDerivativeX = 0.075f;
	protected float objectDerivativeY;
	/// <summary>
	/// Value of the angle being dragged at the moment the drag was anchored. In scroll mode these
	/// hold the model's angles rather than the camera's.
	/// </summary>
	protected float anchorAngleX;
	protected float anchorAngleY;
	/// <summary>
	/// Distance in pixels between the two fingers when the pinch was anchored; with anchorZoom it
	/// is the reference for the zoom computed on each move.
	/// </summary>
	protected float anchorDistance;
	protected float anchorFOV;
	
	/// <summary>
	/// Zoom change per frame in the scripted modes; the idle branch adds it to outdoorZoom every
	/// frame and sets it to 0 once the target is reached.
	/// </summary>
	protected float derivativeZoom;
	/// <summary>
	/// Multiplied into derivativeX and derivativeY each idle frame in UserMainView and LookAround.
	/// It stays at 1 (no decay) until the first touch sets 0.9; after that a release step of 2
	/// degrees becomes 1.8, then 1.62, and so on.
	/// </summary>
	protected float dampingFactor = 1f;
	/// <summary>
	/// Multiplier on the 250-unit orbit radius. Pinch limits it to 0.4..2.0 in the main view and to
	/// closeUpZoomLimits in LookAround.
	/// </summary>
	protected float outdoorZoom = 1.0f;
	protected float anchorZoom;
	/// <summary>
	/// Copied from outdoorZoom by StartTakeoff and put back by FadeOutToMain, so that returning
	/// from a page restores the main view the user left.
	/// </summary>
	protected float savedOutdoorZoom = 1.0f;
	
	/// <summary>
	/// True only while a touch has started a valid drag. Moved events are ignored when it is false,
	/// for example after a touch that began in the rightmost 100 pixels.
	/// </summary>
	protected bool gotAnchor;
	
	protected int previousX;
	protected int swipeX;
	protected bool swipeDetection;
	protected float positiveDeltaCount;
	protected float negativeDeltaCount;
	
	/// <summary>
	/// Main-view angles saved by StartTakeoff and restored by FadeOutToMain, together with
	/// savedOutdoorZoom.
	/// </summary>
	protected float savedRotationX;
	protected float savedRotationY;
	
	/// <summary>
	/// Social panel state. While either dialog flag is true, Update and OnGUI return at once, so
	/// camera input and fades pause under a dialog.
	/// </summary>
	protected bool socialActive;
	protected bool facebookDialogActive;
	protected bool twitterDialogActive;
	
	/// <summary>
	/// Orbit pose computed by the idle branch in the latest frame; LateUpdate blends the animated
	/// take-off pose toward it.
	/// </summary>
	protected Vector3 fingerCamPosition;
	protected Quaternion fingerCamRotation;
	
	/// <summary>
	/// One entry per page index: x is the target yaw, y the target pitch and z the target zoom that
	/// StartTakeoff moves the camera to before the take-off clip plays.
	/// </summary>
	public Vector3[] cameraParameters;
	/// <summary>
	/// Point that the LookAround orbit circles around for each page index. It is added to the orbit
	/// position in place of cameraOffset.
	/// </summary>
	public Vector3[] closeUpFocus;
	/// <summary>
	/// Close-up clamp for each page index: x..y bounds rotationX and z..w bounds rotationY. A pair
	/// whose two ends are equal turns that clamp off.
	/// </summary>
	public Vector4[] closeUpAngleLimits;
	/// <summary>
	/// Zoom bounds for each page index in LookAround: x is the minimum and y the maximum.
	/// </summary>
	public Vector2[] closeUpZoomLimits;
	/// <summary>
	/// Indexed like pages; Awake reads indices 0..30, so the array needs at least 31 entries, and
	/// null entries are skipped.
	/// </summary>
	public GameObject[] numberHeaders;
	
	/// <summary>
	/// Camera of the active UI root, used for raycasts against UI colliders and for the email
	/// snapshot.
	/// </summary>
	protected Transform uiCamera;
	
	/// <summary>
	/// Assigned to both the main camera and freezeCamera in Awake. StartTakeoff and the return
	/// paths toggle the 2048 bit on both cameras together.
	/// </summary>
	public LayerMask defaultLayerMask;
	/// <summary>
	/// Target of the single main-camera render made when a scroll or list opens. Awake sizes it to
	/// the screen, and freezeCamera shows it while the live camera is off.
	/// </summary>
	public RenderTexture freezeFrame;
	/// <summary>
	/// Target for the email snapshot. Awake makes it 384 pixels high with the screen's aspect
	/// ratio.
	/// </summary>
	public RenderTexture snapshotFrame;
	public Camera freezeCamera;
	
	/// <summary>
	/// Parent for page prefabs that OpenScroll creates at runtime.
	/// </summary>
	protected GameObject uiAnchor;
	
	/// <summary>
	/// Both objects are hidden during take-off and shown again when the fade back to the main view
	/// completes; numbers may be null and is checked each time.
	/// </summary>
	protected GameObject numbers;
	protected GameObject characters;
	
	protected GameObject menuIconPage;
	protected GameObject introMainPage;
	
	protected GameObject fermanIcon;
	protected GameObject fermanCloseIcon;
	protected GameObject sceneIcon;
	
	/// <summary>
	/// Frame panels shared by scroll pages and the list. Their UIDragPanelContents is pointed at
	/// whichever draggable panel is open.
	/// </summary>
	protected GameObject fermanPanelCenter;
	protected GameObject fermanPanelTop;
	protected GameObject fermanPanelBottom;
	
	protected GameObject creditsPage;
	protected GameObject settingsPage;
	
	protected GameObject socialButtonsPage;

	protected GameObject socialFacebookDialogPage;
	protected GameObject socialTwitterDialogPage;
	
	protected GameObject treesInner;
	protected GameObject treesOuter;
	
	/// <summary>
	/// Cached components. Setting enabled on the FadeIn/FadeOut behaviours starts a fade, and the
	/// submenu transitions in Update wait for them to turn off.
	/// </summary>
	protected Behaviour fermanPanelCenterUIPanel;
	protected Behaviour fermanPanelTopUIPanel;
	protected Behaviour fermanPanelBottomUIPanel;
	
	protected Behaviour fermanIconUIPanel;
	protected Behaviour fermanIconFadeInPanel;
	protected Behaviour fermanIconFadeOutPanel;

	protected Behaviour listIconUIPanel;
	protected Behaviour listIconFadeInPanel;
	protected Behaviour listIconFadeOutPanel;
	
	protected Behaviour sceneIconUIPanel;
	protected Behaviour sceneIconFadeInPanel;
	protected Behaviour sceneIconFadeOutPanel;

	/// <summary>
	/// Store page; its colliders stay off except while the store is open.
	/// </summary>
	private GameObject subMenuStore;
	
	/// <summary>
	/// Collider of the shared submenu page. It is on only from a submenu button press until that
	/// submenu's fade-out finishes.
	/// </summary>
	protected Collider subMenuCollider;
	
	protected Behaviour subMenuUIPanel;
	protected Behaviour subMenuFadeInPanel;
	protected Behaviour subMenuFadeOutPanel;
	
	protected Behaviour subMenuIconUIPanel;
	protected Behaviour subMenuIconFadeInPanel;
	protected Behaviour subMenuIconFadeOutPanel;
	
	protected Behaviour subMenuCreditsUIPanel;
	protected Behaviour subMenuCreditsFadeInPanel;
	protected Behaviour subMenuCreditsFadeOutPanel;
	
	protected Behaviour subMenuInfoUIPanel;
	protected Behaviour subMenuInfoFadeInPanel;
	protected Behaviour subMenuInfoFadeOutPanel;
	
	protected Behaviour subMenuSettingsUIPanel;
	protected Behaviour subMenuSettingsFadeInPanel;
	protected Behaviour subMenuSettingsFadeOutPanel;
	
	protected Behaviour subMenuStoreUIPanel;
	protected Behaviour subMenuStoreFadeInPanel;
	protected Behaviour subMenuStoreFadeOutPanel;
	/// <summary>
	/// Four store slots, each with an unbought and a "_purchased" variant. Index i lines up with
	/// purchased[i] and with Unibiller.AllPurchasableItems[i].
	/// </summary>
	protected Behaviour[] subMenuStoreButtonUIPanel;
	protected Behaviour[] subMenuStoreButtonFadeInPanel;
	protected Behaviour[] subMenuStoreButtonFadeOutPanel;
	protected GameObject[] subMenuStoreButton;
	protected Behaviour[] subMenuStoreButtonPurchUIPanel;
	protected Behaviour[] subMenuStoreButtonPurchFadeInPanel;
	protected Behaviour[] subMenuStoreButtonPurchFadeOutPanel;
	protected GameObject[] subMenuStoreButtonPurch;
	protected GameObject subMenuStoreRestoreButton;

	protected Behaviour tutorial3DUIPanel;
	protected Behaviour tutorial3DFadeInPanel;
	protected Behaviour tutorial3DFadeOutPanel;

	protected Behaviour tutorialCloseUpUIPanel;
	protected Behaviour tutorialCloseUpFadeInPanel;
	protected Behaviour tutorialCloseUpFadeOutPanel;

	protected Behaviour tutorialFermanUIPanel;
	protected Behaviour tutorialFermanFadeInPanel;
	protected Behaviour tutorialFermanFadeOutPanel;

	protected Behaviour tutorialMenuUIPanel;
	protected Behaviour tutorialMenuFadeInPanel;
	protected Behaviour tutorialMenuFadeOutPanel;

	protected Behaviour tutorialSceneUIPanel;
	protected Behaviour tutorialSceneFadeInPanel;
	protected Behaviour tutorialSceneFadeOutPanel;

	protected Behaviour tutorialScrollUIPanel;
	protected Behaviour tutorialScrollFadeInPanel;
	protected Behaviour tutorialScrollFadeOutPanel;

	/// <summary>
	/// Each tutorial hint fades in once and fades out on the first matching interaction. The flags
	/// start false on every run and are not saved.
	/// </summary>
	protected bool tutorial3DShown = false;
	protected bool tutorialCloseUpShown = false;
	protected bool tutorialFermanShown = false;
	protected bool tutorialMenuShown = false;
	protected bool tutorialSceneShown = false;
	protected bool tutorialScrollShown = false;
	
	/// <summary>
	/// Drag region of the submenu page, retargeted by each submenu button to that submenu's
	/// draggable panel.
	/// </summary>
	protected UIDragPanelContents subMenuUIDPC;
	protected UIDraggablePanel subMenuCreditsUIDraggablePanel;
	protected UIDraggablePanel subMenuInfoUIDraggablePanel;
	protected UIDraggablePanel subMenuSettingsUIDraggablePanel;
	
	protected Behaviour introMainUIPanel;
	protected Behaviour introMainFadeInPanel;
	protected Behaviour introMainFadeOutPanel;
	
	protected UIDragPanelContents fermanPanelCenterUIDPC;
	
	/// <summary>
	/// All per-page arrays have 31 slots indexed by targetIndex, which is zero-based: index i
	/// matches scene names numbered i+1 with two digits, such as "Page05" for index 4.
	/// </summary>
	protected GameObject[] pages;
	/// <summary>
	/// True when no "PageNN" object was found at Awake. OpenScroll then instantiates the page from
	/// Resources, and closing back to the main view destroys it again.
	/// </summary>
	protected bool[] pageDynamic;
	protected UIPanel[] pageUIPanel;
	protected UIDraggablePanel[] pageUIDraggablePanel;
	protected Behaviour[] pageFadeInPanel;
	protected Behaviour[] pageFadeOutPanel;
	
	/// <summary>
	/// Scrollable list page opened by ListOpenButtonClicked; its entries call TakeoffButtonClicked.
	/// </summary>
	private GameObject pageList;
	protected UIPanel pageListUIPanel;
	protected UIDraggablePanel pageListUIDraggablePanel;
	protected Behaviour pageListFadeInPanel;
	protected Behaviour pageListFadeOutPanel;
	protected Behaviour listScrollBarPanelUIPanel;
	protected Behaviour listScrollBarPanelFadeInPanel;
	protected Behaviour listScrollBarPanelFadeOutPanel;
	
	/// <summary>
	/// Optional 3D companion panel for each page. A null slot means the page has none, and every
	/// use checks page3DUIPanel first.
	/// </summary>
	protected GameObject[] page3DGameObj;
	/// <summary>
	/// True when no "PageNN_3d" object was found at Awake, so the panel is loaded from Resources on
	/// demand, if a prefab exists.
	/// </summary>
	protected bool[] page3DDynamic;
	protected UIPanel[] page3DUIPanel;
	protected Behaviour[] page3DFadeInPanel;
	protected Behaviour[] page3DFadeOutPanel;
	protected Behaviour[] scrollBarPanelUIPanel;
	protected Behaviour[] scrollBarPanelFadeInPanel;
	protected Behaviour[] scrollBarPanelFadeOutPanel;
	
	/// <summary>
	/// Background panels are taken only from the scene; slots stay null when none exists, and each
	/// use checks for null.
	/// </summary>
	protected UIPanel[] pageBackgroundUIPanel;
	protected Behaviour[] pageBackgroundFadeInPanel;
	protected Behaviour[] pageBackgroundFadeOutPanel;
	
	/// <summary>
	/// Settings chosen in the settings page. The buttons only update these fields; UpButtonClicked
	/// applies them to the scene and saves them when settings close.
	/// </summary>
	protected bool treesOn;
	/// <summary>
	/// Index 0, 1 or 2 from the texture buttons, passed directly to
	/// QualitySettings.SetQualityLevel.
	/// </summary>
	protected int textureLevel;
	protected GameObject buttonTreeOn;
	protected GameObject buttonTreeOnSelected;
	protected GameObject buttonTreeOff;
	protected GameObject buttonTreeOffSelected;
	protected GameObject buttonTextureHigh;
	protected GameObject buttonTextureHighSelected;
	protected GameObject buttonTextureMid;
	protected GameObject buttonTextureMidSelected;
	protected GameObject buttonTextureLow;
	protected GameObject buttonTextureLowSelected;
	protected GameObject buttonInterfaceTablet;
	protected GameObject buttonInterfaceTabletSelected;
	protected GameObject buttonInterfacePhone;
	protected GameObject buttonInterfacePhoneSelected;
	
	/// <summary>
	/// Name of the take-off clip on this object: "n" plus the two-digit page number, such as "n07"
	/// for targetIndex 6.
	/// </summary>
	protected string camTargetName;
	/// <summary>
	/// Targets for the scripted moves. The idle branch steps rotation and zoom by their derivatives
	/// until each reaches its target exactly.
	/// </summary>
	protected float targetRotX;
	protected float targetRotY;
	protected float targetZoom;
	/// <summary>
	/// Zero-based index of the page being visited, set by a scene tap, a list button or the fixed
	/// value 15 for "_Lite" colliders. Every per-page array is read with it.
	/// </summary>
	protected int targetIndex;
	
	/// <summary>
	/// State of the first clip on the "Anchor" object. Opening plays it from time 0 and waits for
	/// time to pass 1; closing starts it at time 4 and waits for time to read 0.
	/// </summary>
	protected AnimationState anchorAnimation;
	/// <summary>
	/// "FreeTour" clip on this object, played after the fade to free tour completes and disabled by
	/// UpButtonClicked.
	/// </summary>
	protected AnimationState freeTourAnimation;
	
	/// <summary>
	/// Lightmap index that every renderer had at Awake, so turning trees back on can restore it.
	/// </summary>
	protected Dictionary<Renderer, int> lightmapIndices;
	
	/// <summary>
	/// Main flow: IntroMenu, IntroToMain, UserMainView, CameraToTakeOff, CameraTakeOff,
	/// CameraLanding, ScrollOpening, ScrollOpen; then ScrollClosingToLook leads to LookAround, or
	/// ScrollClosingToMain leads through FadeOutToMain back to UserMainView. The list, submenu and
	/// free-tour values follow the same pattern of opening, open and closing states.
	/// </summary>
	enum Mode {
		UserMainView,
		LookAround,
		CameraToTakeOff,
		CameraTakeOff,
		CameraLanding,
		ScrollOpening,
		ScrollOpen,
		ScrollClosingToLook,
		ScrollClosingToMain,
		FadeOutToMain,
		IntroMenu,
		IntroToMain,
		MainToIntro,
		ListOpening,
		ListOpen,
		ListClosingToMain,
		ListClosingToTakeoff,
		SubMenuCreditsOpening,
		SubMenuCreditsOpen,
		SubMenuCreditsClosing,
		SubMenuInfoOpening,
		SubMenuInfoOpen,
		SubMenuInfoClosing,
		SubMenuStoreOpening,
		SubMenuStoreOpen,
		SubMenuStoreClosing,
		SubMenuSettingsOpening,
		SubMenuSettingsOpen,
		SubMenuSettingsClosing,
		FadeOutToFreeTour,
		FreeTour,
		FadeOutFromFreeTour,
		FadeInToIntro
	}
	/// <summary>
	/// Starts in the intro menu; Awake sets it again before the first frame.
	/// </summary>
	private Mode mode = Mode.IntroMenu;
	
	/// <summary>
	/// Set to 1024 divided by the screen width so the same fraction of the screen turns the same
	/// angle on any device. On a 2048-pixel-wide screen it is 0.5, so a 100-pixel drag turns 100 ×
	/// 0.25 × 0.5 = 12.5 degrees.
	/// </summary>
	protected float sensitivityFactor = 1f;
	
	public float fadeDuration = 1f;
	
	private float defaultFOV = 70f;
	
	/// <summary>
	/// Degrees per pixel of drag before sensitivityFactor; the scroll-open model drag doubles it.
	/// </summary>
	private float sensitivityX = 0.25f;
	private float sensitivityY = 0.25f;
	private float sensitivityZ = 0.25f;
	/// <summary>
	/// Zoom change per pixel of pinch: bringing the fingers 200 pixels closer with a factor of 1
	/// adds 0.4 to the zoom.
	/// </summary>
	private float sensitivityZZ = 0.002f;
	
	public Texture black;
	/// <summary>
	/// Real time when the current OnGUI fade began. It is reset when a fade-out completes, so the
	/// fade-in starts from full black.
	/// </summary>
	public float fadeStartTime;
	
	/// <summary>
	/// Added, together with a sine-based z offset, to the orbit position in every mode except
	/// LookAround.
	/// </summary>
	protected Vector3 cameraOffset = new Vector3(40f, 0f, 0f);

	/// <summary>
	/// Must have at least four entries, set in the inspector. It is filled by
	/// onUnibillerInitialised and onPurchaseComplete and read when the store opens and closes.
	/// </summary>
	public bool[] purchased;

	/// <summary>
	/// Makes a panel invisible by setting alpha 0 on every UIWidget found under it.
	/// GetComponentsInChildren without arguments skips inactive objects, so call it while the panel
	/// is active.
	/// </summary>
	private void HidePanel(GameObject panel)
	{
		UIWidget[] widgets = panel.GetComponentsInChildren<UIWidget>();
	
		foreach (UIWidget widget in widgets)
		{
			Color c = widget.color;
			c.a = 0f;
			widget.color = c;
		}
	}
	/// <summary>
	/// Counterpart of HidePanel: sets alpha 1 on every active UIWidget under the object.
	/// </summary>
	private void ShowPanel(GameObject panel)
	{
		UIWidget[] widgets = panel.GetComponentsInChildren<UIWidget>();
	
		foreach (UIWidget widget in widgets)
		{
			Color c = widget.color;
			c.a = 1f;
			widget.color = c;
		}
	}
	
	/// <summary>
	/// Enables or disables every active collider under the object, which is how hidden pages are
	/// kept from taking taps.
	/// </summary>
	private void SwitchColliders(GameObject page, bool enable)
	{
		Collider[] colliders = page.GetComponentsInChildren<Collider>();
		
		foreach (Collider c in colliders)
		{
			c.enabled = enable;
		}
	}
	
	/// <summary>
	/// Runs once before any Update. Its order matters: GameObject.Find returns only active objects,
	/// so each lookup must happen before the object it finds, or that object's parent, is
	/// deactivated.
	/// </summary>
	private void Awake()
	{
		Debug.Log("SystemInfo.graphicsDeviceName:");
		Debug.Log(SystemInfo.graphicsDeviceName);
		
		// The tree setting defaults to on; a device reporting this graphics device name always
		// gets it off.
		treesOn = PlayerPrefs.GetInt("TreesOn", 1) != 0;
		if (SystemInfo.graphicsDeviceName == "Mali-400 MP")
		{
			treesOn = false;
		}
		
		// Records every renderer's lightmap index before any change. When trees are off, each
		// index is set to 255 and the recorded value is kept so UpButtonClicked can restore it.
		lightmapIndices = new Dictionary<Renderer, int>();
		Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
		
		for (int i = 0; i < renderers.Length; i++)
		{
			lightmapIndices[renderers[i]] = renderers[i].lightmapIndex;
			if (!treesOn)
		        renderers[i].lightmapIndex = 255 ;
		}
		
		// Both tree groups must be active in the scene at load, or Find returns null and SetActive
		// throws.
		treesInner = GameObject.Find("Trees_Inner");
		treesOuter = GameObject.Find("Trees_Outer");
		treesInner.SetActive(treesOn);
		treesOuter.SetActive(treesOn);
		
		textureLevel = PlayerPrefs.GetInt("TextureLevel", 1);
		
		// Both UI roots must be active in the scene at load: the first is found and switched
		// before the second, and the root that is turned off can no longer be found by name.
		iPadMode = PlayerPrefs.GetInt("TabletMode", 1) != 0;
		GameObject.Find("UI Root (2D)-iphone").SetActive(!iPadMode);
		GameObject.Find("UI Root (2D)").SetActive(iPadMode);
		
		if (iPadMode)
		{
			uiCamera = GameObject.Find("/UI Root (2D)/Camera").transform;
			uiAnchor = GameObject.Find("/UI Root (2D)/Camera/Anchor");
		}
		else
		{
			uiCamera = GameObject.Find("/UI Root (2D)-iphone/Camera").transform;
			uiAnchor = GameObject.Find("/UI Root (2D)-iphone/Camera/Anchor");
		}
		
		// The store button is hidden here, so StoreButtonClicked runs only if something else calls
		// it.
		GameObject.Find("StoreButton").SetActive(false);
		GameObject.Find("SettingsButton").SetActive(true);
        
        GameObject.Find("PageSocial").SetActive(false);
		
		numbers = GameObject.Find("numbers_prefab");
		characters = GameObject.Find("Character_LOD");
		
		menuIconPage = GameObject.Find("Page_Icon_Menu");
		
		creditsPage = GameObject.Find("PageSubMenu_Credits");
		settingsPage = GameObject.Find("PageSubMenu_Settings");
		
		// Child named "Camera" is the live view camera that the scroll, list and email code
		// disable, redirect and re-enable.
		Transform cameraTransform = transform.Find("Camera");
		
		freezeCamera.enabled = false;
		
		// For a 1024x768 screen, freezeFrame is 1024x768 and snapshotFrame is 384 × 1024 / 768 =
		// 512 wide and 384 high.
		freezeFrame.width = Screen.width;
		freezeFrame.height = Screen.height;
		snapshotFrame.width = (int)(384.0 * Screen.width / Screen.height);
		snapshotFrame.height = 384;
		// Stretches the freeze camera's plane to the screen aspect so the frozen frame fills the
		// view without distortion.
		freezeCamera.transform.FindChild("Plane").localScale = new Vector3(Screen.width / (float)Screen.height, 1f, 1f);
		cameraTransform.camera.cullingMask = defaultLayerMask;
		freezeCamera.cullingMask = defaultLayerMask;
		// When the default mask includes the 32768 bit, the "Icon_List" object is destroyed at
		// start.
		if ((cameraTransform.camera.cullingMask & 32768) > 0)
		{
			Destroy(GameObject.Find("Icon_List"));
		}
		// Computed once, so a later change in screen width does not update it.
		sensitivityFactor = 1024f / Screen.width;
		
		// Runs before the start angles and zoom are set below, so it places the camera using 0, 0
		// and a zoom of 1.0 at the far intro distance.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.Euler(0f, -rotationX, 0f) * Quaternion.Euler(0f, 0f, -rotationY);
		transform.position = transform.TransformPoint(new Vector3(20000f, 3000f, 0f) * outdoorZoom);
		
		Vector3 euler = cameraTransform.localEulerAngles;
		euler.y = 270f;
		cameraTransform.localEulerAngles = euler;
		
		// Start pose for the intro menu; the first idle Update moves the camera to this pose.
		rotationX = 120f;
		rotationY = -20f;
		outdoorZoom = 1.8f;
		
		gotAnchor = false;
		
		// Uses the clip whose name matches the Animation's default clip on the "Anchor" object.
		Animation anims = GameObject.Find("Anchor").GetComponent<Animation>();
		anchorAnimation = anims[anims.clip.name];
		
		freeTourAnimation = GetComponent<Animation>()["FreeTour"];
		
		// The 31 slots match the loop below and the page numbers 01 to 31.
		pages = new GameObject[31];
		pageDynamic = new bool[31];
		pageUIPanel = new UIPanel[31];
		pageUIDraggablePanel = new UIDraggablePanel[31];
		pageFadeInPanel = new Behaviour[31];
		pageFadeOutPanel = new Behaviour[31];
		
		page3DGameObj = new GameObject[31];
		page3DDynamic = new bool[31];
		page3DUIPanel = new UIPanel[31];
		page3DFadeInPanel = new Behaviour[31];
		page3DFadeOutPanel = new Behaviour[31];
		
		pageBackgroundUIPanel = new UIPanel[31];
		pageBackgroundFadeInPanel = new Behaviour[31];
		pageBackgroundFadeOutPanel = new Behaviour[31];

		scrollBarPanelUIPanel = new Behaviour[31];
		scrollBarPanelFadeInPanel = new Behaviour[31];
		scrollBarPanelFadeOutPanel = new Behaviour[31];

		pageList = GameObject.Find("PageList");
		pageListUIPanel = pageList.GetComponent<UIPanel>();
		pageListUIDraggablePanel = pageList.GetComponent<UIDraggablePanel>();
		pageListFadeInPanel = pageList.GetComponent<FadeInPanel>();
		pageListFadeOutPanel = pageList.GetComponent<FadeOutPanel>();
		GameObject pageListScrollBarPanel = GameObject.Find("Panel_Scroll_BarList");
		listScrollBarPanelUIPanel = pageListScrollBarPanel.GetComponent<UIPanel>();
		listScrollBarPanelFadeInPanel = pageListScrollBarPanel.GetComponent<FadeInPanel>();
		listScrollBarPanelFadeOutPanel = pageListScrollBarPanel.GetComponent<FadeOutPanel>();
		
		// The list starts hidden and inactive; OpenList activates it again.
		pageListUIPanel.enabled = false;
		pageListFadeInPanel.enabled = false;
		pageListFadeOutPanel.enabled = false;
		pageList.SetActive(false);
		
		// For each page number, wires the scene objects that exist and records which ones must be
		// loaded at runtime.
		for (int i = 0; i < 31; i++) {
			// For i = 4 the name is "Page05".
			GameObject gameObj = GameObject.Find("Page" + (i + 1).ToString("00"));
			
			if (gameObj != null)
			{
				pageUIPanel[i] = gameObj.GetComponent<UIPanel>();
				pageUIDraggablePanel[i] = gameObj.GetComponent<UIDraggablePanel>();
				pageFadeInPanel[i] = gameObj.GetComponent<FadeInPanel>();
				pageFadeOutPanel[i] = gameObj.GetComponent<FadeOutPanel>();
				
				// Components are switched off so nothing draws or fades until OpenScroll enables
				// them.
				pageUIPanel[i].enabled = false;
				pageFadeInPanel[i].enabled = false;
				pageFadeOutPanel[i].enabled = false;
				
				// Hidden before SetActive(false) so HidePanel can still reach the page's widgets.
				HidePanel(gameObj);
				
				pages[i] = gameObj;
				gameObj.SetActive(false);

				pageDynamic[i] = false;
			}
			else
			{
				// No scene object exists for this page, so OpenScroll loads it from Resources the
				// first time it is opened.
				pageDynamic[i] = true;
			}
			
			// Optional 3D panel named like "Page05_3d".
			gameObj = GameObject.Find("Page" + (i + 1).ToString("00") + "_3d");
			
			if (gameObj != null)
			{
				page3DGameObj[i] = gameObj;
				page3DUIPanel[i] = gameObj.GetComponent<UIPanel>();
				page3DFadeInPanel[i] = gameObj.GetComponent<FadeInPanel>();
				page3DFadeOutPanel[i] = gameObj.GetComponent<FadeOutPanel>();
				
				page3DUIPanel[i].enabled = false;
				page3DFadeInPanel[i].enabled = false;
				page3DFadeOutPanel[i].enabled = false;
				
				page3DGameObj[i].SetActive(false);

				page3DDynamic[i] = false;
				
				HidePanel(gameObj);
			}
			else
			{
				// Explicit nulls mark the slot as empty; OpenScroll fills it if a matching prefab
				// exists, and closing to the main view clears it again.
				page3DDynamic[i] = true;
				
				page3DGameObj[i] = null;
				page3DUIPanel[i] = null;
				page3DFadeInPanel[i] = null;
				page3DFadeOutPanel[i] = null;
			}
			
			// Background panels stay active; only their components are switched off and their
			// widgets made transparent.
			gameObj = GameObject.Find("Page" + (i + 1).ToString("00") + "_background");
			
			if (gameObj != null)
			{
				pageBackgroundUIPanel[i] = gameObj.GetComponent<UIPanel>();
				pageBackgroundFadeInPanel[i] = gameObj.GetComponent<FadeInPanel>();
				pageBackgroundFadeOutPanel[i] = gameObj.GetComponent<FadeOutPanel>();
				
				pageBackgroundUIPanel[i].enabled = false;
				pageBackgroundFadeInPanel[i].enabled = false;
				pageBackgroundFadeOutPanel[i].enabled = false;
				
				HidePanel(gameObj);
			}
			
			if (numberHeaders[i] != null)
			{
				numberHeaders[i].SetActive(false);
			}
			
			// A scroll bar panel must exist for every page number from 01 to 31, since its
			// components are read without a null check.
			gameObj = GameObject.Find("Panel_Scroll_Bar" + (i + 1).ToString("00"));
			
			scrollBarPanelUIPanel[i] = gameObj.GetComponent<UIPanel>();
			scrollBarPanelFadeInPanel[i] = gameObj.GetComponent<FadeInPanel>();
			scrollBarPanelFadeOutPanel[i] = gameObj.GetComponent<FadeOutPanel>();
			
			// The scroll bar's UIPanel is left enabled, and HidePanel keeps it invisible;
			// ScrollOpening shows it once the scroll is fully open.
			scrollBarPanelFadeInPanel[i].enabled = false;
			scrollBarPanelFadeOutPanel[i].enabled = false;						
			
			HidePanel(gameObj);
		}
		
		// The three frame panels are shared by every scroll page and the list.
		fermanPanelCenter = GameObject.Find("panel_ferman_center");
		fermanPanelTop = GameObject.Find("panel_ferman_top");
		fermanPanelBottom = GameObject.Find("panel_ferman_bottom");
		
		fermanPanelCenterUIPanel = fermanPanelCenter.GetComponent<UIPanel>();
		fermanPanelCenterUIDPC = fermanPanelCenter.GetComponent<UIDragPanelContents>();
		fermanPanelTopUIPanel = fermanPanelTop.GetComponent<UIPanel>();
		fermanPanelBottomUIPanel = fermanPanelBottom.GetComponent<UIPanel>();
		
		fermanIcon = GameObject.Find("Page_Icon_Ferman");
		fermanIconUIPanel = fermanIcon.GetComponent<UIPanel>();
		fermanIconFadeInPanel = fermanIcon.GetComponent<FadeInPanel>();
		fermanIconFadeOutPanel = fermanIcon.GetComponent<FadeOutPanel>();
		fermanCloseIcon = GameObject.Find("Icon_Close_Ferman");
		
		listIconUIPanel = GameObject.Find("Page_Icon_List").GetComponent<UIPanel>();
		listIconFadeInPanel = GameObject.Find("Page_Icon_List").GetComponent<FadeInPanel>();
		listIconFadeOutPanel = GameObject.Find("Page_Icon_List").GetComponent<FadeOutPanel>();
		
		sceneIcon = GameObject.Find("Page_Icon_Scene");
		sceneIconUIPanel = sceneIcon.GetComponent<UIPanel>();
		sceneIconFadeInPanel = sceneIcon.GetComponent<FadeInPanel>();
		sceneIconFadeOutPanel = sceneIcon.GetComponent<FadeOutPanel>();
		
		introMainPage = GameObject.Find("PageMainMenu");
		introMainUIPanel = introMainPage.GetComponent<UIPanel>();
		introMainFadeInPanel = introMainPage.GetComponent<FadeInPanel>();
		introMainFadeOutPanel = introMainPage.GetComponent<FadeOutPanel>();
		
		// Credits, info, settings and store all open inside this shared submenu page; each button
		// points its drag region at its own draggable panel.
		GameObject pageSubMenu = GameObject.Find("PageSubMenu");
		subMenuCollider = pageSubMenu.GetComponent<Collider>();
		subMenuUIPanel = pageSubMenu.GetComponent<UIPanel>();
		subMenuFadeInPanel = pageSubMenu.GetComponent<FadeInPanel>();
		subMenuFadeOutPanel = pageSubMenu.GetComponent<FadeOutPanel>();
		subMenuUIDPC = pageSubMenu.GetComponent<UIDragPanelContents>();
		
		GameObject page_Credits = GameObject.Find("PageSubMenu_Credits");
		subMenuCreditsUIPanel = page_Credits.GetComponent<UIPanel>();
		subMenuCreditsFadeInPanel = page_Credits.GetComponent<FadeInPanel>();
		subMenuCreditsFadeOutPanel = page_Credits.GetComponent<FadeOutPanel>();
		subMenuCreditsUIDraggablePanel = page_Credits.GetComponent<UIDraggablePanel>();
		
		GameObject page_Info = GameObject.Find("PageSubMenu_Info");
		subMenuInfoUIPanel = page_Info.GetComponent<UIPanel>();
		subMenuInfoFadeInPanel = page_Info.GetComponent<FadeInPanel>();
		subMenuInfoFadeOutPanel = page_Info.GetComponent<FadeOutPanel>();
		subMenuInfoUIDraggablePanel = page_Info.GetComponent<UIDraggablePanel>();
		
		GameObject page_Settings = GameObject.Find("PageSubMenu_Settings");
		subMenuSettingsUIPanel = page_Settings.GetComponent<UIPanel>();
		subMenuSettingsFadeInPanel = page_Settings.GetComponent<FadeInPanel>();
		subMenuSettingsFadeOutPanel = page_Settings.GetComponent<FadeOutPanel>();
		subMenuSettingsUIDraggablePanel = page_Settings.GetComponent<UIDraggablePanel>();

		subMenuStore = GameObject.Find("PageSubMenu_Store");
		subMenuStoreUIPanel = subMenuStore.GetComponent<UIPanel>();
		subMenuStoreFadeInPanel = subMenuStore.GetComponent<FadeInPanel>();
		subMenuStoreFadeOutPanel = subMenuStore.GetComponent<FadeOutPanel>();
				
		buttonTreeOn = GameObject.Find("ButtonTreeOn");
		buttonTreeOnSelected = GameObject.Find("ButtonTreeOnSelected");
		
		buttonTreeOff = GameObject.Find("ButtonTreeOff");
		buttonTreeOffSelected = GameObject.Find("ButtonTreeOffSelected");
		
		buttonTextureHigh = GameObject.Find("ButtonTextureHigh");
		buttonTextureHighSelected = GameObject.Find("ButtonTextureHighSelected");
		buttonTextureMid = GameObject.Find("ButtonTextureMedium");
		buttonTextureMidSelected = GameObject.Find("ButtonTextureMediumSelected");
		buttonTextureLow = GameObject.Find("ButtonTextureLow");
		buttonTextureLowSelected = GameObject.Find("ButtonTextureLowSelected");
		
		buttonInterfaceTablet = GameObject.Find("ButtonInterfaceTablet");
		buttonInterfaceTabletSelected = GameObject.Find("ButtonInterfaceTabletSelected");
		buttonInterfacePhone = GameObject.Find("ButtonInterfacePhone");
		buttonInterfacePhoneSelected = GameObject.Find("ButtonInterfacePhoneSelected");
		
		// Four store slots. Each has a plain button and a "_purchased" variant, found as
		// "PageSubMenu_Store_Button1" to "PageSubMenu_Store_Button4" plus that suffix.
		subMenuStoreButton = new GameObject[4];
		
		subMenuStoreButtonUIPanel = new Behaviour[4];
		subMenuStoreButtonFadeInPanel = new Behaviour[4];
		subMenuStoreButtonFadeOutPanel = new Behaviour[4];
		
		subMenuStoreButtonPurch = new GameObject[4];
		
		subMenuStoreButtonPurchUIPanel = new Behaviour[4];
		subMenuStoreButtonPurchFadeInPanel = new Behaviour[4];
		subMenuStoreButtonPurchFadeOutPanel = new Behaviour[4];
		
		// Store colliders stay off until StoreButtonClicked, so the hidden store takes no taps.
		SwitchColliders(subMenuStore, false);
		for (int i = 0; i < 4; i++) {
			GameObject subMenuStoreGameObj = GameObject.Find("PageSubMenu_Store_Button" + (i + 1).ToString("0"));
			SwitchColliders(subMenuStoreGameObj, false);
			
			subMenuStoreButton[i] = subMenuStoreGameObj;
			
			subMenuStoreButtonUIPanel[i] = subMenuStoreGameObj.GetComponent<UIPanel>();
			subMenuStoreButtonFadeInPanel[i] = subMenuStoreGameObj.GetComponent<FadeInPanel>();
			subMenuStoreButtonFadeOutPanel[i] = subMenuStoreGameObj.GetComponent<FadeOutPanel>();
			
			subMenuStoreGameObj = GameObject.Find("PageSubMenu_Store_Button" + (i + 1).ToString("0") + "_purchased");
			SwitchColliders(subMenuStoreGameObj, false);
			
			subMenuStoreButtonPurch[i] = subMenuStoreGameObj;
			
			subMenuStoreButtonPurchUIPanel[i] = subMenuStoreGameObj.GetComponent<UIPanel>();
			subMenuStoreButtonPurchFadeInPanel[i] = subMenuStoreGameObj.GetComponent<FadeInPanel>();
			subMenuStoreButtonPurchFadeOutPanel[i] = subMenuStoreGameObj.GetComponent<FadeOutPanel>();
		}
		
		subMenuStoreRestoreButton = GameObject.Find("PageSubMenu_Store_RestoreButton");
		SwitchColliders(subMenuStoreRestoreButton, false);
		
		GameObject page_Icon_SubMenu = GameObject.Find("Page_Icon_SubMenu");
		subMenuIconUIPanel = page_Icon_SubMenu.GetComponent<UIPanel>();
		subMenuIconFadeInPanel = page_Icon_SubMenu.GetComponent<FadeInPanel>();
		subMenuIconFadeOutPanel = page_Icon_SubMenu.GetComponent<FadeOutPanel>();

		GameObject pageTutorial3D = GameObject.Find("PageTutorial3d");

		tutorial3DUIPanel = pageTutorial3D.GetComponent<UIPanel>();
		tutorial3DFadeInPanel = pageTutorial3D.GetComponent<FadeInPanel>();
		tutorial3DFadeOutPanel = pageTutorial3D.GetComponent<FadeOutPanel>();

		GameObject pageTutorialCloseUp = GameObject.Find("PageTutorialCloseUp");

		tutorialCloseUpUIPanel = pageTutorialCloseUp.GetComponent<UIPanel>();
		tutorialCloseUpFadeInPanel = pageTutorialCloseUp.GetComponent<FadeInPanel>();
		tutorialCloseUpFadeOutPanel = pageTutorialCloseUp.GetComponent<FadeOutPanel>();

		GameObject pageTutorialFerman = GameObject.Find("PageTutorialFerman");

		tutorialFermanUIPanel = pageTutorialFerman.GetComponent<UIPanel>();
		tutorialFermanFadeInPanel = pageTutorialFerman.GetComponent<FadeInPanel>();
		tutorialFermanFadeOutPanel = pageTutorialFerman.GetComponent<FadeOutPanel>();

		GameObject pageTutorialMenu = GameObject.Find("PageTutorialMenu");

		tutorialMenuUIPanel = pageTutorialMenu.GetComponent<UIPanel>();
		tutorialMenuFadeInPanel = pageTutorialMenu.GetComponent<FadeInPanel>();
		tutorialMenuFadeOutPanel = pageTutorialMenu.GetComponent<FadeOutPanel>();

		GameObject pageTutorialScene = GameObject.Find("PageTutorialScene");

		tutorialSceneUIPanel = pageTutorialScene.GetComponent<UIPanel>();
		tutorialSceneFadeInPanel = pageTutorialScene.GetComponent<FadeInPanel>();
		tutorialSceneFadeOutPanel = pageTutorialScene.GetComponent<FadeOutPanel>();

		GameObject pageTutorialScroll = GameObject.Find("PageTutorialScroll");

		tutorialScrollUIPanel = pageTutorialScroll.GetComponent<UIPanel>();
		tutorialScrollFadeInPanel = pageTutorialScroll.GetComponent<FadeInPanel>();
		tutorialScrollFadeOutPanel = pageTutorialScroll.GetComponent<FadeOutPanel>();
		
		// Every submenu and tutorial panel starts with its components off; the matching button or
		// mode change turns them on.
		subMenuCollider.enabled = false;
		
		subMenuUIPanel.enabled = false;
		subMenuFadeInPanel.enabled = false;
		subMenuFadeOutPanel.enabled = false;
		
		subMenuCreditsUIPanel.enabled = false;
		subMenuCreditsFadeInPanel.enabled = false;
		subMenuCreditsFadeOutPanel.enabled = false;
		
		subMenuInfoUIPanel.enabled = false;
		subMenuInfoFadeInPanel.enabled = false;
		subMenuInfoFadeOutPanel.enabled = false;
		
		subMenuSettingsUIPanel.enabled = false;
		subMenuSettingsFadeInPanel.enabled = false;
		subMenuSettingsFadeOutPanel.enabled = false;
		
		subMenuIconUIPanel.enabled = false;
		subMenuIconFadeInPanel.enabled = false;
		subMenuIconFadeOutPanel.enabled = false;

		tutorial3DUIPanel.enabled = false;
		tutorial3DFadeInPanel.enabled = false;
		tutorial3DFadeOutPanel.enabled = false;

		tutorialCloseUpUIPanel.enabled = false;
		tutorialCloseUpFadeInPanel.enabled = false;
		tutorialCloseUpFadeOutPanel.enabled = false;

		tutorialFermanUIPanel.enabled = false;
		tutorialFermanFadeInPanel.enabled = false;
		tutorialFermanFadeOutPanel.enabled = false;

		tutorialMenuUIPanel.enabled = false;
		tutorialMenuFadeInPanel.enabled = false;
		tutorialMenuFadeOutPanel.enabled = false;

		tutorialSceneUIPanel.enabled = false;
		tutorialSceneFadeInPanel.enabled = false;
		tutorialSceneFadeOutPanel.enabled = false;

		tutorialScrollUIPanel.enabled = false;
		tutorialScrollFadeInPanel.enabled = false;
		tutorialScrollFadeOutPanel.enabled = false;
		
		fermanPanelCenterUIPanel.enabled = false;
		fermanPanelTopUIPanel.enabled = false;
		fermanPanelBottomUIPanel.enabled = false;
		
		// Hidden while still active, before the SetActive(false) calls below, so HidePanel can
		// reach their widgets.
		HidePanel(GameObject.Find("Page_Icon_Ferman"));
		HidePanel(GameObject.Find("Page_Icon_Scene"));
		
		fermanIconUIPanel.enabled = false;
		fermanIconFadeInPanel.enabled = false;
		fermanIconFadeOutPanel.enabled = false;
		
		fermanIcon.SetActive(false);
		
		listIconUIPanel.enabled = false;
		listIconFadeInPanel.enabled = false;
		listIconFadeOutPanel.enabled = false;
				
		sceneIconFadeInPanel.enabled = false;
		sceneIconFadeOutPanel.enabled = false;
		
		sceneIconUIPanel.enabled = false;
		
		sceneIcon.SetActive(false);
		
		menuIconPage.SetActive(false);
		creditsPage.SetActive(false);
		settingsPage.SetActive(false);

		socialActive = false;
		facebookDialogActive = false;
		twitterDialogActive = false;

		socialButtonsPage = GameObject.Find("PageSocialButtons");
		socialFacebookDialogPage = GameObject.Find("PageSocialDialogFacebook");
		socialTwitterDialogPage = GameObject.Find("PageSocialDialogTwitter");
		
		// The social pages stay active but transparent with colliders off. Showing and hiding them
		// is done only with their fade components and SwitchColliders.
		socialButtonsPage.SetActive(true);
		socialFacebookDialogPage.SetActive(true);
		socialTwitterDialogPage.SetActive(true);
		
		HidePanel(socialButtonsPage);
		HidePanel(socialFacebookDialogPage);
		HidePanel(socialTwitterDialogPage);
		
		SwitchColliders(socialButtonsPage, false);
		SwitchColliders(socialFacebookDialogPage, false);
		SwitchColliders(socialTwitterDialogPage, false);
		
		socialButtonsPage.GetComponent<UIPanel>().enabled = true;
		socialButtonsPage.GetComponent<FadeInPanel>().enabled = false;
		socialButtonsPage.GetComponent<FadeOutPanel>().enabled = false;
		socialFacebookDialogPage.GetComponent<UIPanel>().enabled = true;
		socialFacebookDialogPage.GetComponent<FadeInPanel>().enabled = false;
		socialFacebookDialogPage.GetComponent<FadeOutPanel>().enabled = false;
		socialTwitterDialogPage.GetComponent<UIPanel>().enabled = true;
		socialTwitterDialogPage.GetComponent<FadeInPanel>().enabled = false;
		socialTwitterDialogPage.GetComponent<FadeOutPanel>().enabled = false;
		
		// The intro branch of Update raycasts this collider to leave the intro menu; it is
		// switched off while leaving and on again when MainToIntro finishes.
		GameObject.Find("mainMenu_Collider").GetComponent<Collider>().enabled = true;
		mode = Mode.IntroMenu;
		
		// The tutorial flags start false on every run, so the menu tutorial always fades in here.
		if (!tutorialMenuShown)
		{
			tutorialMenuUIPanel.enabled = true;
			tutorialMenuFadeInPanel.enabled = true;
		}
		
		// Handlers are subscribed before Initialise so the ready callback cannot be missed.
		Unibiller.onBillerReady += onUnibillerInitialised;
		Unibiller.onPurchaseComplete += onPurchaseComplete;
		Unibiller.Initialise();
	}
	
	/// <summary>
	/// Fills purchased from the billing state. On a critical error all four slots are false;
	/// otherwise slot i is true when its product id has a purchase count above zero. The order of
	/// the ids must match the store buttons and AllPurchasableItems.
	/// </summary>
	void onUnibillerInitialised(UnibillState result)
	{
		if (result == UnibillState.CRITICAL_ERROR)
		{
			for (int i = 0; i < 4; i++)
			{
				purchased[i] = false;
			}
		}
		else
		{
			purchased[0] = Unibiller.GetPurchaseCount("yeniceri") > 0;
			purchased[1] = Unibiller.GetPurchaseCount("top") > 0;
			purchased[2] = Unibiller.GetPurchaseCount("silahlar") > 0;
			purchased[3] = Unibiller.GetPurchaseCount("cariye") > 0;
		}
	}
	
	/// <summary>
	/// Shows the page for targetIndex and freezes the 3D view behind it. It is called after
	/// landing, on a "_Lite" tap and from LookAround, and Update's ScrollOpening branch finishes
	/// the opening once the anchor clip passes one second.
	/// </summary>
	private void OpenScroll()
	{
		mode = Mode.ScrollOpening;

		Debug.Log("ScrollOpening");
		
		// Pages not present in the scene are created from Resources the first time, or again after
		// closing to the main view has destroyed them.
		if (pageDynamic[targetIndex] && pages[targetIndex] == null)
		{
			// Prefab name example: targetIndex 4 loads "Page05" in tablet mode and "Page05 1"
			// otherwise.
			GameObject page = Instantiate(Resources.Load("Page" + (targetIndex + 1).ToString("00") + (iPadMode ? string.Empty : " 1"))) as GameObject;
			
			// Setting the parent keeps the world pose and changes the local values, so the
			// prefab's local position, rotation and scale are saved and reapplied under uiAnchor.
			Vector3 localPosition = page.transform.localPosition;
			Quaternion localRotation = page.transform.localRotation;
			Vector3 localScale = page.transform.localScale;
			
			page.transform.parent = uiAnchor.transform;
			page.transform.localPosition = localPosition;
			page.transform.localRotation = localRotation;
			page.transform.localScale = localScale;
			
			pages[targetIndex] = page;
			
			pageUIPanel[targetIndex] = page.GetComponent<UIPanel>();
			pageUIDraggablePanel[targetIndex] = page.GetComponent<UIDraggablePanel>();
			pageFadeInPanel[targetIndex] = page.GetComponent<FadeInPanel>();
			pageFadeOutPanel[targetIndex] = page.GetComponent<FadeOutPanel>();
			
			// A runtime page has no link to its scroll bar, so the scene's scroll bar for this
			// page number is attached to its draggable panel.
			GameObject pageScrollBarPanel = GameObject.Find("Panel_Scroll_Bar" + (targetIndex + 1).ToString("00"));

			UIScrollBar scrollBar = pageScrollBarPanel.transform.FindChild("Scroll Bar").GetComponent<UIScrollBar>();
			pageUIDraggablePanel[targetIndex].verticalScrollBar = scrollBar;
		}
		
		// The 3D panel is optional: when no prefab exists, the slot stays null and every later use
		// is skipped.
		if (page3DDynamic[targetIndex] && page3DGameObj[targetIndex] == null)
		{
			UnityEngine.Object pagePrefab = Resources.Load("Page" + (targetIndex + 1).ToString("00") + "_3d" + (iPadMode ? string.Empty : " 1"));

			if (pagePrefab != null)
			{
				GameObject page3D = Instantiate(pagePrefab) as GameObject;
				
				if (page3D != null)
				{
					Vector3 localPosition = page3D.transform.localPosition;
					Quaternion localRotation = page3D.transform.localRotation;
					Vector3 localScale = page3D.transform.localScale;
					
					page3D.transform.parent = uiAnchor.transform;
					page3D.transform.localPosition = localPosition;
					page3D.transform.localRotation = localRotation;
					page3D.transform.localScale = localScale;
					
					page3DGameObj[targetIndex] = page3D;
					
					page3DUIPanel[targetIndex] = page3D.GetComponent<UIPanel>();
					page3DFadeInPanel[targetIndex] = page3D.GetComponent<FadeInPanel>();
					page3DFadeOutPanel[targetIndex] = page3D.GetComponent<FadeOutPanel>();
				}
			}
		}
		
		// Plays the anchor clip forward from time 0 on layer 1 at full weight.
		anchorAnimation.enabled = true;
        anchorAnimation.speed = 1.0f;
        anchorAnimation.time = 0.0f;
		anchorAnimation.layer = 1;
		anchorAnimation.weight = 1f;
		
		// pages[targetIndex] is set here either by Awake or by the block above.
		pages[targetIndex].SetActive(true);
		
		pageUIPanel[targetIndex].enabled = true;
		pageFadeInPanel[targetIndex].enabled = true;
		
		if (page3DUIPanel[targetIndex] != null)
		{
			page3DGameObj[targetIndex].SetActive(true);
			
			page3DUIPanel[targetIndex].enabled = true;
			page3DFadeInPanel[targetIndex].enabled = true;
		}
		
		if (pageBackgroundUIPanel[targetIndex] != null)
		{
			pageBackgroundUIPanel[targetIndex].enabled = true;
			pageBackgroundFadeInPanel[targetIndex].enabled = true;
		}
		
		// Points the shared frame's drag region at this page's draggable panel, so drags on the
		// frame scroll this page.
		fermanPanelCenterUIDPC.draggablePanel = pageUIDraggablePanel[targetIndex];
		fermanPanelCenterUIPanel.enabled = true;
		fermanPanelTopUIPanel.enabled = true;
		fermanPanelBottomUIPanel.enabled = true;

		fermanIcon.SetActive(true);
		
		fermanIconUIPanel.enabled = true;
		fermanIconFadeInPanel.enabled = true;
		
		sceneIconFadeOutPanel.enabled = true;

		// The 3D tutorial appears only for pages that have a 3D panel.
		if (!tutorial3DShown && page3DUIPanel[targetIndex] != null)
		{
			tutorial3DUIPanel.enabled = true;
			tutorial3DFadeInPanel.enabled = true;
		}
		if (!tutorialFermanShown)
		{
			tutorialFermanUIPanel.enabled = true;
			tutorialFermanFadeInPanel.enabled = true;
			
			tutorialScrollUIPanel.enabled = true;
			tutorialScrollFadeInPanel.enabled = true;
		}
		
		// Renders one last frame of the scene into freezeFrame and shows it through freezeCamera,
		// so the 3D scene is not re-rendered while the page is open. Every close path reverses
		// this by clearing targetTexture and re-enabling the camera.
		Camera cam = transform.Find("Camera").GetComponent<Camera>();

		cam.enabled = false;
		cam.targetTexture = freezeFrame;
		cam.Render();
		freezeCamera.enabled = true;
	}

	/// <summary>
	/// Same frozen-background opening as OpenScroll, but for the page list. Update's ListOpening
	/// branch finishes it when the anchor clip passes one second.
	/// </summary>
	private void OpenList()
	{
		mode = Mode.ListOpening;

		Debug.Log("ListOpening");

		anchorAnimation.enabled = true;
        anchorAnimation.speed = 1.0f;
        anchorAnimation.time = 0.0f;
		anchorAnimation.layer = 1;
		anchorAnimation.weight = 1f;
		
		pageList.SetActive(true);
		
		pageListUIPanel.enabled = true;
		pageListFadeInPanel.enabled = true;
		
		fermanPanelCenterUIDPC.draggablePanel = pageListUIDraggablePanel;
		listScrollBarPanelUIPanel.enabled = true;
		listScrollBarPanelFadeInPanel.enabled = true;
		fermanPanelCenterUIPanel.enabled = true;
		fermanPanelTopUIPanel.enabled = true;
		fermanPanelBottomUIPanel.enabled = true;

		listIconUIPanel.enabled = true;
		listIconFadeInPanel.enabled = true;
		
		menuIconPage.SetActive(false);

		Camera cam = transform.Find("Camera").GetComponent<Camera>();

		cam.enabled = false;
		cam.targetTexture = freezeFrame;
		cam.Render();
		freezeCamera.enabled = true;
	}
	
	/// <summary>
	/// Starts the fade to black and puts back the main-view pose saved by StartTakeoff. The idle
	/// branch does not run in FadeOutToMain, so the camera jumps to that pose on the first
	/// UserMainView frame, after OnGUI has reached full black and restarted the timer for the
	/// fade-in.
	/// </summary>
	private void FadeOutToMain()
	{
		mode = Mode.FadeOutToMain;
		
		fadeStartTime = Time.realtimeSinceStartup;
		
		GameObject header = numberHeaders[targetIndex];
		
		if (header != null)
		{
			header.SetActive(false);
		}
		
		// Makes the close icon active again; a "_Lite" tap deactivates it when it opens a scroll.
		fermanCloseIcon.SetActive(true);
		
		rotationX = savedRotationX;
		rotationY = savedRotationY;
		outdoorZoom = savedOutdoorZoom;
	}

	/// <summary>
	/// Begins the flight to a page: removes the 2048 bit from both cameras' masks, hides the scene
	/// markers, saves the current view and sets fixed per-frame steps toward the page's camera
	/// parameters. The idle branch then moves toward the target and switches to CameraTakeOff.
	/// </summary>
	private void StartTakeoff()
	{
		transform.Find("Camera").camera.cullingMask = transform.Find("Camera").camera.cullingMask & ~2048;
		freezeCamera.cullingMask = freezeCamera.cullingMask & ~2048;
		
		targetRotX = cameraParameters[targetIndex].x;
		targetRotY = cameraParameters[targetIndex].y;
		targetZoom = cameraParameters[targetIndex].z;
		
		// targetIndex 6 gives the clip name "n07".
		camTargetName = "n" + (targetIndex + 1).ToString("00");
		
		mode = Mode.CameraToTakeOff;
		
		if( numbers != null)
		{
			numbers.SetActive(false);
		}
		characters.SetActive(false);
		
		menuIconPage.SetActive(false);
		
		// Brings rotationX into 0..360 even when it is negative: -30 gives (-30 + 360) % 360 =
		// 330.
		rotationX = (rotationX % 360.0f + 360.0f) % 360;

		// Turns the other way round the circle when that is shorter. From 10 to a target of 350,
		// the distance 340 is larger than the 20 to -10, so the target becomes -10.
		if (Mathf.Abs(rotationX - targetRotX) > Mathf.Abs(rotationX - (targetRotX - 360f)))
		{
			targetRotX -= 360f;
		}
		
		savedRotationX = rotationX;
		savedRotationY = rotationY;
		savedOutdoorZoom = outdoorZoom;
		
		// Steps are 4 degrees of yaw, 5 degrees of pitch and 0.1 zoom per frame toward the target;
		// the idle branch stops each one exactly at its target.
		if (rotationX < targetRotX)
		{
			derivativeX = 4f;
		}
		else
		{
			derivativeX = -4f;
		}

		if (rotationY < targetRotY)
		{
			derivativeY = 5f;
		}
		else
		{
			derivativeY = -5f;
		}
		
		if (outdoorZoom < targetZoom)
		{
			derivativeZoom = 0.1f;
		}
		else
		{
			derivativeZoom = -0.1f;
		}
	}
	
	/// <summary>
	/// Runs a single branch of the per-mode chain each frame, then the submenu checks at the end.
	/// The intro tap and the Escape check run before the chain in every mode.
	/// </summary>
	private void Update()
	{
		// While a social dialog is open or fading, all camera input and mode updates pause.
		if (facebookDialogActive || twitterDialogActive)
		{
			return;
		}

		if (socialFacebookDialogPage.GetComponent<FadeOutPanel>().enabled || socialFacebookDialogPage.GetComponent<FadeInPanel>().enabled)
		{
			return;
		}

		if (socialTwitterDialogPage.GetComponent<FadeOutPanel>().enabled || socialTwitterDialogPage.GetComponent<FadeInPanel>().enabled)
		{
			return;
		}

		// A single touch on the intro collider leaves the intro. Only the zoom moves, from 1.8 to
		// 0.8 at 0.05 per frame, which takes 20 frames. Yaw and pitch are their own targets, so
		// the idle branch stops the drift on the first frame.
		if (mode == Mode.IntroMenu && Input.touchCount == 1)
		{
			Ray touchRay = uiCamera.camera.ScreenPointToRay(Input.touches[0].position);
			RaycastHit rayHit;
			
			if (Physics.Raycast(touchRay, out rayHit, 10000f) && rayHit.collider.name == "mainMenu_Collider")
			{
				mode = Mode.IntroToMain;
				
				introMainUIPanel.enabled = false;
				introMainFadeOutPanel.enabled = true;
				
				targetRotX = rotationX;
				targetRotY = rotationY;
				
				if (!tutorialMenuShown)
				{
					tutorialMenuFadeOutPanel.enabled = true;
					tutorialMenuShown = true;
				}
				
				targetZoom = 0.8f;
				derivativeZoom = -0.05f;
				
				GameObject.Find("mainMenu_Collider").GetComponent<Collider>().enabled = false;
			}
		}

		// Escape, which a mobile back key also reports, quits the application in any mode.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		// One-finger orbit in the main view and the close-up.
		if (Input.touchCount == 1 && (mode == Mode.UserMainView || mode == Mode.LookAround))
		{
			
			// From the first touch on, the idle damping is 0.9 instead of 1.
			dampingFactor = 0.9f;
			
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				if (mode == Mode.UserMainView)
				{
					if (!tutorialSceneShown)
					{
						tutorialSceneFadeOutPanel.enabled = true;
						tutorialSceneShown = true;
					}
					
					Transform c = transform.Find("Camera");
					Ray touchRay = c.camera.ScreenPointToRay(Input.touches[0].position);
					RaycastHit rayHit;
					
					// Scene markers have collider names starting with "n". A name ending in
					// "_Lite" opens page index 15 directly without a flight; any other name must
					// be "n" followed by a number, such as "n07", which becomes index 6 and starts
					// the take-off.
					if (Physics.Raycast(touchRay, out rayHit, 10000f) && rayHit.collider.name.StartsWith("n"))
					{
						Debug.Log(rayHit.collider.name);
						
						if (rayHit.collider.name.EndsWith("_Lite"))
						{
							targetIndex = 15;
							OpenScroll();
							fermanCloseIcon.SetActive(false);
						}
						else
						{
							string s = rayHit.collider.name.Substring(1);
							
							targetIndex = int.Parse(s) - 1;
							
							StartTakeoff();
						}
					}
				}
				else if (mode == Mode.LookAround)
				{
					if (!tutorialCloseUpShown)
					{
						tutorialCloseUpFadeOutPanel.enabled = true;
						tutorialCloseUpShown = true;
					}
				}
				
				// A touch in the rightmost 100 pixels does not anchor a drag.
				if (Input.touches[0].position.x < Screen.width - 100)
				{
					gotAnchor = true;
					anchorX = Input.mousePosition.x;
					anchorY = Input.mousePosition.y;
					anchorAngleX = rotationX;
					anchorAngleY = rotationY;
				}
				else
				{
					gotAnchor = false;
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Moved)
			{
				if (gotAnchor)
				{
					// The step for momentum is computed as minus the old angle plus the new one,
					// so after the update derivativeX holds this frame's change.
					derivativeX = -rotationX;
					derivativeY = -rotationY;
					
		            // The angle is absolute from the anchor: dragging 100 pixels right with a
		            // factor of 1 sets rotationX to the anchor angle minus 25.
		            rotationX = anchorAngleX + (Input.touches[0].position.x - anchorX) * -sensitivityX * sensitivityFactor;
		            rotationY = anchorAngleY + (Input.touches[0].position.y - anchorY) * sensitivityY * sensitivityFactor;
					
					// At a pitch limit the anchor is moved to the current finger, so reversing
					// direction responds at once instead of first undoing the overshoot.
					if (mode != Mode.LookAround)
					{
						if (rotationY > -7f)
						{
							rotationY = -7f;
							
							anchorY = Input.mousePosition.y;
							anchorAngleY = -7f;
						}
						if (rotationY < -70f)
						{
							rotationY = -70f;
							
							anchorY = Input.mousePosition.y;
							anchorAngleY = -70f;
						}
					}
					else
					{
						// Close-up clamps use the page's limits; a pair with equal ends leaves
						// that axis free.
						if (closeUpAngleLimits[targetIndex].x != closeUpAngleLimits[targetIndex].y)
						{
							if (rotationX > closeUpAngleLimits[targetIndex].y)
							{
								rotationX = closeUpAngleLimits[targetIndex].y;
							}
							if (rotationX < closeUpAngleLimits[targetIndex].x)
							{
								rotationX = closeUpAngleLimits[targetIndex].x;
							}
						}
						if (closeUpAngleLimits[targetIndex].z != closeUpAngleLimits[targetIndex].w)
						{
							if (rotationY > closeUpAngleLimits[targetIndex].w)
							{
								rotationY = closeUpAngleLimits[targetIndex].w;
							}
							if (rotationY < closeUpAngleLimits[targetIndex].z)
							{
								rotationY = closeUpAngleLimits[targetIndex].z;
							}
						}
					}
					
					derivativeX += rotationX;
					derivativeY += rotationY;
					
					// Orbit placement: the rotation is yaw of -rotationX about the vertical axis
					// applied after a roll of -rotationY about z, and the camera then sits 250 ×
					// outdoorZoom units along its own +x axis from the origin.
					transform.position = Vector3.zero;
					transform.rotation = Quaternion.Euler(0f, -rotationX, 0f) * Quaternion.Euler(0f, 0f, -rotationY);
					transform.position = transform.TransformPoint(new Vector3(250f, 0f, 0f) * outdoorZoom);
	
					if (mode == Mode.UserMainView)
					{
						// Main-view z offset: sin of rotationX times 100, so +100 at 90 degrees,
						// -100 at 270 degrees and 0 at 0 or 180.
						float offsetZ = Mathf.Sin((rotationX / 180f) * (float) Math.PI) * 100f;
					
						transform.position += cameraOffset + new Vector3(0f, 0f, offsetZ);
					}
					else if (mode == Mode.LookAround)
					{
						transform.position += closeUpFocus[targetIndex];
					}
	            }
			}
			else if (Input.touches[0].phase == TouchPhase.Ended)
			{
				gotAnchor = false;
			}
		}
		else if (Input.touchCount == 2 && (mode == Mode.UserMainView || mode == Mode.LookAround))
		{
			
			dampingFactor = 0.9f;
			
			if (!tutorialSceneShown && mode == Mode.UserMainView)
			{
				tutorialSceneFadeOutPanel.enabled = true;
				tutorialSceneShown = true;
			}
			if (!tutorialCloseUpShown && mode == Mode.LookAround)
			{
				tutorialCloseUpFadeOutPanel.enabled = true;
				tutorialCloseUpShown = true;
			}
			
			// Re-anchors on the finger still down so the next one-finger move continues from here.
			if (Input.touches[0].phase != TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended)
			{
				gotAnchor = true;
				anchorX = Input.touches[0].position.x;
				anchorY = Input.touches[0].position.y;
				anchorAngleX = rotationX;
				anchorAngleY = rotationY;
				
				dampingFactor = 0.9f;
			}
			else if (Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase != TouchPhase.Ended)
			{
				gotAnchor = true;
				anchorX = Input.touches[1].position.x;
				anchorY = Input.touches[1].position.y;
				anchorAngleX = rotationX;
				anchorAngleY = rotationY;
			}
			else if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
			{
				gotAnchor = true;
				anchorX = (Input.touches[0].position.x + Input.touches[1].position.x) * 0.5f;
				anchorY = (Input.touches[0].position.y + Input.touches[1].position.y) * 0.5f;
				anchorAngleX = rotationX;
				anchorAngleY = rotationY;
				anchorDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				anchorZoom = outdoorZoom;
			}
			else if (Input.touches[0].phase == TouchPhase.Ended && Input.touches[1].phase == TouchPhase.Ended)
			{
				gotAnchor = false;
			}
			else if (Input.touches[0].phase == TouchPhase.Moved || (Input.touches[1].phase == TouchPhase.Moved && gotAnchor))
			{
				float distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				Vector2 middlePoint = (Input.touches[0].position + Input.touches[1].position) * 0.5f;
				
				derivativeX = -rotationX;
				derivativeY = -rotationY;
				
	            rotationX = anchorAngleX + (middlePoint.x - anchorX) * -sensitivityX * sensitivityFactor;
	            rotationY = anchorAngleY + (middlePoint.y - anchorY) * sensitivityY * sensitivityFactor;
				
				if (mode != Mode.LookAround)
				{
					if (rotationY > -7f)
					{
						rotationY = -7f;
						
						anchorY = middlePoint.y;
						anchorAngleY = -7f;
					}
					if (rotationY < -70f)
					{
						rotationY = -70f;
						
						anchorY = middlePoint.y;
						anchorAngleY = -70f;
					}
				}
				else
				{
					if (closeUpAngleLimits[targetIndex].x != closeUpAngleLimits[targetIndex].y)
					{
						if (rotationX > closeUpAngleLimits[targetIndex].y)
						{
							rotationX = closeUpAngleLimits[targetIndex].y;
						}
						if (rotationX < closeUpAngleLimits[targetIndex].x)
						{
							rotationX = closeUpAngleLimits[targetIndex].x;
						}
					}
					if (closeUpAngleLimits[targetIndex].z != closeUpAngleLimits[targetIndex].w)
					{
						if (rotationY > closeUpAngleLimits[targetIndex].w)
						{
							rotationY = closeUpAngleLimits[targetIndex].w;
						}
						if (rotationY < closeUpAngleLimits[targetIndex].z)
						{
							rotationY = closeUpAngleLimits[targetIndex].z;
						}
					}
				}
				
				derivativeX += rotationX;
				derivativeY += rotationY;
				
				transform.position = Vector3.zero;
				transform.rotation = Quaternion.Euler(0f, -rotationX, 0f) * Quaternion.Euler(0f, 0f, -rotationY);
				
				// Spreading the fingers lowers the zoom and moves the camera closer: anchorZoom 1,
				// anchorDistance 300, distance 500 and a factor of 1 give 1 + (300 - 500) × 0.002
				// = 0.6.
				float scale = anchorZoom + (anchorDistance - distance) * sensitivityZZ * sensitivityFactor;
				if (mode == Mode.UserMainView)
				{
					// At a zoom limit the anchors are reset to the current distance and limit, so
					// pinching back responds at once.
					if (scale > 2.0f)
					{
						scale = 2.0f;
						
						anchorDistance = distance;
						anchorZoom = scale;
					}
					if (scale < 0.4f)
					{
						scale = 0.4f;
						
						anchorDistance = distance;
						anchorZoom = scale;
					}
				}
				else
				{
					if (scale > closeUpZoomLimits[targetIndex].y)
					{
						scale = closeUpZoomLimits[targetIndex].y;
						
						anchorDistance = distance;
						anchorZoom = scale;
					}
					if (scale < closeUpZoomLimits[targetIndex].x)
					{
						scale = closeUpZoomLimits[targetIndex].x;
						
						anchorDistance = distance;
						anchorZoom = scale;
					}
				}
				
				outdoorZoom = scale;
				
				transform.position = transform.TransformPoint(new Vector3(250f, 0f, 0f) * outdoorZoom);

				if (mode == Mode.UserMainView)
				{
					float offsetZ = Mathf.Sin((rotationX / 180f) * (float) Math.PI) * 100f;
				
					transform.position += cameraOffset + new Vector3(0f, 0f, offsetZ);
				}
				else if (mode == Mode.LookAround)
				{
					transform.position += closeUpFocus[targetIndex];
				}
			}
		}
		else if (Input.touchCount == 1 && (mode == Mode.ScrollOpen))
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				Ray touchRay = uiCamera.camera.ScreenPointToRay(Input.touches[0].position);
				RaycastHit rayHit;
				
				if (Physics.Raycast(touchRay, out rayHit, 10000f))
				{
					// The page's tap collider is named like "collider05" and is enabled only once
					// the scroll is fully open.
					if (rayHit.collider.name == "collider" + (targetIndex + 1).ToString("00"))
					{
						gotAnchor = true;
						anchorX = Input.touches[0].position.x;
						anchorY = Input.touches[0].position.y;
						
						// The model's current yaw is read back so the new drag continues from
						// where it was left.
						GameObject gameObj = GameObject.Find("Page" + (targetIndex + 1).ToString("00") + "_object");
						
						Vector3 euler = gameObj.transform.localRotation.eulerAngles;
						objectRotationX = euler.y;

						anchorAngleX = objectRotationX;
						anchorAngleY = objectRotationY;
						
						if (!tutorial3DShown && page3DUIPanel[targetIndex] != null)
						{
							tutorial3DFadeOutPanel.enabled = true;
							tutorial3DShown = true;
						}
						if (!tutorialFermanShown)
						{
							tutorialFermanFadeOutPanel.enabled = true;
							tutorialScrollFadeOutPanel.enabled = true;
							tutorialFermanShown = true;
						}
					}
					else
					{
						gotAnchor = false;
					}
				}
				else
				{
					gotAnchor = false;
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Moved)
			{
				if (gotAnchor)
				{
					objectDerivativeX = -objectRotationX;
					objectDerivativeY = -objectRotationY;
					// Turns the model at twice the camera's drag sensitivity.
					objectRotationX = anchorAngleX + (Input.touches[0].position.x - anchorX) * -sensitivityX * sensitivityFactor * 2f;
		            objectRotationY = anchorAngleY + (Input.touches[0].position.y - anchorY) * sensitivityY * sensitivityFactor * 2f;
					
					if (mode != Mode.LookAround)
					{
						if (rotationY > -7f)
						{
							rotationY = -7f;
							
							anchorY = Input.mousePosition.y;
							anchorAngleY = -7f;
						}
						if (rotationY < -70f)
						{
							rotationY = -70f;
							
							anchorY = Input.mousePosition.y;
							anchorAngleY = -70f;
						}
					}

					objectDerivativeX += objectRotationX;
					objectDerivativeY += objectRotationY;
					
					// Only the y Euler angle is written back; the model's other angles keep their
					// values.
					GameObject gameObj = GameObject.Find("Page" + (targetIndex + 1).ToString("00") + "_object");
					
					Vector3 euler = gameObj.transform.localRotation.eulerAngles;
					euler.y = objectRotationX;
					gameObj.transform.localRotation = Quaternion.Euler(euler);
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Ended)
			{
				gotAnchor = false;
			}
		}
		else if (mode == Mode.UserMainView || mode == Mode.LookAround || mode == Mode.CameraToTakeOff || mode == Mode.CameraTakeOff
				|| mode == Mode.IntroMenu || mode == Mode.IntroToMain || mode == Mode.MainToIntro || mode == Mode.FadeInToIntro)
		{
			
			// Damping applies only in the two user modes; in scripted modes the steps stay
			// constant until the clamp below stops them.
			if (mode == Mode.UserMainView || mode == Mode.LookAround)
			{
				derivativeX = derivativeX * dampingFactor;
				derivativeY = derivativeY * dampingFactor;
			}

			
			rotationX = rotationX + derivativeX;
			rotationY = rotationY + derivativeY;
			outdoorZoom = outdoorZoom + derivativeZoom;

	        // The sign of each step decides which side counts as overshoot. From 18 with a step of
	        // +4 toward 20, the value becomes 22, is clamped to 20, and the step is zeroed.
	        // Reaching a target therefore always sets it exactly, which the equality tests rely
	        // on.
	        if (mode == Mode.CameraToTakeOff || mode == Mode.CameraTakeOff || mode == Mode.IntroToMain || mode == Mode.MainToIntro) {
		        if (derivativeX > 0) {
		            if (rotationX > targetRotX)
		            {
		                rotationX = targetRotX;
		                derivativeX = 0;
		            }
		        }
		        else 
		        {
		            if (rotationX < targetRotX)
		            {
		                rotationX = targetRotX;
		                derivativeX = 0;
		            }
		        }

				if (derivativeY > 0) {
		            if (rotationY > targetRotY)
		            {
		                rotationY = targetRotY;
		                derivativeY = 0;
		            }
		        }
		        else 
		        {
		            if (rotationY < targetRotY)
		            {
		                rotationY = targetRotY;
		                derivativeY = 0;
		            }
		        }
		        
		       	if (derivativeZoom > 0) {
		            if (outdoorZoom > targetZoom)
		            {
		                outdoorZoom = targetZoom;
		                derivativeZoom = 0;
		            }
		        }
		        else 
		        {
		            if (outdoorZoom < targetZoom)
		            {
		                outdoorZoom = targetZoom;
		                derivativeZoom = 0;
		            }
		        }

				// The take-off clip starts once yaw is within 40 degrees of its target and pitch
				// and zoom have arrived; LateUpdate then blends from the orbit pose into the
				// clip's pose.
				if(mode == Mode.CameraToTakeOff && Mathf.Abs(rotationX - targetRotX) <= 40f && rotationY == targetRotY && outdoorZoom == targetZoom)
				{
					mode = Mode.CameraTakeOff;
					Debug.Log("CameraTakeOff");
					
					animation[camTargetName].enabled = true;


			        animation[camTargetName].speed = 1.0f;
			        animation[camTargetName].time = 0.0f;
					animation[camTargetName].layer = 1;
					animation[camTargetName].weight = 1f;
				}

				// While zooming in from the intro, the menu page grows as 1 / (zoom - target +
				// 0.01): about 0.99 at 1.8 and about 16.7 at 0.85. When the zoom arrives, the slow
				// 0.075 drift restarts and the main view begins.
				if (mode == Mode.IntroToMain) {
					if (outdoorZoom == targetZoom) {
						derivativeX = 0.075f;
						mode = Mode.UserMainView;
						
						if (!tutorialSceneShown)
						{
							tutorialSceneUIPanel.enabled = true;
							tutorialSceneFadeInPanel.enabled = true;
						}
						
						menuIconPage.SetActive(true);
					}
					else
					{
						Vector3 scale = introMainPage.transform.localScale;
						scale.x = 1f / (outdoorZoom - targetZoom + 0.01f);
						scale.y = 1f / (outdoorZoom - targetZoom + 0.01f);
						introMainPage.transform.localScale = scale;
					}
				}
				else if (mode == Mode.MainToIntro) {
					// Zooming back to 1.8 shrinks the intro page toward its normal scale: 1 /
					// (0.85 - 1.8 + 1) = 20 early on and 1 / (1.3 - 1.8 + 1) = 2 midway. On
					// arrival, the intro collider is enabled again.
					if (outdoorZoom == targetZoom) {
						derivativeX = 0.075f;
						mode = Mode.IntroMenu;
						
						GameObject.Find("mainMenu_Collider").GetComponent<Collider>().enabled = true;
					}
					else
					{
						Vector3 scale = introMainPage.transform.localScale;
						scale.x = 1f / (outdoorZoom - targetZoom + 1f);
						scale.y = 1f / (outdoorZoom - targetZoom + 1f);
						introMainPage.transform.localScale = scale;
					}
				}
	        }
			
			// Clamps every frame as well, so drift and momentum cannot push the pitch past -70..-7
			// outside the close-up.
			if (mode != Mode.LookAround)
			{
				if (rotationY > -7f)
				{
					rotationY = -7f;
				}
				
				if (rotationY < -70f)
				{
					rotationY = -70f;
				}
			}
			else
			{
				if (closeUpAngleLimits[targetIndex].x != closeUpAngleLimits[targetIndex].y)
				{
					if (rotationX > closeUpAngleLimits[targetIndex].y)
					{
						rotationX = closeUpAngleLimits[targetIndex].y;
					}
					if (rotationX < closeUpAngleLimits[targetIndex].x)
					{
						rotationX = closeUpAngleLimits[targetIndex].x;
					}
				}
				if (closeUpAngleLimits[targetIndex].z != closeUpAngleLimits[targetIndex].w)
				{
					if (rotationY > closeUpAngleLimits[targetIndex].w)
					{
						rotationY = closeUpAngleLimits[targetIndex].w;
					}
					if (rotationY < closeUpAngleLimits[targetIndex].z)
					{
						rotationY = closeUpAngleLimits[targetIndex].z;
					}
				}
			}
			
			// Same placement as in the touch branches; cameraOffset is added in every mode except
			// LookAround, including the scripted ones.
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.Euler(0f, -rotationX, 0f) * Quaternion.Euler(0f, 0f, -rotationY);
			transform.position = transform.TransformPoint(new Vector3(250f, 0f, 0f) * outdoorZoom);

			if (mode != Mode.LookAround)
			{
				float offsetZ = Mathf.Sin((rotationX / 180f) * (float) Math.PI) * 100f;
			
				transform.position += cameraOffset + new Vector3(0f, 0f, offsetZ);
			}
			else if (mode == Mode.LookAround)
			{
				transform.position += closeUpFocus[targetIndex];
			}
			
			// Stores the orbit pose for LateUpdate; during CameraTakeOff the animated pose is
			// blended toward it.
			fingerCamRotation = Quaternion.Euler(0f, -rotationX, 0f) * Quaternion.Euler(0f, 0f, -rotationY);
			fingerCamPosition = transform.position;
		}
		else if (mode == Mode.CameraLanding)
		{
			if (!animation.isPlaying)
			{
				OpenScroll();
			}
		}
		else if (mode == Mode.ScrollOpening)
		{
			if (anchorAnimation.time > 1f) {
				anchorAnimation.speed = 0f;
				
				mode = Mode.ScrollOpen;
				Debug.Log("ScrollOpen");
				
				scrollBarPanelUIPanel[targetIndex].enabled = true;
				ShowPanel(scrollBarPanelFadeInPanel[targetIndex].gameObject);
				
				if (page3DUIPanel[targetIndex] != null)
				{
					page3DGameObj[targetIndex].SetActive(true);
					
					ShowPanel(page3DGameObj[targetIndex]);
				}

				pageFadeInPanel[targetIndex].enabled = false;
				
				GameObject collider = GameObject.Find("collider" + (targetIndex + 1).ToString("00"));
				if (collider != null)
				{
					collider.GetComponent<Collider>().enabled = true;
				}
				
				if (page3DUIPanel[targetIndex] != null)
				{
					page3DFadeInPanel[targetIndex].enabled = false;
				}
				
				if (pageBackgroundUIPanel[targetIndex] != null)
				{
					pageBackgroundFadeInPanel[targetIndex].enabled = false;
				}
				
				fermanIconFadeInPanel.enabled = false;
			}
		}
		else if (mode == Mode.ListOpening)
		{
			if (anchorAnimation.time > 1f) {
				anchorAnimation.speed = 0f;
				
				mode = Mode.ListOpen;
				Debug.Log("ListOpen");
				
				pageListFadeInPanel.enabled = false;
				listScrollBarPanelFadeInPanel.enabled = false;
				
				listIconFadeInPanel.enabled = false;
			}
		}
		else if (mode == Mode.ScrollClosingToLook || mode == Mode.ScrollClosingToMain)
		{
			if (anchorAnimation.time == 0f)
			{
				anchorAnimation.speed = 0f;
				
				pages[targetIndex].SetActive(false);
				
				if (mode == Mode.ScrollClosingToLook)
				{
					mode = Mode.LookAround;
					
					if (!tutorialCloseUpShown)
					{
						tutorialCloseUpUIPanel.enabled = true;
						tutorialCloseUpFadeInPanel.enabled = true;
					}
					
					// Derives the close-up angles from where the landing left the camera, by
					// inverting the orbit placement: normalized, the offset is (cos φ cos θ, -sin
					// φ, cos φ sin θ) for yaw θ and pitch φ. A camera 500 units along +x from the
					// focus gives rotationX 0, rotationY 0 and zoom 2, so the first LookAround
					// frame does not jump.
					Vector3 fromFocus = transform.position - closeUpFocus[targetIndex];
					double length = Math.Sqrt(fromFocus.sqrMagnitude);
					double nx = fromFocus.x / length;
					double ny = fromFocus.y / length;
					double nz = fromFocus.z / length;
					rotationX = (float) (Math.Acos(nx / Math.Sqrt(nx * nx + nz * nz)) / Math.PI) * 180f;
					// Acos only returns 0..180 degrees, so a negative z component selects the
					// other half of the circle.
					if (nz < 0)
					{
						rotationX = 360f - rotationX;
					}
					rotationY = (float) (Math.Asin(ny) / Math.PI) * -180f;
					outdoorZoom = Vector3.Distance(transform.position, closeUpFocus[targetIndex]) / 250f;
					
					sceneIcon.SetActive(true);
					
					sceneIconUIPanel.enabled = true;
					sceneIconFadeInPanel.enabled = true;
				}
				else
				{
					// When returning to the main view, runtime-loaded pages are destroyed and
					// their slots cleared so the next visit loads them again. Destroy takes effect
					// after this Update, so the component references used below are still valid
					// this frame.
					if (pageDynamic[targetIndex])
					{
						Destroy(pages[targetIndex]);
						
						pages[targetIndex] = null;
					}
					
					if (page3DDynamic[targetIndex])
					{
						if (page3DGameObj[targetIndex] != null)
						{
							Destroy(page3DGameObj[targetIndex]);

							page3DGameObj[targetIndex] = null;
							page3DUIPanel[targetIndex] = null;
						}
					}
					
					FadeOutToMain();
				}
				
				pageUIPanel[targetIndex].enabled = false;
				pageFadeOutPanel[targetIndex].enabled = false;
						
				if (page3DUIPanel[targetIndex] != null)
				{
					page3DUIPanel[targetIndex].enabled = false;
					page3DFadeOutPanel[targetIndex].enabled = false;
					
					page3DGameObj[targetIndex].SetActive(false);
				}
				
				if (pageBackgroundUIPanel[targetIndex] != null)
				{
					pageBackgroundUIPanel[targetIndex].enabled = false;
					
					pageBackgroundFadeOutPanel[targetIndex].enabled = false;
				}
				
				fermanPanelCenterUIPanel.enabled = false;
				fermanPanelTopUIPanel.enabled = false;
				fermanPanelBottomUIPanel.enabled = false;
				
				scrollBarPanelUIPanel[targetIndex].enabled = false;
				
				fermanIconUIPanel.enabled = false;
				fermanIconFadeOutPanel.enabled = false;
				
				fermanIcon.SetActive(false);
			}
		}
		else if (mode == Mode.ListClosingToTakeoff || mode == Mode.ListClosingToMain)
		{
			if (anchorAnimation.time == 0f)
			{
				anchorAnimation.speed = 0f;
				
				pageListUIPanel.enabled = false;
				pageListFadeOutPanel.enabled = false;
				
				pageList.SetActive(false);
				
				fermanPanelCenterUIPanel.enabled = false;
				fermanPanelTopUIPanel.enabled = false;
				fermanPanelBottomUIPanel.enabled = false;
				
				listScrollBarPanelUIPanel.enabled = false;
				listScrollBarPanelFadeOutPanel.enabled = false;
				
				listIconUIPanel.enabled = false;
				listIconFadeOutPanel.enabled = false;
				
				if (mode == Mode.ListClosingToTakeoff)
				{
					StartTakeoff();
				}
				else
				{
					transform.Find("Camera").camera.cullingMask = transform.Find("Camera").camera.cullingMask | 2048;
					freezeCamera.cullingMask = freezeCamera.cullingMask | 2048;
					mode = Mode.UserMainView;
					
					menuIconPage.SetActive(true);
				}
			}
		}
		
		// Keeps the page's number header visible in the close-up; FadeOutToMain hides it again.
		if (mode == Mode.ScrollClosingToLook)
		{
			GameObject header = numberHeaders[targetIndex];
			
			if (header != null)
			{
				header.SetActive(true);
			}
		}

		// Each submenu transition completes on the first frame its fade component is found
		// disabled; closing also turns off the shared submenu page and its collider and returns to
		// IntroMenu.
		if (mode == Mode.SubMenuCreditsOpening && !subMenuCreditsFadeInPanel.enabled)
		{
			mode = Mode.SubMenuCreditsOpen;
		}
		if (mode == Mode.SubMenuCreditsClosing && !subMenuCreditsFadeOutPanel.enabled)
		{
			subMenuCollider.enabled = false;
			
			subMenuUIPanel.enabled = false;
			subMenuCreditsUIPanel.enabled = false;
			subMenuIconUIPanel.enabled = false;
			
			creditsPage.SetActive(false);
			
			mode = Mode.IntroMenu;
		}
		
		if (mode == Mode.SubMenuInfoOpening && !subMenuInfoFadeInPanel.enabled)
		{
			mode = Mode.SubMenuInfoOpen;
		}
		
		// Refreshes the settings buttons from the current values when the page has opened. The
		// interface choice is read from the preference rather than from iPadMode, so a choice
		// already saved but not yet loaded is the one shown.
		if (mode == Mode.SubMenuSettingsOpening && !subMenuSettingsFadeInPanel.enabled)
		{
			mode = Mode.SubMenuSettingsOpen;
			
			TreesButtonClicked(treesOn);
			TextureButtonClicked(textureLevel);
			bool iPadModeSettings = PlayerPrefs.GetInt("TabletMode", 1) != 0;
			InterfaceButtonClicked(iPadModeSettings);
		}
		
		if (mode == Mode.SubMenuStoreOpening && !subMenuStoreFadeInPanel.enabled)
		{
			mode = Mode.SubMenuStoreOpen;
		}
		
		if (mode == Mode.SubMenuInfoClosing && !subMenuInfoFadeOutPanel.enabled)
		{
			subMenuCollider.enabled = false;

			subMenuUIPanel.enabled = false;
			subMenuInfoUIPanel.enabled = false;
			subMenuIconUIPanel.enabled = false;

			mode = Mode.IntroMenu;
		}
		
		if (mode == Mode.SubMenuSettingsClosing && !subMenuSettingsFadeOutPanel.enabled)
		{
			subMenuCollider.enabled = false;

			subMenuUIPanel.enabled = false;
			subMenuSettingsUIPanel.enabled = false;
			subMenuIconUIPanel.enabled = false;
			
			settingsPage.SetActive(false);

			mode = Mode.IntroMenu;
		}
		
		// Closing the store also turns every store collider off, matching the state Awake sets.
		if (mode == Mode.SubMenuStoreClosing && !subMenuStoreFadeOutPanel.enabled)
		{
			subMenuCollider.enabled = false;

			subMenuUIPanel.enabled = false;
			subMenuStoreUIPanel.enabled = false;
			subMenuIconUIPanel.enabled = false;
			
			SwitchColliders(subMenuStore, false);
			
			for (int i = 0; i < 4; i++) {
				subMenuStoreButtonUIPanel[i].enabled = false;
				subMenuStoreButtonPurchUIPanel[i].enabled = false;
				
				SwitchColliders(subMenuStoreButton[i], false);
				SwitchColliders(subMenuStoreButtonPurch[i], false);
			}
			
			SwitchColliders(subMenuStoreRestoreButton, false);
			
			mode = Mode.IntroMenu;
		}
	}
	
	/// <summary>
	/// Runs after the animation has posed the camera for this frame. During take-off it blends from
	/// the animated pose toward the orbit pose by |yaw error| / 40: the full orbit pose at 40
	/// degrees, a quarter of it at 10, none at 0. Once all three targets are met, it hands over to
	/// CameraLanding.
	/// </summary>
	private void LateUpdate()
	{
		if (mode == Mode.CameraTakeOff)
		{
			if (rotationX == targetRotX && rotationY == targetRotY && outdoorZoom == targetZoom)
			{
				mode = Mode.CameraLanding;
				Debug.Log("CameraLanding");
			}
			else
			{
				float fractionOfDistance = Mathf.Abs(rotationX - targetRotX) / 40f;
				
				Quaternion prevRotation = transform.rotation;
				transform.rotation = Quaternion.Slerp(prevRotation, fingerCamRotation, fractionOfDistance);
				
				Vector3 prevPosition = transform.position;
				transform.position = fingerCamPosition * fractionOfDistance + prevPosition * (1f - fractionOfDistance);
			}
		}
	}
	
	/// <summary>
	/// Draws the full-screen black fades and finishes the fade-driven transitions. It uses real
	/// time, so Time.timeScale does not affect fade speed.
	/// </summary>
	private void OnGUI()
	{		
		if (facebookDialogActive || twitterDialogActive)
		{
			return;
		}

		if (socialFacebookDialogPage.GetComponent<FadeOutPanel>().enabled || socialFacebookDialogPage.GetComponent<FadeInPanel>().enabled)
		{
			return;
		}
		if (socialTwitterDialogPage.GetComponent<FadeOutPanel>().enabled || socialTwitterDialogPage.GetComponent<FadeInPanel>().enabled)
		{
			return;
		}

		GUI.contentColor = Color.red;

		if (mode == Mode.FadeOutToMain || mode == Mode.FadeOutToFreeTour || mode == Mode.FadeOutFromFreeTour)
		{
			// Alpha grows from 0 to 1 over fadeDuration seconds: with fadeDuration 1, a quarter
			// second in gives 0.25.
			float fadeValue = fadeDuration > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - fadeStartTime) / fadeDuration) : 0;
			
			GUI.color = new Color(0f, 0f, 0f, fadeValue);
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black, ScaleMode.StretchToFill, true, 0f);
			
			// At full black, the change for this fade is applied, and fadeStartTime restarts so
			// the fade-in below starts from black. Because mode changes here, the action runs only
			// once even though OnGUI can run several times per frame.
			if (fadeValue >= 1f)
			{
				if (mode == Mode.FadeOutToMain)
				{
					if (numbers != null)
					{
						numbers.SetActive(true);
					}
					characters.SetActive(true);
					
					menuIconPage.SetActive(true);
					
					sceneIcon.SetActive(false);

					// Restores the 2048 bit removed by StartTakeoff on both cameras.
					transform.Find("Camera").camera.cullingMask = transform.Find("Camera").camera.cullingMask | 2048;
					freezeCamera.cullingMask = freezeCamera.cullingMask | 2048;
					mode = Mode.UserMainView;
				}
				
				if (mode == Mode.FadeOutToFreeTour)
				{
					freeTourAnimation.enabled = true;
					
			        freeTourAnimation.speed = 1.0f;
			        freeTourAnimation.time = 0.0f;
					freeTourAnimation.layer = 1;
					freeTourAnimation.weight = 1f;
					
					introMainUIPanel.enabled = false;
					
					subMenuIconUIPanel.enabled = true;
					subMenuIconFadeInPanel.enabled = true;
					
					mode = Mode.FreeTour;
				}
				
				if (mode == Mode.FadeOutFromFreeTour)
				{
					introMainUIPanel.enabled = true;
					
					subMenuIconUIPanel.enabled = false;
					
					mode = Mode.FadeInToIntro;
				}

				fadeStartTime = Time.realtimeSinceStartup;
			}
		}
		
		// Fade-in from black over fadeDuration after a fade-out completes; when the fade into the
		// intro has cleared, the intro menu becomes interactive again.
		if (mode == Mode.UserMainView || mode == Mode.FreeTour || mode == Mode.FadeInToIntro)
		{
			float fadeValue = fadeDuration > 0 ? 1f - Mathf.Clamp01((Time.realtimeSinceStartup - fadeStartTime) / fadeDuration) : 0;
			
			if (fadeValue >= 0f)
			{
				GUI.color = new Color(0f, 0f, 0f, fadeValue);
				
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black, ScaleMode.StretchToFill, true, 0f);
			}
			
			if (mode == Mode.FadeInToIntro)
			{
				if (fadeValue <= 0f)
				{
					mode = Mode.IntroMenu;
				}
			}
		}
	}
	
    /// <summary>
    /// Back button. The blocks are separate ifs, not else-ifs, so each block's new mode must not
    /// match a later block; none of the current blocks do.
    /// </summary>
    public void UpButtonClicked()
    {
		Debug.Log("ButtonClicked");
		
		if (mode == Mode.ScrollOpen)
		{
			// Closing toward the main view plays the anchor clip from time 4; Update's closing
			// branch waits for time 0 and then starts FadeOutToMain.
			mode = Mode.ScrollClosingToMain;
			Debug.Log("ScrollClosingToMain");

			anchorAnimation.enabled = true;
	        anchorAnimation.speed  = 1.0f;
	        anchorAnimation.time = 4.0f;
			anchorAnimation.layer = 1;
			anchorAnimation.weight = 1f;
			
			pageFadeOutPanel[targetIndex].enabled = true;
			
			// The tap collider is switched off at once so the closing page no longer rotates its
			// model.
			GameObject collider = GameObject.Find("collider" + (targetIndex + 1).ToString("00"));
			if (collider != null)
			{
				collider.GetComponent<Collider>().enabled = false;
			}
			
			if (page3DUIPanel[targetIndex] != null)
			{
				HidePanel(page3DGameObj[targetIndex]);
				
				page3DGameObj[targetIndex].SetActive(false);
			}
			
			if (pageBackgroundUIPanel[targetIndex] != null)
			{
				pageBackgroundFadeOutPanel[targetIndex].enabled = true;
			}
			
			fermanIconFadeOutPanel.enabled = true;
			
			scrollBarPanelUIPanel[targetIndex].enabled = false;
			HidePanel(scrollBarPanelFadeOutPanel[targetIndex].gameObject);
			
			if (!tutorial3DShown && page3DUIPanel[targetIndex] != null)
			{
				tutorial3DFadeOutPanel.enabled = true;
				tutorial3DShown = true;
			}
			if (!tutorialFermanShown)
			{
				tutorialFermanFadeOutPanel.enabled = true;
				
				tutorialScrollFadeOutPanel.enabled = true;
				tutorialFermanShown = true;
			}
			
			// Restores live rendering: freezeCamera off and the main camera back to drawing on
			// screen.
			freezeCamera.enabled = false;
			
			Camera cam = transform.Find("Camera").GetComponent<Camera>();

			cam.targetTexture = null;
			cam.enabled = true;
		}
		
		if (mode == Mode.LookAround)
		{
			if (!tutorialCloseUpShown)
			{
				tutorialCloseUpFadeOutPanel.enabled = true;
				tutorialCloseUpShown = true;
			}

			FadeOutToMain();

			sceneIconFadeOutPanel.enabled = true;
		}
		
		// From the main view, returns to the intro: the zoom goes back to 1.8 at 0.05 per frame
		// while the intro page fades in and Update scales it.
		if (mode == Mode.UserMainView)
		{
			mode = Mode.MainToIntro;
			
			if (!tutorialSceneShown)
			{
				tutorialSceneFadeOutPanel.enabled = true;
				tutorialSceneShown = true;
			}

			introMainPage.SetActive(true);
			
			introMainUIPanel.enabled = true;
			introMainFadeInPanel.enabled = true;
			
			targetRotX = rotationX;
			targetRotY = rotationY;
			
			menuIconPage.SetActive(false);
			targetZoom = 1.8f;
			derivativeZoom = 0.05f;
		}
		
		if (mode == Mode.SubMenuInfoOpen)
		{
			subMenuInfoFadeOutPanel.enabled = true;
			subMenuIconFadeOutPanel.enabled = true;
			subMenuFadeOutPanel.enabled = true;
			
			mode = Mode.SubMenuInfoClosing;
		}
		
		// Applies the settings when they close: trees on or off, lightmap indices restored or set
		// to 255, the quality level set to textureLevel, and the preferences saved. This Save also
		// persists the "TabletMode" value written by InterfaceButtonClicked, which takes effect at
		// the next load.
		if (mode == Mode.SubMenuSettingsOpen)
		{
			treesInner.SetActive(treesOn);
			treesOuter.SetActive(treesOn);
			
			foreach (KeyValuePair<Renderer, int> keyvalue in lightmapIndices)
			{
				Debug.Log(keyvalue);
				// Unity's overloaded null check also skips renderers destroyed since Awake.
				if (keyvalue.Key != null)
				{
					keyvalue.Key.lightmapIndex = treesOn ? keyvalue.Value : 255;
				}
			}
			
			QualitySettings.SetQualityLevel(textureLevel, true);

			PlayerPrefs.SetInt("TreesOn", treesOn ? 1 : 0);
			PlayerPrefs.SetInt("TextureLevel", textureLevel);
			PlayerPrefs.Save();
			
			subMenuSettingsFadeOutPanel.enabled = true;
			subMenuIconFadeOutPanel.enabled = true;
			subMenuFadeOutPanel.enabled = true;
			
			mode = Mode.SubMenuSettingsClosing;
		}
		
		// Fades out whichever variant of each slot the store showed, based on purchased.
		if (mode == Mode.SubMenuStoreOpen)
		{
			subMenuStoreFadeOutPanel.enabled = true;
			subMenuIconFadeOutPanel.enabled = true;
			subMenuFadeOutPanel.enabled = true;
			
			for (int i = 0; i < 4; i++) {
				subMenuStoreButtonFadeOutPanel[i].enabled = !purchased[i];
				subMenuStoreButtonPurchFadeOutPanel[i].enabled = purchased[i];
			}
			
			SwitchColliders(subMenuStoreRestoreButton, false);
			
			mode = Mode.SubMenuStoreClosing;
		}
		
		if (mode == Mode.SubMenuCreditsOpen)
		{
			subMenuCreditsFadeOutPanel.enabled = true;
			subMenuIconFadeOutPanel.enabled = true;
			subMenuFadeOutPanel.enabled = true;
			
			mode = Mode.SubMenuCreditsClosing;
		}
		
		// Leaving the free tour stops its clip and starts the fade-out; OnGUI then returns to the
		// intro through FadeInToIntro.
		if (mode == Mode.FreeTour)
		{
			freeTourAnimation.enabled = false;
			
			mode = Mode.FadeOutFromFreeTour;
			fadeStartTime = Time.realtimeSinceStartup;
		}
    }
	
	/// <summary>
	/// Close button of the open scroll or list. The scroll closes into the close-up of the same
	/// page, and the list closes back to the main view.
	/// </summary>
	public void ScrollCloseButtonClicked()
	{
		Debug.Log("ScrollCloseButtonClicked");

		if (mode == Mode.ScrollOpen)
		{
			mode = Mode.ScrollClosingToLook;
			Debug.Log("ScrollClosingToLook");

			// Plays the anchor clip from time 4, as the other closing paths do; Update waits for
			// time 0.
			anchorAnimation.enabled = true;
	        anchorAnimation.speed = 1.0f;
	        anchorAnimation.time = 4.0f;
			anchorAnimation.layer = 1;
			anchorAnimation.weight = 1f;
			
			GameObject collider = GameObject.Find("collider" + (targetIndex + 1).ToString("00"));
			if (collider != null)
			{
				collider.GetComponent<Collider>().enabled = false;
			}
			
			if (page3DUIPanel[targetIndex] != null)
			{
				HidePanel(page3DGameObj[targetIndex]);
				
				page3DGameObj[targetIndex].SetActive(false);
			}
			
			pageFadeOutPanel[targetIndex].enabled = true;
			
			if (pageBackgroundUIPanel[targetIndex] != null)
			{
				pageBackgroundFadeOutPanel[targetIndex].enabled = true;
			}
			
			fermanIconFadeOutPanel.enabled = true;
			
			scrollBarPanelUIPanel[targetIndex].enabled = false;
			HidePanel(scrollBarPanelFadeOutPanel[targetIndex].gameObject);
			
			if (!tutorial3DShown && page3DUIPanel[targetIndex] != null)
			{
				tutorial3DFadeOutPanel.enabled = true;
				tutorial3DShown = true;
			}
			if (!tutorialFermanShown)
			{
				tutorialFermanFadeOutPanel.enabled = true;
				
				tutorialScrollFadeOutPanel.enabled = true;
				tutorialFermanShown = true;
			}

			freezeCamera.enabled = false;
			
			Camera cam = transform.Find("Camera").GetComponent<Camera>();

			cam.targetTexture = null;
			cam.enabled = true;
		}
		else if (mode == Mode.ListOpen)
		{
			mode = Mode.ListClosingToMain;
			Debug.Log("ListClosingToMain");

			anchorAnimation.enabled = true;
	        anchorAnimation.speed = 1.0f;
	        anchorAnimation.time = 4.0f;
			anchorAnimation.layer = 1;
			anchorAnimation.weight = 1f;
			
			pageListFadeOutPanel.enabled = true;
			
			listIconFadeOutPanel.enabled = true;
			
			listScrollBarPanelFadeOutPanel.enabled = true;
			
			freezeCamera.enabled = false;
			
			Camera cam = transform.Find("Camera").GetComponent<Camera>();

			cam.targetTexture = null;
			cam.enabled = true;
		}
	}
	
	/// <summary>
	/// Reopens the page of the current close-up. The page still exists here, since only closing to
	/// the main view destroys runtime pages.
	/// </summary>
	public void ScrollOpenButtonClicked()
	{
		Debug.Log("ScrollOpenButtonClicked");

		if (mode == Mode.LookAround)
		{
			if (!tutorialCloseUpShown)
			{
				tutorialCloseUpFadeOutPanel.enabled = true;
				tutorialCloseUpShown = true;
			}

			sceneIcon.SetActive(false);
			
			OpenScroll();
		}
	}
	
	/// <summary>
	/// Opens the page list, only from the main view.
	/// </summary>
	public void ListOpenButtonClicked()
	{
		Debug.Log("ListOpenButtonClicked");

		if (mode == Mode.UserMainView)
		{
			if (!tutorialSceneShown)
			{
				tutorialSceneFadeOutPanel.enabled = true;
				tutorialSceneShown = true;
			}
			
			OpenList();
		}
	}
	
	/// <summary>
	/// List entry callback. target is the zero-based page index; once the list has finished
	/// closing, Update calls StartTakeoff with it.
	/// </summary>
	public void TakeoffButtonClicked(int target)
	{
		Debug.Log("TakeoffButtonClicked");
		
		if (mode == Mode.ListOpen)
		{
			targetIndex = target;

			mode = Mode.ListClosingToTakeoff;

			anchorAnimation.enabled = true;
	        anchorAnimation.speed = 1.0f;
	        anchorAnimation.time = 4.0f;
			anchorAnimation.layer = 1;
			anchorAnimation.weight = 1f;
			
			pageListFadeOutPanel.enabled = true;
			
			listIconFadeOutPanel.enabled = true;
			
			listScrollBarPanelFadeOutPanel.enabled = true;
			
			freezeCamera.enabled = false;
			
			Camera cam = transform.Find("Camera").GetComponent<Camera>();

			cam.targetTexture = null;
			cam.enabled = true;
		}
	}
	
	/// <summary>
	/// Opens the info submenu, only from the intro menu. The four submenu buttons share one
	/// pattern: fade in the shared page, the content page and the icon, turn on the collider, and
	/// retarget the drag region.
	/// </summary>
	public void InfoButtonClicked()
	{
		if (mode == Mode.IntroMenu)
		{
			Debug.Log("InfoButtonClicked");
			
			subMenuFadeInPanel.enabled = true;
			subMenuInfoFadeInPanel.enabled = true;
			subMenuIconFadeInPanel.enabled = true;
			
			subMenuCollider.enabled = true;
			
			subMenuUIPanel.enabled = true;
			subMenuInfoUIPanel.enabled = true;
			subMenuIconUIPanel.enabled = true;
			
			subMenuUIDPC.draggablePanel = subMenuInfoUIDraggablePanel;
			
			mode = Mode.SubMenuInfoOpening;
			
			if (!tutorialMenuShown)
			{
				tutorialMenuFadeOutPanel.enabled = true;
				tutorialMenuShown = true;
			}
		}
	}
	
	/// <summary>
	/// Activates the settings page first, since Awake deactivated it; Update refreshes its buttons
	/// when the fade-in ends.
	/// </summary>
	public void SettingsButtonClicked()
	{
		if (mode == Mode.IntroMenu)
		{
			Debug.Log("SettingsButtonClicked");
			
			settingsPage.SetActive(true);
			
			subMenuFadeInPanel.enabled = true;
			subMenuSettingsFadeInPanel.enabled = true;
			subMenuIconFadeInPanel.enabled = true;
			
			subMenuCollider.enabled = true;
			
			subMenuUIPanel.enabled = true;
			subMenuSettingsUIPanel.enabled = true;
			subMenuIconUIPanel.enabled = true;
			
			subMenuUIDPC.draggablePanel = subMenuSettingsUIDraggablePanel;
			
			mode = Mode.SubMenuSettingsOpening;
			
			if (!tutorialMenuShown)
			{
				tutorialMenuFadeOutPanel.enabled = true;
				tutorialMenuShown = true;
			}
		}
	}
	
	/// <summary>
	/// For each slot, shows and makes tappable either the unbought button or its purchased variant,
	/// according to purchased.
	/// </summary>
	public void StoreButtonClicked()
	{
		if (mode == Mode.IntroMenu)
		{
			Debug.Log("StoreButtonClicked");
			
			subMenuFadeInPanel.enabled = true;
			subMenuStoreFadeInPanel.enabled = true;
			subMenuIconFadeInPanel.enabled = true;
			
			subMenuCollider.enabled = true;
			
			subMenuUIPanel.enabled = true;
			subMenuStoreUIPanel.enabled = true;
			subMenuIconUIPanel.enabled = true;
			
			mode = Mode.SubMenuStoreOpening;
			
			SwitchColliders(subMenuStore, true);
			
			for (int i = 0; i < 4; i++) {
				subMenuStoreButtonUIPanel[i].enabled = !purchased[i];
				subMenuStoreButtonFadeInPanel[i].enabled = !purchased[i];
				SwitchColliders(subMenuStoreButton[i], !purchased[i]);
				
				subMenuStoreButtonPurchUIPanel[i].enabled = purchased[i];
				subMenuStoreButtonPurchFadeInPanel[i].enabled = purchased[i];
				SwitchColliders(subMenuStoreButtonPurch[i], purchased[i]);
			}
			
			SwitchColliders(subMenuStoreRestoreButton, true);
			
			if (!tutorialMenuShown)
			{
				tutorialMenuFadeOutPanel.enabled = true;
				tutorialMenuShown = true;
			}
		}
	}
	
	/// <summary>
	/// Closes the Facebook dialog exactly as the No button does, then toggles the social buttons
	/// page.
	/// </summary>
	public void FacebookYesButtonClicked()
	{
		FacebookNoButtonClicked(false);
	}
	
	/// <summary>
	/// keepSocial is true when one dialog is replacing the other, so the social buttons page stays
	/// as it is.
	/// </summary>
	public void FacebookNoButtonClicked(bool keepSocial = false)
	{
		socialFacebookDialogPage.GetComponent<FadeOutPanel>().enabled = true;
		socialFacebookDialogPage.GetComponent<FadeInPanel>().enabled = false;
		SwitchColliders(socialFacebookDialogPage, false);
		
		facebookDialogActive = false;
		
		if (!keepSocial)
		{
			SocialButtonClicked();
		}
	}
	
	/// <summary>
	/// Toggles the Facebook dialog. Opening it first closes an open Twitter dialog, so only one
	/// dialog is open at a time.
	/// </summary>
	public void FacebookButtonClicked()
	{
		if (facebookDialogActive)
		{
			FacebookNoButtonClicked(true);

			return;
		}
		if (twitterDialogActive)
		{
			TwitterNoButtonClicked(true);
		}

		socialFacebookDialogPage.GetComponent<FadeOutPanel>().enabled = false;
		socialFacebookDialogPage.GetComponent<FadeInPanel>().enabled = true;
		SwitchColliders(socialFacebookDialogPage, true);
		
		facebookDialogActive = true;
	}

	/// <summary>
	/// Takes a snapshot of the scene with the UI over it and hands it to the mail API. The main
	/// camera renders first into snapshotFrame, then the UI camera renders into the same texture
	/// with the 16384 bit left out of its mask; both cameras are returned to normal afterwards.
	/// </summary>
	public void EmailButtonClicked() {
		Camera cam = transform.Find("Camera").GetComponent<Camera>();
	
		cam.enabled = false;
		cam.targetTexture = snapshotFrame;
		cam.Render();
		cam.targetTexture = null;
		cam.enabled = true;
	
		uiCamera.camera.enabled = false;
		uiCamera.camera.cullingMask = uiCamera.camera.cullingMask & ~16384;
		uiCamera.camera.targetTexture = snapshotFrame;
		uiCamera.camera.Render();
		uiCamera.camera.targetTexture = null;
		uiCamera.camera.cullingMask = uiCamera.camera.cullingMask | 16384;
		uiCamera.camera.enabled = true;
	
		// ReadPixels copies from the active render texture, so snapshotFrame is made active just
		// for the copy; RGB24 drops alpha.
		RenderTexture.active = snapshotFrame;
		Texture2D snapshotTexture = new Texture2D(snapshotFrame.width, snapshotFrame.height, TextureFormat.RGB24, false);
		snapshotTexture.ReadPixels(new Rect(0, 0, snapshotFrame.width, snapshotFrame.height), 0, 0);
		RenderTexture.active = null;
	
		byte[] data = snapshotTexture.EncodeToPNG();
		Destroy(snapshotTexture);
	
		// The file is overwritten on each call because of FileMode.Create; the same PNG bytes are
		// also passed directly to SendMail.
		string path = Application.persistentDataPath + "/screenshot.png";
		
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
		fileStream.Write(data, 0, data.Length);
		fileStream.Close();
	
		Debug.Log("IOSEmail.SendMail");
		IOSEmail.SendMail(data);
	}
	
	/// <summary>
	/// Closes the Twitter dialog exactly as the No button does, then toggles the social buttons
	/// page.
	/// </summary>
	public void TwitterYesButtonClicked()
	{
		TwitterNoButtonClicked(false);
	}
	
	public void TwitterNoButtonClicked(bool keepSocial = false)
	{
		socialTwitterDialogPage.GetComponent<FadeOutPanel>().enabled = true;
		socialTwitterDialogPage.GetComponent<FadeInPanel>().enabled = false;
		SwitchColliders(socialTwitterDialogPage, false);
		
		twitterDialogActive = false;
		
		if (!keepSocial)
		{
			SocialButtonClicked();
		}
	}
	
	/// <summary>
	/// Toggles the Twitter dialog, first closing an open Facebook dialog.
	/// </summary>
	public void TwitterButtonClicked()
	{
		if (facebookDialogActive)
		{
			FacebookNoButtonClicked(true);
		}
		else if (twitterDialogActive)
		{
			TwitterNoButtonClicked(true);

			return;
		}

		socialTwitterDialogPage.GetComponent<FadeOutPanel>().enabled = false;
		socialTwitterDialogPage.GetComponent<FadeInPanel>().enabled = true;
		SwitchColliders(socialTwitterDialogPage, true);
		
		twitterDialogActive = true;
	}
	
	/// <summary>
	/// Toggles the social buttons page, with its colliders on only while it is shown.
	/// </summary>
	public void SocialButtonClicked()
	{
		if (socialActive)
		{
			socialButtonsPage.GetComponent<FadeInPanel>().enabled = false;
			socialButtonsPage.GetComponent<FadeOutPanel>().enabled = true;
			SwitchColliders(socialButtonsPage, false);
			
			socialActive = false;
		}
		else
		{
			socialButtonsPage.GetComponent<FadeOutPanel>().enabled = false;
			socialButtonsPage.GetComponent<FadeInPanel>().enabled = true;
			SwitchColliders(socialButtonsPage, true);
			
			socialActive = true;
		}
	}
	
	/// <summary>
	/// Activates the credits page first, since Awake deactivated it, then opens it like the other
	/// submenus.
	/// </summary>
	public void CreditsButtonClicked()
	{
		if (mode == Mode.IntroMenu)
		{
			creditsPage.SetActive(true);
			
			subMenuFadeInPanel.enabled = true;
			subMenuCreditsFadeInPanel.enabled = true;
			subMenuIconFadeInPanel.enabled = true;
			
			subMenuCollider.enabled = true;
			
			subMenuUIPanel.enabled = true;
			subMenuCreditsUIPanel.enabled = true;
			subMenuIconUIPanel.enabled = true;
			
			subMenuUIDPC.draggablePanel = subMenuCreditsUIDraggablePanel;
			
			mode = Mode.SubMenuCreditsOpening;
			
			if (!tutorialMenuShown)
			{
				tutorialMenuFadeOutPanel.enabled = true;
				tutorialMenuShown = true;
			}
		}
	}
	
	/// <summary>
	/// Starts the fade to black; at full black OnGUI plays the "FreeTour" clip and switches to
	/// FreeTour.
	/// </summary>
	public void FreeTourButtonClicked()
	{
		if (mode == Mode.IntroMenu)
		{
			mode = Mode.FadeOutToFreeTour;
			fadeStartTime = Time.realtimeSinceStartup;
			
			if (!tutorialMenuShown)
			{
				tutorialMenuFadeOutPanel.enabled = true;
				tutorialMenuShown = true;
			}
		}
	}

	/// <summary>
	/// A tap on the open scroll dismisses its tutorials, the same way a model drag does.
	/// </summary>
	public void ScrollClicked()
	{
		if (mode == Mode.ScrollOpen)
		{
			if (!tutorial3DShown && page3DUIPanel[targetIndex] != null)
			{
				tutorial3DFadeOutPanel.enabled = true;
				tutorial3DShown = true;
			}
			if (!tutorialFermanShown)
			{
				tutorialFermanFadeOutPanel.enabled = true;
				tutorialScrollFadeOutPanel.enabled = true;
				tutorialFermanShown = true;
			}
		}
	}

	/// <summary>
	/// Matches the item against the first four purchasable items; an item outside them is ignored.
	/// The matching slot is marked bought and its button swaps to the purchased variant at once.
	/// </summary>
	public void onPurchaseComplete(PurchasableItem item)
	{
		int itemIndex = -1;
		for (int i = 0; i < 4; i++)
		{
			if (item.Equals(Unibiller.AllPurchasableItems[i]))
			{
				itemIndex = i;
			}
		}
		if (itemIndex < 0)
		{
			return;
		}
		
		purchased[itemIndex] = true;
		subMenuStoreButtonUIPanel[itemIndex].enabled = false;
		SwitchColliders(subMenuStoreButton[itemIndex], false);
		subMenuStoreButtonPurchUIPanel[itemIndex].enabled = true;
		SwitchColliders(subMenuStoreButtonPurch[itemIndex], true);
	}
	
	/// <summary>
	/// index must match the order of purchased and of the store slots; completion arrives through
	/// onPurchaseComplete.
	/// </summary>
	public void PurchaseButtonClicked(int index)
	{
		Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[index]);
	}
	
	/// <summary>
	/// Loads scene number index + 2, so slot 0 opens scene 2.
	/// </summary>
	public void ViewPurchasedButtonClicked(int index)
	{
		Application.LoadLevel(index + 2);
	}
	
	public void RestoreButtonClicked()
	{
		Unibiller.restoreTransactions();
	}

	/// <summary>
	/// Radio pair for trees. With on, the "On" button is hidden and its selected variant shown, and
	/// the "Off" button is shown and its selected variant hidden; off does the reverse. It only
	/// records treesOn, which UpButtonClicked applies when settings close.
	/// </summary>
	public void TreesButtonClicked(bool on)
	{
		Debug.Log("TreesOnClicked" + on);
		
		Color c = buttonTreeOn.GetComponent<UIImageButton>().target.color;
		c.a = on ? 0f : 1f;
		buttonTreeOn.GetComponent<UIImageButton>().target.color = c;
		
		if (on)
		{
			HidePanel(buttonTreeOn);
		}
		else
		{
			ShowPanel(buttonTreeOn);
		}
		
		c = buttonTreeOnSelected.GetComponent<UIImageButton>().target.color;
		c.a = on ? 1f : 0f;
		buttonTreeOnSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (!on)
		{
			HidePanel(buttonTreeOnSelected);
		}
		else
		{
			ShowPanel(buttonTreeOnSelected);
		}
		
		c = buttonTreeOff.GetComponent<UIImageButton>().target.color;
		c.a = on ? 1f : 0f;
		buttonTreeOff.GetComponent<UIImageButton>().target.color = c;
		
		if (!on)
		{
			HidePanel(buttonTreeOff);
		}
		else
		{
			ShowPanel(buttonTreeOff);
		}
		
		c = buttonTreeOffSelected.GetComponent<UIImageButton>().target.color;
		c.a = on ? 0f : 1f;
		buttonTreeOffSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (on)
		{
			HidePanel(buttonTreeOffSelected);
		}
		else
		{
			ShowPanel(buttonTreeOffSelected);
		}
		
		treesOn = on;
		
		// This graphics device keeps trees off whatever was chosen.
		if (SystemInfo.graphicsDeviceName == "Mali-400 MP")
		{
			treesOn = false;
		}
	}

	/// <summary>
	/// Radio pair for tablet or phone layout, built the same way as the trees buttons. The choice
	/// is written to the "TabletMode" preference at once, but iPadMode is read only in Awake, so it
	/// applies at the next load.
	/// </summary>
	public void InterfaceButtonClicked(bool on)
	{
		Debug.Log("InterfaceClicked" + on);
		
		Color c = buttonInterfaceTablet.GetComponent<UIImageButton>().target.color;
		c.a = on ? 0f : 1f;
		buttonInterfaceTablet.GetComponent<UIImageButton>().target.color = c;
		
		if (on)
		{
			HidePanel(buttonInterfaceTablet);
		}
		else
		{
			ShowPanel(buttonInterfaceTablet);
		}
		
		c = buttonInterfaceTabletSelected.GetComponent<UIImageButton>().target.color;
		c.a = on ? 1f : 0f;
		buttonInterfaceTabletSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (!on)
		{
			HidePanel(buttonInterfaceTabletSelected);
		}
		else
		{
			ShowPanel(buttonInterfaceTabletSelected);
		}
		
		c = buttonInterfacePhone.GetComponent<UIImageButton>().target.color;
		c.a = on ? 1f : 0f;
		buttonInterfacePhone.GetComponent<UIImageButton>().target.color = c;
		
		if (!on)
		{
			HidePanel(buttonInterfacePhone);
		}
		else
		{
			ShowPanel(buttonInterfacePhone);
		}
		
		c = buttonInterfacePhoneSelected.GetComponent<UIImageButton>().target.color;
		c.a = on ? 0f : 1f;
		buttonInterfacePhoneSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (on)
		{
			HidePanel(buttonInterfacePhoneSelected);
		}
		else
		{
			ShowPanel(buttonInterfacePhoneSelected);
		}
		
		PlayerPrefs.SetInt("TabletMode", on ? 1 : 0);
		
	}
	
	/// <summary>
	/// Three-way choice where position 0, 1 and 2 mean high, medium and low. The plain button of
	/// the chosen position is hidden and the others shown, and HidePanel or ShowPanel leaves only
	/// the chosen position's selected variant visible.
	/// </summary>
	public void TextureButtonClicked(int position)
	{
		Debug.Log("TextureButtonClicked" + position);
		
		Color c = buttonTextureHigh.GetComponent<UIImageButton>().target.color;
		c.a = position == 0 ? 0f : 1f;
		buttonTextureHigh.GetComponent<UIImageButton>().target.color = c;
		
		c = buttonTextureMid.GetComponent<UIImageButton>().target.color;
		c.a = position == 1 ? 0f : 1f;
		buttonTextureMid.GetComponent<UIImageButton>().target.color = c;
		
		c = buttonTextureLow.GetComponent<UIImageButton>().target.color;
		c.a = position == 2 ? 0f : 1f;
		buttonTextureLow.GetComponent<UIImageButton>().target.color = c;
		
		if (position == 0)
		{
			HidePanel(buttonTextureHigh);
		}
		else
		{
			ShowPanel(buttonTextureHigh);
		}
		
		if (position == 1)
		{
			HidePanel(buttonTextureMid);
		}
		else
		{
			ShowPanel(buttonTextureMid);
		}
		
		if (position == 2)
		{
			HidePanel(buttonTextureLow);
		}
		else
		{
			ShowPanel(buttonTextureLow);
		}

		
		c = buttonTextureHighSelected.GetComponent<UIImageButton>().target.color;
		c.a = position == 0 ? 1f : 0f;
		buttonTextureHighSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (position != 0)
		{
			HidePanel(buttonTextureHighSelected);
		}
		else
		{
			ShowPanel(buttonTextureHighSelected);
		}
		
		
		c = buttonTextureMidSelected.GetComponent<UIImageButton>().target.color;
		c.a = position == 1 ? 0f : 1f;
		buttonTextureMidSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (position != 1)
		{
			HidePanel(buttonTextureMidSelected);
		}
		else
		{
			ShowPanel(buttonTextureMidSelected);
		}
		
		c = buttonTextureLowSelected.GetComponent<UIImageButton>().target.color;
		c.a = position == 1 ? 0f : 1f;
		buttonTextureLowSelected.GetComponent<UIImageButton>().target.color = c;
		
		if (position != 2)
		{
			HidePanel(buttonTextureLowSelected);
		}
		else
		{
			ShowPanel(buttonTextureLowSelected);
		}
		
		// Stored only; UpButtonClicked passes it to QualitySettings when settings close.
		textureLevel = position;
	}
}
