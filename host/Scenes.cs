// The host's stand-in for the scene files: the build list, and what each scene holds, with
// every Inspector field of every controller set. Panels start hidden.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each scene is built in code when Engine loads its name: the builder creates every object, fills
/// the controllers' fields and registers widget handlers in Player.changed.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The strings are the names SceneManager.LoadScene is called with, for example My_Arcade_Mode
    /// from Player's level command.
    /// </summary>
    public static void Register()
    {
        Engine.Register("Boot", Boot);
        Engine.Register("0_Menu", Menu);
        Engine.Register("My_Arcade_Mode", Arcade);
        // These modes' controllers are not part of this project, so their scenes load empty.
        Engine.Register("My_Distance_Mode", () => { });
        Engine.Register("My_Time_Mode", () => { });
        Engine.Register("My_1V1_Mode", () => { });
    }

    /// <summary>Boots into the menu, as the first scene of the build would.</summary>
    public static void Start()
    {
        // Register comes first so that Engine can find the scene at index 0 and then 0_Menu.
        Register();
        Engine.LoadNow(0);
        // The named load is brought in by the first Frame, and the second gives the menu's scripts
        // their first frame, the same pairing Player.Do uses.
        SceneManager.LoadScene("0_Menu");
        Engine.Frame();
        Engine.Frame();
    }

    static void Boot()
    {
        new GameObject("IO", typeof(IO));
        // This GameManager is the first instance, so its Awake keeps it across the load of 0_Menu,
        // and the GameManager that Common builds in each later scene finds Instance set and
        // destroys itself.
        new GameObject("GameManager", typeof(GameManager));
    }

    /// <summary>
    /// Parent is set before localPosition, so position is relative to the parent; with a null
    /// parent the object stays at the root and position is its world position, zero by default.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position = default, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true, params Type[] components)
    {
        // RectTransform is added to whatever components the caller asks for, which marks the
        // object as UI for Player.Show; passing active false is how each panel here starts hidden.
        List<Type> types = new List<Type>(components) { typeof(RectTransform) };
        GameObject go = Make(name, parent, default, types.ToArray());
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent, true, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Text Popup(string name, Transform parent)
    {
        Text t = Label(name, parent);
        // The Transformer lets the label's scale, rotation and anchored position be tweened.
        t.gameObject.AddComponent<Transformer>();
        return t;
    }

    static T Widget<T>(string name, Transform parent, Action<T> changed = null) where T : Component
    {
        T w = Ui(name, parent, true, typeof(T)).GetComponent<T>();
        // Only widgets given a handler get an entry; the lambda reads w when it runs, after
        // Player.Set has written the new value, so a slider set to 0.7 already holds 0.7 when its
        // handler fires.
        if (changed != null)
            Player.changed[w] = () => changed(w);
        return w;
    }

    /// <summary>
    /// Length is given in samples at 44100 a second, mono and not streamed, so a 0.2 second clip
    /// has 8820 samples and a 90 second track 3969000.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Every scene gets its own camera, EventSystem, IO, GameManager and canvas root; only the
    /// arcade camera gets an AdaptiveCamera, which its Awake stores as AdaptiveCamera.instance. The
    /// root is a bare RectTransform of 1920 by 1080, later handed to canvasRect.
    /// </summary>
    static Canvas Common(bool arcadeCamera)
    {
        GameObject cam = Make("Main Camera", null, new Vector3(0f, 3f, -40f), typeof(Camera));
        // Tagged MainCamera, so Camera.main finds it.
        cam.tag = "MainCamera";
        if (arcadeCamera)
            cam.AddComponent<AdaptiveCamera>();
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("IO", typeof(IO));
        new GameObject("GameManager", typeof(GameManager));
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920f, 1080f);
        return new Canvas { camera = cam, root = canvas.transform };
    }

    /// <summary>
    /// Scenes' own pair of camera and canvas root; inside Scenes this name hides
    /// UnityEngine.Canvas, so no Unity Canvas component is made by Common.
    /// </summary>
    class Canvas
    {
        public GameObject camera;
        public Transform root;
    }

    static void Sound(Transform settings)
    {
        // The SoundController sits at the scene root with one music source and three effect
        // sources as children, while its two volume sliders go under settings, so they show only
        // with that panel: PanelSettings in the menu, PanelPause in the arcade.
        GameObject go = new GameObject("SoundController");
        SoundController s = go.AddComponent<SoundController>();
        s.musicSource = Make("Music", go.transform, default, typeof(AudioSource)).GetComponent<AudioSource>();
        s.soundSources = new AudioSource[3];
        for (int i = 0; i < s.soundSources.Length; i++)
            s.soundSources[i] = Make("Sound" + (i + 1), go.transform, default, typeof(AudioSource)).GetComponent<AudioSource>();
        s.UIButton = Clip("ui_button", 0.2f);
        s.arrowShots = new[] { Clip("arrow_shot_1", 0.5f), Clip("arrow_shot_2", 0.5f) };
        s.arrowHitTarget = Clip("arrow_hit_target", 0.5f);
        s.arrowHitGround = Clip("arrow_hit_ground", 0.5f);
        s.arrowHitPole = Clip("arrow_hit_pole", 0.5f);
        s.bowString = Clip("bow_string", 0.5f);
        s.hitTarget = Clip("hit_target", 0.5f);
        s.hitBullsEye = Clip("hit_bulls_eye", 0.5f);
        s.bonusOpen = Clip("bonus_open", 1f);
        s.newRecord = Clip("new_record", 1f);
        s.gameOver = Clip("game_over", 2f);
        s.applausesound = Clip("applause", 2f);
        s.wonapplause = Clip("won_applause", 3f);
        s.error_sound = Clip("error", 0.5f);
        s.reward_sound = Clip("reward", 1f);
        s.tracks = new[] { Clip("track_1", 90f), Clip("track_2", 120f), Clip("track_3", 100f) };
        // Each slider's handler passes its new value straight to the matching setter.
        s.musicVolumeSlider = Widget<Slider>("MusicVolume", settings, w => s.SetMusicVolume(w.value));
        s.soundVolumeSlider = Widget<Slider>("SoundVolume", settings, w => s.SetSoundVolume(w.value));
    }

    static void Menu()
    {
        // The menu camera gets no AdaptiveCamera.
        Canvas c = Common(false);
        GameObject env = Engine.Asset(() =>
        {
            GameObject e = new GameObject("Environment");
            Make("Ground", e.transform);
            Make("Trees", e.transform, new Vector3(0f, 0f, 20f));
            return e;
        });
        MenuController m = new GameObject("MenuController", typeof(MenuController)).GetComponent<MenuController>();
        m.main_env = env;
        m.Env_Point = Make("Env_Point", null, new Vector3(0f, -2f, 10f)).transform;
        m.Env_Point.eulerAngles = new Vector3(0f, 30f, 0f);

        // MainMenu is the only panel of the menu left active; every other one is made with active
        // false.
        Transform main = Ui("MainMenu", c.root).transform;
        m.Player_Name_Text = Label("PlayerName", main);
        m.Total_Coins = Label("TotalCoins", main);
        m.Player_Best_Distance = Label("BestDistance", main);
        m.Player_Best_Score = Label("BestScore", main);
        m.RemoveAdsButton = Widget<Button>("RemoveAdsButton", main);
        // The label is a child of the button, so Show prints the button and, one level deeper, its
        // text.
        m.RemoveAdsButtonText = Label("Text", m.RemoveAdsButton.transform, "Remove Ads");

        m.panelSettings = Ui("PanelSettings", c.root, false);
        m.sensivitySlider = Widget<Slider>("Sensitivity", m.panelSettings.transform, w => m.UpdateSensivitySlider());
        Sound(m.panelSettings.transform);

        m.ProfileScreen = Ui("ProfileScreen", c.root, false);
        m.Plyer_Input = Widget<InputField>("NameInput", m.ProfileScreen.transform);
        m.Country_Flag_DragDrop = Widget<Dropdown>("CountryFlag", m.ProfileScreen.transform);
        // These two fields take the buttons' GameObjects, not the Button components.
        m.Btn_Save_Profile = Widget<Button>("Save", m.ProfileScreen.transform).gameObject;
        m.Btn_Back_Profile = Widget<Button>("Back", m.ProfileScreen.transform).gameObject;

        m.QuitScreen = Ui("QuitScreen", c.root, false);
        Label("Question", m.QuitScreen.transform, "Quit the game?");
        m.Panel_Bonus = Ui("Panel_Bonus", c.root, false);
        m.Panel_Levels = Ui("Panel_Levels", c.root, false);
        for (int i = 1; i <= 25; i++)
            Widget<Button>("Level" + i, m.Panel_Levels.transform);
        m.Panel_Shop = Ui("Panel_Shop", c.root, false);
        m.PanelServices = Ui("PanelServices", c.root, false);
        m.Daily_Reward_Panel = Ui("Daily_Reward_Panel", c.root, false);
        m.Loading_Screen = Ui("Loading_Screen", c.root, false);
        Label("Text", m.Loading_Screen.transform, "Loading...");

        m.TermsPanel = Ui("TermsPanel", c.root, false);
        m.TermsToggle = Widget<Toggle>("TermsToggle", m.TermsPanel.transform);
        m.Agreed_Button = Widget<Button>("Agree", m.TermsPanel.transform);
        m.Tutorial_Panel = Ui("Tutorial_Panel", c.root, false);
        Label("Text", m.Tutorial_Panel.transform, "Drag back from the bow and release to shoot");
        // The skip button hangs off the canvas root, not the tutorial panel, so hiding the panel
        // does not hide it; Widget creates it active, hence the explicit SetActive(false).
        m.Tutorial_Skip_Button = Widget<Button>("SkipTutorial", c.root).gameObject;
        m.Tutorial_Skip_Button.SetActive(false);

        m.AdsPurchasePanel = Ui("AdsPurchasePanel", c.root, false);
        m.SuccessAdsPanel = Ui("SuccessAdsPanel", c.root, false);
        m.FailAdsPanel = Ui("FailAdsPanel", c.root, false);

        // The GameController that MenuController requires points at the menu's own UI.
        GameController g = m.GetComponent<GameController>();
        // GameUI is the main menu itself, so whatever GameController does to its game UI acts on
        // MainMenu.
        g.GameUI = main.gameObject;
        g.PanelPause = Ui("PanelPause", c.root, false);
        g.PanelComplete = Ui("PanelComplete", c.root, false);
        g.DebugButtonsPanel = Ui("DebugButtonsPanel", c.root, false);
        g.Panel_Success = Ui("Panel_Success", c.root, false);
        g.Panel_Fail = Ui("Panel_Fail", c.root, false);
        g.RatePanel = Ui("RatePanel", c.root, false);
        g.Good_Job_Text = Label("GoodJob", g.Panel_Success.transform);
        // Both controllers hold the same slider, and its only registered handler, from the
        // Sensitivity widget above, calls MenuController's UpdateSensivitySlider, not
        // GameController's.
        g.sensivitySlider = m.sensivitySlider;
        g.Player_Name = m.Player_Name_Text;
        // The same 1920 by 1080 root that Common built.
        g.canvasRect = (RectTransform)c.root;
    }

    static void Arcade()
    {
        Canvas c = Common(true);

        // Centred at y -0.5 with a height of 1, the box's top face lies at y 0; it spans 400 along
        // x, which covers the flight from the bow at x 40 to the target at x 0, and 60 along z.
        GameObject ground = Make("Ground", null, new Vector3(0f, -0.5f, 0f), typeof(BoxCollider));
        ground.GetComponent<BoxCollider>().size = new Vector3(400f, 1f, 60f);
        // A full draw pulls the arrow 0.49 across, so the bow stands that far off the target's line.
        BoxCollider spawn = Make("SpawnPoint", null, new Vector3(40f, 2f, 0.49f), typeof(BoxCollider)).GetComponent<BoxCollider>();
        // The spawn area only marks where arrows appear; it must not stop them.
        spawn.enabled = false;

        // The target's up axis faces the archer: its local x is up and local z across.
        GameObject target = Make("Target", null, new Vector3(0f, 3f, 0f), typeof(Target), typeof(Animator));
        // A 90 degree turn about z sends local x to world up and local y along world x, so each
        // face's thin side lies along the line of flight.
        target.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        GameObject[] faces = new GameObject[3];
        string[] faceNames = { "Target_Board", "Target_Pole", "Target_stand" };
        for (int i = 0; i < faces.Length; i++)
        {
            faces[i] = Make(faceNames[i], target.transform, default, typeof(BoxCollider));
            // With identity local rotation each face takes the target's turn, and all three share
            // the target's centre and size.
            faces[i].transform.localRotation = Quaternion.identity;
            // Turned that way, a 4 by 0.4 by 4 box is 4 tall in world y, so bounds.extents.y is 2,
            // the radius Arrow scores against: a hit 0.5 from the centre scores 10 - floor(10 *
            // 0.5 / 2) = 8, and one 2 or more out scores 1.
            faces[i].GetComponent<BoxCollider>().size = new Vector3(4f, 0.4f, 4f);
            // All three faces start inactive, so their colliders take no hits until a script
            // switches one on.
            faces[i].SetActive(false);
        }

        // The bow takes the spawn point's world position, (40, 2, 0.49), as a copy; it is not
        // parented to the spawn.
        GameObject bow = Make("Bow", null, spawn.transform.position, typeof(Animator));
        Make("Limb_Top", bow.transform, new Vector3(0f, 1f, 0f), typeof(HingeJoint));
        Make("Limb_Bottom", bow.transform, new Vector3(0f, -1f, 0f), typeof(HingeJoint));

        Shooter s = new GameObject("Shooter", typeof(Shooter)).GetComponent<Shooter>();
        s.Bow = bow;
        s.BowString = Make("BowString", bow.transform, default, typeof(LineRenderer)).GetComponent<LineRenderer>();
        // The string ends at plus and minus 1.5 sit beyond the limbs at plus and minus 1.
        s.BowStringStart = Make("StringStart", bow.transform, new Vector3(0f, 1.5f, 0f)).transform;
        s.BowStringEnd = Make("StringEnd", bow.transform, new Vector3(0f, -1.5f, 0f)).transform;
        s.Selected_Bow1 = Make("Bow1", bow.transform);
        s.Selected_Bow2 = Make("Bow2", bow.transform);
        s.Selected_Bow3 = Make("Bow3", bow.transform);
        s.TPV_CrossHair = Make("TPV_CrossHair", null);
        Make("CrossHairSprite", s.TPV_CrossHair.transform, default, typeof(SpriteRenderer));
        // The third-person crosshair starts hidden at the scene root; the first-person one below
        // lives on the camera.
        s.TPV_CrossHair.SetActive(false);
        // Turned half a turn, so the crosshair pushed along its -z goes out in front of the camera.
        GameObject holder = Make("FPV_Holder", c.camera.transform);
        holder.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        s.FPV_CrossHair = Make("FPV_CrossHair", holder.transform, default, typeof(SpriteRenderer));
        s.ExtendedCrosshairPrefab = Engine.Asset(() => new GameObject("Dot", typeof(SpriteRenderer)));
        s.ArrowPrefab = Engine.Asset(() =>
        {
            // The tip is the arrow's origin; the nock lies behind it along its forward axis.
            GameObject a = new GameObject("Arrow", typeof(Rigidbody), typeof(Arrow), typeof(AudioSource));
            GameObject body = Make("Body", a.transform);
            GameObject tip = Make("Tip", body.transform);
            Make("HitMarker", tip.transform);
            // With the tip at the origin, the shaft's centre is 0.8 behind it and the nock 1.6, so
            // the arrow is 1.6 long; the particle object sits level with the nock.
            Make("Shaft", body.transform, new Vector3(0f, 0f, -0.8f));
            Make("Nock", body.transform, new Vector3(0f, 0f, -1.6f));
            Make("Particle", a.transform, new Vector3(0f, 0f, -1.6f));
            return a;
        });

        // GetComponent<GameController> below relies on ControllerArcade bringing a GameController
        // onto the same object, as MenuController does in the menu.
        GameObject controller = new GameObject("GameController", typeof(ControllerArcade));
        ControllerArcade a = controller.GetComponent<ControllerArcade>();
        GameController g = controller.GetComponent<GameController>();
        // Both controllers share the one Shooter.
        a.shooter = g.shooter = s;
        // target and Animatedtarget are the same object.
        a.target = a.Animatedtarget = target;
        // ControllerArcade gets the spawn box disabled above, and the ground as its dead collider.
        a.spawnCollider = spawn;
        a.deadcollider = ground;
        a.Target_Board = faces[0];
        a.Target_Pole = faces[1];
        a.Target_stand = faces[2];
        // These controllers carry only a name.
        a.Anim_Up_Down = new RuntimeAnimatorController { name = "Anim_Up_Down" };
        a.Anim_Side_Pose = new RuntimeAnimatorController { name = "Anim_Side_Pose" };
        a.Anim_Front_Back = new RuntimeAnimatorController { name = "Anim_Front_Back" };
        a.VoiceName = "English";
        // Five colours in the order of the sector sprites built below: white, black, blue, red,
        // yellow.
        a.colors = new[] { Color.white, new Color(0f, 0f, 0f), new Color(0f, 0f, 1f), new Color(1f, 0f, 0f), new Color(1f, 1f, 0f) };
        // An empty array, not null.
        a.LevelsData = new GameObject[0];

        g.canvasRect = (RectTransform)c.root;
        // Unlike the menu's, this game UI starts hidden, as does the start panel.
        g.GameUI = Ui("GameUI", c.root, false);
        Transform ui = g.GameUI.transform;
        Label("ArrowsLabel", ui, "Arrows");
        a.arrowsCountTxt = Label("ArrowsCount", ui);
        Label("ScoreLabel", ui, "Score");
        a.scoreTxt = Label("Score", ui);
        a.bestScoreTxt = Label("BestScore", ui);
        Label("RequiredLabel", ui, "Required");
        a.Required_Score_Text = Label("RequiredScore", ui);
        g.Player_Name = Label("PlayerName", ui);
        g.sensivitySlider = Widget<Slider>("Sensitivity", ui, w => g.UpdateSensivitySlider());
        // The FPS counter is a label with HUDFPS attached.
        Label("FPS", ui).gameObject.AddComponent<HUDFPS>();
        a.arrowIcon = Ui("ArrowIcon", ui, true, typeof(Image));
        a.aimLamps = new Image[3];
        a.targetLamps = new Image[3];
        // Three aim lamps and three target lamps, built as Image widgets with no handler.
        for (int i = 0; i < 3; i++)
        {
            a.aimLamps[i] = Widget<Image>("AimLamp" + (i + 1), ui);
            a.targetLamps[i] = Widget<Image>("TargetLamp" + (i + 1), ui);
        }
        a.bonusAimIcon = Widget<Image>("BonusAimIcon", ui);
        a.bonusTargetIcon = Widget<Image>("BonusTargetIcon", ui);
        a.sectorSprites = new List<Image>();
        foreach (string ring in new[] { "white", "black", "blue", "red", "yellow" })
        {
            Image sector = Widget<Image>("Sector_" + ring, ui);
            // Each sector Image gets a Transformer so it can be tweened; index i of sectorSprites
            // matches colors[i].
            sector.gameObject.AddComponent<Transformer>();
            a.sectorSprites.Add(sector);
        }
        a.pop_t_comboScore = Popup("ComboScore", ui);
        a.pop_t_targetScore = Popup("TargetScore", ui);
        a.pop_t_arrow = Popup("ArrowPopup", ui);
        a.pop_t_aim = Popup("AimPopup", ui);
        a.pop_t_big_target = Popup("BigTargetPopup", ui);
        GameObject hitPanel = Ui("HitPointPanel", ui);
        // HitPoint starts hidden inside a panel that is shown, and carries an Image and a
        // Transformer.
        a.hitPointUI = Ui("HitPoint", hitPanel.transform, false, typeof(Image), typeof(Transformer));
        a.Wind_Img = new[] { Ui("Wind1", ui, false), Ui("Wind2", ui, false), Ui("Wind3", ui, false) };
        // Of the three shooter hints only the touch text starts shown.
        s.Touch_Text = Label("TouchText", ui, "Touch and drag to shoot").gameObject;
        s.Stop_Play_Image = Ui("StopPlayImage", ui, false);
        s.HandImage = Ui("HandImage", ui, false);

        a.PanelStart = Ui("PanelStart", c.root, false);
        a.Objective_Title_Text = Label("ObjectiveTitle", a.PanelStart.transform);
        a.Arcade_Starting_Text = Label("StartingText", a.PanelStart.transform, "Reach the required score before your arrows run out");
        a.Play_Button = Widget<Button>("Play", a.PanelStart.transform).gameObject;
        // The Play button is hidden on top of its panel being hidden.
        a.Play_Button.SetActive(false);

        g.PanelPause = Ui("PanelPause", c.root, false);
        // Here the volume sliders go on the pause panel.
        Sound(g.PanelPause.transform);
        g.PanelComplete = Ui("PanelComplete", c.root, false);
        // The final score label lives in PanelComplete.
        a.FinalScoreValue = Label("FinalScore", g.PanelComplete.transform);
        g.DebugButtonsPanel = Ui("DebugButtonsPanel", c.root, false);
        g.Panel_Success = Ui("Panel_Success", c.root, false);
        g.Good_Job_Text = Label("GoodJob", g.Panel_Success.transform);
        g.Panel_Fail = Ui("Panel_Fail", c.root, false);
        Label("Text", g.Panel_Fail.transform, "Level Failed");
        g.RatePanel = Ui("RatePanel", c.root, false);
    }
}
