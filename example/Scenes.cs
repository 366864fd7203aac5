/*
 * The engine's part that scene files would do: builds the two scenes in code under the indices the
 * scripts load (0 the main menu, 1 the game), sets the serialized fields as the engine's
 * deserializer would and wires the buttons. Art is blank: textures and clips are placeholders
 * named for what they show.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Register must run before the first frame. Each builder runs inside Engine.Frame with
/// Engine.Loading set, so no Awake runs until the whole scene is built and every field below is in
/// place.
/// </summary>
public static class Scenes {
    public static void Register () {
        // These indices are the ones SceneManager.LoadScene gets: 0 from the start and 1 for the
        // game.
        Engine.RegisterScene (0, MainMenu);
        Engine.RegisterScene (1, Game);
    }

    private static void MainMenu () {
        // The products are set before the panel is built, because the loop below makes one card
        // and one Buy button for each of them.
        NPSettings.Billing.Products = new[] {
            new BillingProduct { ProductIdentifier = "coffee", Name = "Кофе разработчику", Price = 0.99f },
            new BillingProduct { ProductIdentifier = "pizza", Name = "Пицца разработчику", Price = 4.99f }
        };
        // The creation order matters: Engine.PointerDown treats the last showing raycast image in
        // Engine.Objects as the topmost.
        var fade = Fade ();

        // Panels made inactive don't wake, since Awake waits until the object is active in the
        // hierarchy.
        var donation = Obj ("DonationPanel", active: false);
        var donationPanel = Add<DonationPanel> (donation, "_CanvasGroup", Group (donation, 0));
        for (var i = 0; i < NPSettings.Billing.Products.Length; i++) {
            var product = Obj ("Product" + (i + 1), donation);
            var card = Add<ProductCard> (product, "_ProductID", NPSettings.Billing.Products[i].ProductIdentifier, "_Description", Label (product));
            // The (Action) cast is needed because two method groups can't be joined with +. The
            // combined delegate runs card.OnBuy first, then donationPanel.Hide.
            Button ("Buy" + (i + 1), donation, (Action) card.OnBuy + donationPanel.Hide);
        }
        Button ("CloseDonation", donation, donationPanel.Hide);

        var settings = Obj ("SettingsPanel", active: false);
        var settingsPanel = Add<SettingsPanel> (settings, "_CanvasGroup", Group (settings, 0), "_VolumeSlider", Obj ("Volume", settings).AddComponent<Slider> ());
        Button ("CloseSettings", settings, settingsPanel.OnMainMenu);

        var menu = Add<MainScreenPanel> (Obj ("MainMenu"), "_FadePanel", fade, "_DonationPanel", donationPanel, "_SettingsPanel", settingsPanel);
        Button ("Play", menu.gameObject, menu.OnPlay);
        Button ("Donate", menu.gameObject, menu.OnDonation);
        Button ("Settings", menu.gameObject, menu.OnSettings);

        Sound ();
        Obj ("RateMyApp").AddComponent<RateMyAppAdvanced> ();
    }

    private static void Game () {
        var fade = Fade ();

        var board = Obj ("Board");
        board.AddComponent<AspectRatioFitter> ();
        // The nine anchors form a 3x3 grid. For example, i = 0 gives (-1, 1), i = 5 gives (1, 0)
        // and i = 8 gives (1, -1), since i / 3 is integer division.
        var anchors = new Transform[9];
        for (var i = 0; i < anchors.Length; i++) {
            anchors[i] = Obj ("Anchor" + i, board).transform;
            anchors[i].position = new Vector3 (i % 3 - 1, 1 - i / 3, 0);
        }
        var grid = Add<BoardGrid> (board, "_Anchors", anchors);

        // The chip template stays inactive. Instantiate copies it with its BackFace child and
        // remaps _BackFace to the copy's child, and the copy also keeps activeSelf false.
        var chip = Obj ("Chip", active: false);
        // PrintScreen reads the chip's face from this renderer and its back from the BackFace
        // child's renderer.
        chip.AddComponent<MeshRenderer> ();
        var chipPrefab = Add<Chip> (chip, "_MovingHeight", .5f, "_AnimTime", .3f, "_RotationCount", 2f,
            "_TelegramIcon", Art ("telegram"), "_RKNIcon", Art ("regulator"),
            "_CompanyIcons", new[] { Art ("amazon"), Art ("google"), Art ("microsoft") },
            "_BackFace", Obj ("BackFace", chip).AddComponent<MeshRenderer> (),
            "_MovingCurve", new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1)));

        var hud = Obj ("HUD");
        Add<MainPanel> (hud, "_Graph", Graph ("", hud), "_Timer", Picture (Obj ("Timer", hud)),
            "_Status", Status ("Internet", hud), "_VpnGraph", Vpn ("VPN", hud));
        var telegramStatus = Obj ("TelegramStatus", hud);
        Add<TelegramStatus> (telegramStatus, "_Text", Label (telegramStatus, "99%"));

        var alarm = Obj ("Alarm");
        Add<AlarmWidget> (alarm, "_Group", Group (alarm, 0), "_Image", Picture (alarm, 1, new Color (1, 0, 0)),
            "_AnimTime", 1f, "_Curve", new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, 1), new Keyframe (1, 0)));

        var popupWindow = Obj ("PopupWindow", active: false);
        // The background is a raycast target, so while this window shows, Engine.PointerDown hands
        // any chip tap to it instead.
        Picture (popupWindow, raycast: true);
        var popup = Add<PopupWindow> (popupWindow, "_Title", Label (Obj ("PopupTitle", popupWindow)), "_DescriptionText", Label (Obj ("PopupText", popupWindow)));
        // _Buttons is set after Add because the buttons need the popup's methods, which exist only
        // once the popup is made.
        Set (popup, "_Buttons", new[] { Button ("PopupOk", popupWindow, popup.OnOk), Button ("PopupCancel", popupWindow, popup.Close) });

        var scenarioWindow = Obj ("ScenarioWindow", active: false);
        Picture (scenarioWindow, raycast: true);
        var window = Add<ScenarioWindow> (scenarioWindow, "_Title", Label (Obj ("ScenarioTitle", scenarioWindow)),
            "_Description", Label (Obj ("ScenarioText", scenarioWindow)), "_OnOkText", Label (Obj ("OkText", scenarioWindow)),
            "_OnCancelText", Label (Obj ("CancelText", scenarioWindow)), "_Popup", popup);
        Button ("Ok", scenarioWindow, window.OnOk);
        Button ("Cancel", scenarioWindow, window.OnCancel);
        var scenarios = Add<ScenariosManager> (Obj ("Scenarios"), "_Window", window, "_TimeOnScenarios", 6f, "_Scenarios", new[] {
            NewScenario (Scenario.RewardType.Budget, "Проверка бюджета", "Счётная палата просит отчёт о расходах на блокировки.",
                "Отчитаться", "Отказать", "Отказ обошёлся дорого: бюджет урезан вдвое."),
            NewScenario (Scenario.RewardType.IP, "Жалоба бизнеса", "Банки жалуются, что вместе с Telegram у них перестали работать сервисы.",
                "Извиниться", "Не обращать внимания", "Суд обязал снять половину блокировок.")
        });

        var pauseWindow = Obj ("PauseWindow", active: false);
        var pause = Add<PauseWidget> (pauseWindow, "_CanvasGroup", Group (pauseWindow, 0), "_FadePanel", fade);
        Button ("Resume", pauseWindow, pause.OnBack);
        Button ("PauseMenu", pauseWindow, pause.OnMainMenu);

        var endScreen = Obj ("EndScreen", active: false);
        // The layout is 720x1280 units; times 1.5 that gives 1080x1920, which matches Screen's
        // starting size.
        var canvas = endScreen.AddComponent<Canvas> ();
        canvas.scaleFactor = 1.5f; // the 720x1280 layout fills the 1080x1920 screen
        // RectTransform is the only component type GameObject's constructor honours, so Capture
        // gets a rect for the capturer to measure.
        var capture = Obj ("Capture", endScreen, true, typeof (RectTransform));
        ((RectTransform) capture.transform).rect = new Rect (0, 0, 720, 1280);
        var end = Add<EndWidget> (endScreen, "_Title", Label (Obj ("EndTitle", endScreen)), "_Description", Label (Obj ("EndText", endScreen)),
            "_CanvasGroup", Group (endScreen, 0), "_Graph", Graph ("End", endScreen), "_Status", Status ("EndInternet", endScreen),
            "_VpnGraph", Vpn ("EndVPN", endScreen), "_Fade", fade, "_Popup", popup,
            "_Capturer", Add<UIWidgetCapturer> (capture, "_Canvas", canvas));
        Button ("Share", endScreen, end.OnShare);
        Button ("Restart", endScreen, end.OnRestart);
        Button ("Menu", endScreen, end.OnMainMenu);

        // The controller is made last so every reference it takes already exists. The window and
        // end screen were made before it, so they get it through Set afterwards.
        var controller = Add<MainController> (Obj ("Game"), "_ChipPrefab", chipPrefab, "_MaxSpeed", 5f,
            "_SpeedCurve", new AnimationCurve (new Keyframe (0, .4f), new Keyframe (1, 1)), "_ScenariosManager", scenarios,
            "_Grid", grid, "_FadePanel", fade, "_Pause", pause, "_EndGame", end);
        Set (window, "_MainController", controller);
        Set (end, "_MainController", controller);
        Button ("Pause", hud, controller.OnPauseButton);

        // Each scene needs its own sound object, because loading a scene unloads every object.
        Sound ();
    }

    /// <summary>
    /// A null parent leaves the object at the root. SetActive comes last, and while a scene loads
    /// it wakes nothing.
    /// </summary>
    private static GameObject Obj (string name, GameObject parent = null, bool active = true, params Type[] components) {
        var gameObject = new GameObject (name, components);
        gameObject.transform.SetParent (parent?.transform);
        gameObject.SetActive (active);
        return gameObject;
    }

    // Sets serialized fields, given as name and value pairs, as the deserializer does.
    private static T Set<T> (T component, params object[] fields) {
        // Fields come in name and value pairs and are looked up on the static type T as private
        // instance fields. A name that isn't found makes GetField return null, and SetValue then
        // throws; so does a value of the wrong type.
        for (var i = 0; i < fields.Length; i += 2)
            typeof (T).GetField ((string) fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue (component, fields[i + 1]);
        return component;
    }

    /// <summary>
    /// The component is attached before its fields are set. During loading, Attach wakes nothing,
    /// so Awake sees the fields filled.
    /// </summary>
    private static T Add<T> (GameObject gameObject, params object[] fields) where T : Component, new () {
        return Set (gameObject.AddComponent<T> (), fields);
    }

    /// <summary>
    /// A 1x1 texture stands for the art. Its name is what PrintScreen shows for a chip's face or
    /// back.
    /// </summary>
    private static Texture2D Art (string name) {
        return new Texture2D (1, 1) { name = name };
    }

    private static Text Label (GameObject gameObject, string text = "") {
        var label = gameObject.AddComponent<Text> ();
        label.text = text;
        return label;
    }

    // Backgrounds and the fade take the taps; the HUD lets them through.
    private static Image Picture (GameObject gameObject, float fill = 1, Color? color = null, bool raycast = false) {
        // The Image class makes raycastTarget true by default, so this helper turns it off unless
        // asked; only backgrounds and the fade then block taps.
        var image = gameObject.AddComponent<Image> ();
        image.fillAmount = fill;
        image.color = color ?? new Color (1, 1, 1);
        image.raycastTarget = raycast;
        return image;
    }

    private static CanvasGroup Group (GameObject gameObject, float alpha) {
        var group = gameObject.AddComponent<CanvasGroup> ();
        group.alpha = alpha;
        return group;
    }

    /// <summary>
    /// Each button is a child object named for the "click NAME" command, and its onClick is the
    /// given delegate.
    /// </summary>
    private static Button Button (string name, GameObject parent, Action onClick) {
        var button = Obj (name, parent).AddComponent<Button> ();
        button.onClick = onClick;
        return button;
    }

    /// <summary>
    /// The prefix keeps HUD and end-screen names apart, for example "IPGraph" and "EndIPGraph".
    /// Every fill starts at 0.
    /// </summary>
    private static IPCountGraph Graph (string prefix, GameObject parent) {
        var graph = Obj (prefix + "IPGraph", parent);
        return Add<IPCountGraph> (graph, "_IPCount", Picture (Obj (prefix + "IPTotal", graph), 0),
            "_CompanyIP", new[] { "Amazon", "Google", "Microsoft" }.Select (n => Picture (Obj (prefix + n, graph), 0)).ToArray ());
    }

    private static InternetStatus Status (string name, GameObject parent) {
        var status = Obj (name, parent);
        return Add<InternetStatus> (status, "_Text", Label (status, "100%"));
    }

    private static VPNGraph Vpn (string name, GameObject parent) {
        var vpn = Obj (name, parent);
        return Add<VPNGraph> (vpn, "_Image", Picture (vpn));
    }

    /// <summary>
    /// The fade is a full black image that takes taps.
    /// </summary>
    private static FadePanel Fade () {
        var fade = Obj ("Fade");
        return Add<FadePanel> (fade, "_Image", Picture (fade, 1, new Color (0, 0, 0), true));
    }

    /// <summary>
    /// The clips are named Alarm, Hit and Typing in that order, each an empty clip.
    /// </summary>
    private static void Sound () {
        var sound = Obj ("Sound");
        Add<SoundManager> (sound, "_Source", sound.AddComponent<AudioSource> (),
            "_SoundClips", new[] { "Alarm", "Hit", "Typing" }.Select (n => new AudioClip { name = n }).ToArray ());
    }

    /// <summary>
    /// This fills a Scenario in code, as a saved asset would. The last argument becomes the popup
    /// text.
    /// </summary>
    private static Scenario NewScenario (Scenario.RewardType type, string title, string description, string ok, string cancel, string popup) {
        var scenario = ScriptableObject.CreateInstance<Scenario> ();
        scenario.Type = type;
        scenario.Title = title;
        scenario.Description = description;
        scenario.OnOkText = ok;
        scenario.OnCancelText = cancel;
        scenario.PopupText = popup;
        return scenario;
    }
}
