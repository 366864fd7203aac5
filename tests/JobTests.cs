/*
 * One short test for each job of the game, through the scenes the start builds, then the rules the
 * jobs rest on. Engine state is static, so the tests run one at a time.
 */
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests {
    /// <summary>
    /// Simulated seconds per Engine.Frame call; RunUntil counts time in these steps, so its 10
    /// second default is about 300 frames.
    /// </summary>
    private const float Frame = 1f / 30;

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. The fixed seed
    /// makes the order in which chips rise the same on every run. The 1080 by 1920 screen is the
    /// size that Job17 and Job18 start from. Scenes are registered here so that Load can find them
    /// by index.
    /// </summary>
    public JobTests () {
        // Settings is static: each test starts at a first launch's volume.
        Settings.Volume = 1;
        Engine.Reset ();
        Random.InitState (2);
        Screen.width = 1080;
        Screen.height = 1920;
        Scenes.Register ();
    }

    /// <summary>
    /// Unity finishes LoadScene on the next frame, so one frame is run here before any test calls
    /// Find on the new scene's objects.
    /// </summary>
    private static void Load (int scene) {
        SceneManager.LoadScene (scene);
        Engine.Frame (Frame);
    }

    /// <summary>
    /// Asserts that the engine took the click, with the button's name as the failure message, then
    /// runs one frame so the handler's effects can be seen.
    /// </summary>
    private static void Click (string button) {
        Assert.True (Engine.Click (button), button);
        Engine.Frame (Frame);
    }

    /// <summary>
    /// Escape is the key the engine treats as the device's back button.
    /// </summary>
    private static void Key () {
        Engine.PressKey (KeyCode.Escape);
        Engine.Frame (Frame);
    }

    private static T Get<T> (string name) {
        return Engine.Find (name).GetComponent<T> ();
    }

    private static string Text (string name) {
        return Get<Text> (name).text;
    }

    /// <summary>
    /// Uses activeInHierarchy, so an object whose parent is inactive counts as hidden even if it is
    /// active itself.
    /// </summary>
    private static bool Showing (string name) {
        return Engine.Find (name).activeInHierarchy;
    }

    /// <summary>
    /// Only valid once the game scene is loaded, because it looks up that scene's MainController.
    /// </summary>
    private static Player Player {
        get { return Object.FindObjectOfType<MainController> ().Player; }
    }

    /// <summary>
    /// Checks done before each frame and stops at whichever comes first, done or the time limit.
    /// done is called once more at the end, so a condition met on the last frame still counts as
    /// success.
    /// </summary>
    private static bool RunUntil (System.Func<bool> done, float seconds = 10) {
        for (var time = 0f; time < seconds && !done (); time += Frame)
            Engine.Frame (Frame);
        return done ();
    }

    // The game scene, faded in, with the first scenario closed by OK.
    private static void StartGame () {
        Load (1);
        Engine.Run (.5f);
        Click ("Ok");
    }

    // Runs the game, closing scenarios with OK, until done.
    private static bool PlayUntil (System.Func<bool> done) {
        // Clicks Ok on every frame and ignores whether the click was taken, because most frames
        // have no scenario open. The 60 second limit is longer than the game runs before it ends
        // in these tests.
        return RunUntil (() => {
            Engine.Click ("Ok");
            return done ();
        }, 60);
    }

    private static void PlayToEnd () {
        // Waits until the end screen is active and has fully faded in (alpha exactly 1), so its
        // texts are final when a test reads them.
        Assert.True (PlayUntil (() => Showing ("EndScreen") && Get<CanvasGroup> ("EndScreen").alpha == 1));
    }

    /// <summary>
    /// The ?. makes a chip without a texture return null, so comparing it to a face name is false
    /// rather than an error.
    /// </summary>
    private static string Face (Chip chip) {
        return chip.GetComponent<MeshRenderer> ().material.mainTexture?.name;
    }

    private static Chip[] Chips () {
        // Inactive objects are skipped, and so are objects that carry no Chip component.
        return Engine.Objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Chip> ()).Where (c => c != null).ToArray ();
    }

    /// <summary>
    /// The lambda stores the match in chip as a side effect, which lets the chip found on the last
    /// frame be returned. Fails if no chip with that face becomes Active within 60 seconds.
    /// </summary>
    private static Chip Rising (string face) {
        Chip chip = null;
        Assert.True (PlayUntil (() => (chip = Chips ().FirstOrDefault (c => c.CurrentState == Chip.State.Active && Face (c) == face)) != null));
        return chip;
    }

    [Fact]
    public void Job01_MenuInitialisesAdsOnceAndFadesIn () {
        Load (0);
        Engine.Run (.5f);
        Assert.True (Advertisement.isInitialized);
        Assert.False (Showing ("Fade"));
        Engine.Output.Clear ();
        Load (0);
        Assert.DoesNotContain (Engine.Output, line => line.StartsWith ("ads:"));
    }

    [Fact]
    public void Job02_PlayFadesOutAndLoadsTheGame () {
        // At 0.2 seconds the fade is partly in (alpha above 0). By 0.5 seconds the game scene has
        // replaced the menu.
        Load (0);
        Engine.Run (.5f);
        Click ("Play");
        Engine.Run (.2f);
        Assert.True (Get<Image> ("Fade").color.a > 0);
        Engine.Run (.3f);
        Assert.NotNull (Object.FindObjectOfType<MainController> ());
    }

    [Fact]
    public void Job03_BackKeyToastsTwiceThenQuitsWithinASecond () {
        Load (0);
        Key ();
        Key ();
        Engine.Run (1.2f);
        Key ();
        Assert.False (Engine.HasQuit);
        Key ();
        Key ();
        Assert.True (Engine.HasQuit);
        Assert.Equal (new[] { 2, 1, 2, 1 }.Select (n => "toast: Для выхода нажмите ещё " + n + " раза"), Engine.Output.Where (l => l.StartsWith ("toast")));
    }

    [Fact]
    public void Job04_VolumeSetsTheSourceAndIsSavedOnClose () {
        // Settings, loaded anew with nothing saved, as at a first launch.
        var firstLaunch = new AssemblyLoadContext ("FirstLaunch").LoadFromAssemblyPath (typeof (Settings).Assembly.Location);
        Assert.Equal (1f, firstLaunch.GetType ("Settings").GetProperty ("Volume").GetValue (null));
        Load (0);
        Click ("Settings");
        Engine.Run (.5f);
        // Setting the slider from code followed by one frame is enough for the sound source to
        // take the new volume. The sound log formats the volume to two decimals.
        Get<Slider> ("Volume").value = .3f;
        Engine.Frame (Frame);
        Assert.Equal (.3f, Get<AudioSource> ("Sound").volume);
        SoundManager.Instance.PlaySound (SoundManager.Sounds.Hit);
        Assert.Contains ("sound: Hit at volume 0.30", Engine.Output);
        // Closing the panel writes the volume to PlayerPrefs.txt. The next menu load reads it back
        // into the slider.
        Click ("CloseSettings");
        Engine.Run (.5f);
        Assert.False (Showing ("SettingsPanel"));
        Assert.Contains ("Volume=0.3", File.ReadAllLines ("PlayerPrefs.txt"));
        Load (0);
        Click ("Settings");
        Engine.Frame (Frame);
        Assert.Equal (.3f, Get<Slider> ("Volume").value);
    }

    [Fact]
    public void Job05_DonationCardsArePricedAndBuyIsUnpaid () {
        Load (0);
        Click ("Donate");
        Engine.Run (.5f);
        Assert.Equal ("Кофе разработчику - 0.99 ₽", Text ("Product1"));
        Assert.Equal ("Пицца разработчику - 4.99 ₽", Text ("Product2"));
        Click ("Buy1");
        Assert.Contains (Engine.Output, l => l.StartsWith ("billing: Кофе разработчику not paid"));
        Engine.Run (.5f);
        Assert.False (Showing ("DonationPanel"));
    }

    [Fact]
    public void Job06_RateMyAppShowsTheComponentsMessage () {
        Load (0);
        NPBinding.Utility.RateMyApp.AskForReview ();
        Assert.Contains ("rate dialog: My own localised message", Engine.Output);
    }

    [Fact]
    public void Job07_GameStartsWithNineChipsOnTheAnchorsAndTheFirstScenario () {
        Load (1);
        Assert.Equal (Enumerable.Range (0, 9).Select (i => Engine.Find ("Anchor" + i).transform.position), Chips ().Select (c => c.transform.position));
        Engine.Run (.5f);
        Assert.False (Showing ("Fade"));
        Assert.Equal ("Проверка бюджета", Text ("ScenarioTitle"));
    }

    [Fact]
    public void Job08_ChipsRiseAndSinkBackWhenNotTapped () {
        StartGame ();
        var chip = Rising ("telegram");
        Assert.True (RunUntil (() => chip.transform.position.y > chip.StartPosition.y));
        Assert.True (RunUntil (() => chip.CurrentState == Chip.State.Free));
        Assert.Equal (chip.StartPosition.y, chip.transform.position.y);
    }

    [Fact]
    public void Job09_TappingATelegramChipScores () {
        StartGame ();
        var chip = Rising ("telegram");
        var time = Player.TimeToLose;
        Engine.PointerDown (chip.gameObject);
        Assert.Equal (1, Player.CurrentScore);
        Assert.Equal (1, Player.CompanyScore.Sum ());
        Assert.True (Player.TimeToLose > time);
        Assert.Contains ("sound: Hit at volume 1.00", Engine.Output);
        Assert.Equal (1, PlayerPrefs.GetInt ("MaxScore"));
        Assert.Equal (1 / 550f, Get<Image> ("IPTotal").fillAmount);
        Assert.True (RunUntil (() => chip.transform.rotation.eulerAngles.x == 180));
        Assert.True (RunUntil (() => chip.CurrentState == Chip.State.Free));
    }

    [Fact]
    public void Job10_TappingARegulatorChipSetsOffTheAlarm () {
        StartGame ();
        var chip = Rising ("regulator");
        Engine.PointerDown (chip.gameObject);
        Assert.Equal (0, Player.CurrentScore);
        Assert.Contains ("vibrate", Engine.Output);
        Assert.Contains ("sound: Alarm at volume 1.00", Engine.Output);
        Engine.Run (.5f);
        Assert.True (Get<CanvasGroup> ("Alarm").alpha > .5f);
        Engine.PointerDown (Chips ()[0].gameObject);
        Assert.Contains ("tap taken by Alarm", Engine.Output);
        Engine.Run (.6f);
        Assert.Equal (0, Get<CanvasGroup> ("Alarm").alpha);
        Assert.False (Get<Image> ("Alarm").raycastTarget);
    }

    [Fact]
    public void Job11_HudFollowsTimeAndScore () {
        StartGame ();
        Get<Text> ("TelegramStatus").text = "";
        Engine.Run (2.6f);
        Assert.Matches ("^9[2-9]%$", Text ("TelegramStatus"));
        Assert.True (Get<Image> ("Timer").fillAmount < 1);
        Assert.True (Get<Image> ("Timer").color.b < 163f / 255);
        Player.AddPoints (2, Chip.Company.Google);
        Assert.Equal (1 / 550f, Get<Image> ("Google").fillAmount);
        Assert.Equal ("99%", Text ("Internet"));
        Assert.Equal (549 / 550f, Get<Image> ("VPN").fillAmount);
    }

    [Fact]
    public void Job12_ScenarioTypesOutAndCancelAppliesThePenalty () {
        Load (1);
        Engine.Run (.5f);
        Assert.True (MainController.IsGamePaused);
        Assert.Equal ("Отчитаться", Text ("OkText"));
        Assert.Equal ("Отказать", Text ("CancelText"));
        Assert.Contains ("sound: Typing at volume 1.00", Engine.Output);
        Assert.NotEqual ("Счётная палата просит отчёт о расходах на блокировки.", Text ("ScenarioText"));
        Engine.Run (3);
        Assert.Equal ("Счётная палата просит отчёт о расходах на блокировки.", Text ("ScenarioText"));
        Click ("Cancel");
        Assert.Equal (Player.MaxTime / 2, Player.TimeToLose);
        Assert.Contains ("sound: Sound's source stops", Engine.Output);
        Assert.False (Showing ("ScenarioWindow"));
        Assert.Equal ("Отказ обошёлся дорого: бюджет урезан вдвое.", Text ("PopupText"));
        Assert.False (Showing ("PopupCancel"));
        Assert.True (MainController.IsGamePaused);
        Click ("PopupOk");
        Assert.False (Showing ("PopupWindow"));
        Assert.False (MainController.IsGamePaused);
    }

    [Fact]
    public void Job13_PauseResumeAndMenu () {
        StartGame ();
        Click ("Pause");
        Engine.Run (1);
        Assert.True (Showing ("PauseWindow"));
        Assert.True (MainController.IsGamePaused);
        Click ("Resume");
        Engine.Run (1);
        Assert.False (Showing ("PauseWindow"));
        Assert.False (MainController.IsGamePaused);
        Click ("Pause");
        Engine.Run (1);
        Click ("PauseMenu");
        Engine.Run (1);
        Assert.NotNull (Object.FindObjectOfType<MainScreenPanel> ());
    }

    [Fact]
    public void Job14_TimeRunningOutEndsTheGame () {
        StartGame ();
        PlayToEnd ();
        Assert.Equal ("Вы не заблокировали Telegram!", Text ("EndTitle"));
        Assert.StartsWith ("Вы решили поступить умнее", Text ("EndText"));
        Assert.Equal ("100%", Text ("EndInternet"));
        Assert.Equal (1, PlayerPrefs.GetInt ("GameCount"));
    }

    [Fact]
    public void Job15_ShareSendsTextLinkAndScreenshot () {
        StartGame ();
        PlayToEnd ();
        Click ("Share");
        Assert.Contains ("share: Было принято решение не проводить бессмысленные блокировки. #блокировка #telegram #telegramживи"
            + " | http://play.google.com/store/apps/details?id=com.garteno.telegram_game | screenshot attached", Engine.Output);
    }

    [Fact]
    public void Job16_RestartAndMenuFromTheEndScreen () {
        StartGame ();
        PlayToEnd ();
        Click ("Restart");
        Engine.Run (1);
        Assert.Equal ("Проверка бюджета", Text ("ScenarioTitle"));
        Assert.Equal (0, Player.CurrentScore);
        Click ("Ok");
        PlayToEnd ();
        Click ("Menu");
        Engine.Run (1);
        Assert.NotNull (Object.FindObjectOfType<MainScreenPanel> ());
        // As after a fresh start, the back-key window runs out in a second.
        Key ();
        Engine.Run (1.2f);
        Key ();
        Assert.Equal (2, Engine.Output.Count (l => l.EndsWith ("ещё 2 раза")));
        Assert.False (Engine.HasQuit);
    }

    [Fact]
    public void Job17_WideScreensScaleTheBoardDown () {
        Load (1);
        Assert.Equal (1, Engine.Find ("Board").transform.localScale.x);
        Screen.width = 1440;
        Engine.Frame (Frame);
        Assert.Equal (.75f, Engine.Find ("Board").transform.localScale.x);
    }

    [Fact]
    public void Job18_CaptureHandsOverATextureAfterTheFrame () {
        Load (1);
        Engine.Find ("EndScreen").SetActive (true);
        Texture2D texture = null;
        Get<UIWidgetCapturer> ("Capture").Capture (t => texture = t);
        Assert.Null (texture);
        Engine.Frame (Frame);
        Assert.Equal (1080, texture.width);
        Assert.Equal (1920, texture.height);
    }

    [Fact]
    public void PlayerRules_TimeScoreBestAndPenalties () {
        Load (1);
        PlayerPrefs.SetInt ("MaxScore", 2);
        var player = new Player ();
        bool? isWin = null;
        player.OnGameEnd += win => isWin = win;
        player.AddPoints (1, Chip.Company.Amazon);
        Assert.Equal (Player.MaxTime, player.TimeToLose);
        Assert.Equal (2, PlayerPrefs.GetInt ("MaxScore"));
        player.AddPoints (1, Chip.Company.Amazon);
        player.AddPoints (1, Chip.Company.Amazon);
        Assert.Equal (3, PlayerPrefs.GetInt ("MaxScore"));
        Assert.Equal (3, player.GetCompanyScore (Chip.Company.Amazon));
        player.ScorePenalty ();
        Assert.Equal (1, player.CurrentScore);
        player.BudgetPenalty ();
        Assert.Equal (Player.MaxTime / 2, player.TimeToLose);
        player.Update (5 * 1.2f);
        Assert.False (isWin);
        Assert.True (MainController.IsGamePaused);
        for (var i = 1; i < Player.MaxScore; i++)
            player.AddPoints (1, Chip.Company.Google);
        Assert.True (isWin);
    }

    [Fact]
    public void ChipsAreAllRegulatorsAtHighSpeed () {
        Load (1);
        foreach (var field in new[] { "_MaxSpeed", "_Speed" })
            typeof (MainController).GetField (field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue (Object.FindObjectOfType<MainController> (), 50f);
        Engine.Run (.5f);
        Click ("Ok");
        Engine.Run (.5f);
        Assert.Contains (Chips (), c => c.CurrentState == Chip.State.Active);
        Assert.All (Chips ().Where (c => c.CurrentState == Chip.State.Active), c => Assert.Equal ("regulator", Face (c)));
    }

    [Fact]
    public void ScenariosComeFirstAtOnceThenSpreadOverTheTime () {
        StartGame ();
        Engine.Run (2.8f);
        Assert.False (Showing ("ScenarioWindow"));
        Engine.Run (.4f);
        Assert.Equal ("Жалоба бизнеса", Text ("ScenarioTitle"));
    }

    [Fact]
    public void IpScenarioCancelHalvesTheScore () {
        StartGame ();
        for (var i = 0; i < 4; i++)
            Player.AddPoints (2, Chip.Company.Microsoft);
        Assert.True (RunUntil (() => Showing ("ScenarioWindow")));
        Click ("Cancel");
        Assert.Equal (2, Player.CurrentScore);
    }

    [Fact]
    public void EndScreenOutcomes_WinAndPartialBlock () {
        StartGame ();
        for (var i = 0; i < 55; i++)
            Player.AddPoints (2, Chip.Company.Google);
        PlayToEnd ();
        Assert.Equal ("Вы заблокировали 10 % от всего интернета, но так и не смогли заблокировать телеграм. Попробуйте ещё раз!", Text ("EndText"));
        Click ("Share");
        Assert.Contains (Engine.Output, l => l.StartsWith ("share: Заблокировано 10% от всего интернета"));

        Click ("Restart");
        Engine.Run (1);
        Click ("Ok");
        for (var i = 0; i < Player.MaxScore; i++)
            Player.AddPoints (2, Chip.Company.Google);
        PlayToEnd ();
        Assert.Equal ("Вы заблокировали Telegram!", Text ("EndTitle"));
        Click ("Share");
        Assert.Contains (Engine.Output, l => l.StartsWith ("share: Телеграм заблокирован, как и весь интернет!"));
    }

    [Fact]
    public void AnAdShowsEveryFewGames () {
        PlayerPrefs.SetInt ("GameCount", 10);
        StartGame ();
        PlayToEnd ();
        Assert.Contains ("ads: an ad shows", Engine.Output);
        Assert.Equal (0, PlayerPrefs.GetInt ("GameCount"));
        Engine.Output.Clear ();
        Click ("Restart");
        Engine.Run (1);
        PlayToEnd ();
        Assert.DoesNotContain ("ads: an ad shows", Engine.Output);
        Assert.Equal (1, PlayerPrefs.GetInt ("GameCount"));
    }

    [Fact]
    public void PopupShowsItsSecondButtonOnlyWithACallback () {
        Load (1);
        var called = false;
        Get<PopupWindow> ("PopupWindow").Show ("title", "text", () => called = true);
        Assert.True (Showing ("PopupCancel"));
        Click ("PopupOk");
        Assert.True (called);
        Assert.False (Showing ("PopupWindow"));
        Get<PopupWindow> ("PopupWindow").Show ("title", "text");
        Assert.False (Showing ("PopupCancel"));
    }
}
