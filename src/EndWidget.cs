/*
 * Shows the end-of-game screen. Show counts finished games, fades in the fader and fills the
 * graphs from the final score. It then picks the title and description by outcome, fades in its
 * own canvas group and sometimes shows an ad. Restart and main-menu buttons fade out before
 * loading a scene, and sharing builds text from the outcome that Show stored.
 */
using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndWidget : MonoBehaviour {
    #region Properties

    [SerializeField] 
    private MainController _MainController;

    [SerializeField]
    private Text _Title;

    [SerializeField]
    private Text _Description;

    [SerializeField]
    private CanvasGroup _CanvasGroup;

    [SerializeField] private IPCountGraph _Graph;
    [SerializeField] private InternetStatus _Status;
    [SerializeField] private VPNGraph _VpnGraph;

    [SerializeField] private FadePanel _Fade;
    
    [SerializeField] private UIWidgetCapturer _Capturer;

    [SerializeField] 
    private PopupWindow _Popup;

    #endregion
    #region Constant

    private const string AppUrl = "http://play.google.com/store/apps/details?id=com.garteno.telegram_game";

    /// <summary>
    /// These flags are set by Show and read later by OnShare; before Show runs, both are false and
    /// OnShare picks the loss text.
    /// </summary>
    private bool _IsWin;
    private bool _IsCheatWin;

    #endregion
    #region Public

    public IEnumerator Show (bool isWin, bool isCheatWin = false) {
        // A saved count replaces the static one; without a saved key, the static value carries
        // over within the session.
        if (PlayerPrefs.HasKey(GameCountKey)) {
            _GamesCount = PlayerPrefs.GetInt(GameCountKey);
        }
        
        _GamesCount++;

        _IsWin = isWin;
        _IsCheatWin = isCheatWin;

        _Fade.gameObject.SetActive(true);
        // Texts and graphs are filled only after the fader is fully opaque.
        yield return _Fade.Fade(true);

        var score = _MainController.Player.CurrentScore;
        // A score of 275 gives 275 / 550 = 0.5.
        var percent = score / (float) Player.MaxScore;
        _Graph.UpdateScore (score, _MainController.Player.CompanyScore);
        _Status.SetStatus (percent);
        _VpnGraph.UpdateGraph (percent);

            if (isWin) {
                // isCheatWin matters only when isWin is set; MainController passes both as true
                // when the score is 0.
                _Title.text = isCheatWin ? "Вы не заблокировали Telegram!" : "Вы заблокировали Telegram!";
                _Description.text = isCheatWin ? "Вы решили поступить умнее и не стали заниматься бессмысленными блокировками. Поделитесь этим результатом с друзьями, чтобы они были как вы!" : "Вы всё-таки заблокировали телеграм, попутно заблокировав весь интернет! Поделитесь этим результатом с друзьями, если у вас теперь это получится...";
            } else {
                _Title.text = "Вы не заблокировали Telegram!";
                // The percentage is truncated, so 0.456 shows as 45.
                _Description.text = string.Format("Вы заблокировали {0} % от всего интернета, но так и не смогли заблокировать телеграм. Попробуйте ещё раз!", (int) (percent * 100));
            }

        var timer = 0f;

        // Unscaled time is needed because the game has been paused, which sets timeScale to 0,
        // before the end screen opens.
        while (timer < FadePanel.FadeTime) {
            var phase = timer / FadePanel.FadeTime;

            yield return null;

            _CanvasGroup.alpha = phase;

            timer += Time.unscaledDeltaTime;
        }

        _CanvasGroup.alpha = 1;

        // With the initial threshold 2, the third end screen shows an ad. The threshold is then
        // redrawn as 3, 4 or 5 and the count restarts at 0. The threshold is static and not saved,
        // so it starts at 2 again on each launch.
        if (_GamesCount > _NextGamesCount) {
            _NextGamesCount = Random.Range (3, 6);
            _GamesCount = 0;
            Advertisement.Show ();
        }

        // The count is saved after any reset, so it survives app restarts.
        PlayerPrefs.SetInt (GameCountKey, _GamesCount);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Fades the canvas group out without deactivating it.
    /// </summary>
    private IEnumerator Hide () {
        var timer = 0f;

        while (timer < FadePanel.FadeTime) {
            var phase = 1f - timer / FadePanel.FadeTime;

            yield return null;

            _CanvasGroup.alpha = phase;

            timer += Time.unscaledDeltaTime;
        }

        _CanvasGroup.alpha = 0;
    }

    private string GameCountKey = "GameCount";
    /// <summary>
    /// Static fields keep their values across scene reloads within one run.
    /// </summary>
    private static int _NextGamesCount = 2;
    private static int _GamesCount;
    private IEnumerator OnMainMenuCoroutine () {
        yield return Hide();
 
        // The pause is lifted before leaving; restart instead relies on the game scene's
        // MainController, which pauses in Awake and unpauses after its fade.
        MainController.IsGamePaused = false;
        SceneManager.LoadScene (0);
    }

    private IEnumerator OnRestartCoroutine () {
        yield return Hide();

        SceneManager.LoadScene (1);
    }

    public void OnShare () {
        var sheet = new ShareSheet();
        var score = _MainController.Player.CurrentScore;
        var percent = score / (float) Player.MaxScore;

        // The cheat-win text takes precedence over _IsWin.
        if (_IsCheatWin) {
            sheet.Text = "Было принято решение не проводить бессмысленные блокировки. #блокировка #telegram #telegramживи";
        } else
        {
            sheet.Text = _IsWin ? "Телеграм заблокирован, как и весь интернет! Хотя непонятно, как у меня получилось этим поделиться? #блокировка #telegram #telegramживи" : string.Format("Заблокировано {0}% от всего интернета, но так и не получилось заблокировать телеграм. Попробуйте и вы! #блокировка #telegram #telegramживи ", (int) (percent * 100));
        }

        sheet.ExcludedShareOptions = new eShareOptions[1];
        sheet.URL = AppUrl;
        // Attaches a screenshot and anchors the share popover at the last touch before the native
        // share view opens.
        sheet.AttachScreenShot();
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(sheet);
    }

    #endregion


    /// <summary>
    /// Both button handlers run coroutines so the fade-out finishes before the scene loads.
    /// </summary>
    public void OnRestart () {
        StartCoroutine (OnRestartCoroutine ());
    }

    public void OnMainMenu () {
        StartCoroutine (OnMainMenuCoroutine ());
    }
}
