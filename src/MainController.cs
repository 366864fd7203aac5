/*
 * Runs one round. Nine chips are created at the board anchors, and the game stays paused until the
 * opening fade ends, after which scenarios start. Each unpaused frame drains the player's timer
 * faster at higher speed and keeps the number of busy chips below the speed by activating random
 * free chips in timed batches. Speed ramps along a curve. Pause and game end open their widgets
 * through coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainController : MonoBehaviour {
    #region Constants

    private const int BoardSize = 9;

    #endregion

    #region Properties

    [SerializeField] private Chip _ChipPrefab;
    [SerializeField] private AnimationCurve _SpeedCurve;
    /// <summary>
    /// Multiplies the speed curve's output.
    /// </summary>
    [SerializeField] private float _MaxSpeed = 5f;
    [SerializeField] private ScenariosManager _ScenariosManager;

    [SerializeField] private BoardGrid _Grid;
    [SerializeField] private FadePanel _FadePanel;
    [SerializeField] private PauseWidget _Pause;
    [SerializeField] private EndWidget _EndGame;

    private List<Chip> _Chips;
    private float _Speed;
    private float _Timer;

    private bool _IsActivatingCoroutineWorking;
    private Player _Player;

    /// <summary>
    /// Static so Player, ScenariosManager and EndWidget can pause. The setter also sets timeScale,
    /// which freezes deltaTime-based loops and WaitForSeconds while unscaled fades keep running.
    /// </summary>
    private static bool _IsGamePaused;

    #endregion

    #region Properties

    public static bool IsGamePaused {
        get { return _IsGamePaused; }
        set {
            Time.timeScale = value ? 0 : 1;
            _IsGamePaused = value;
        }
    }

    public Player Player {
        get { return _Player; }
    }

    #endregion

    #region Life Cycle

    private void Awake () {
        // Play stays paused until ActivationCoroutine's fade-out completes.
        IsGamePaused = true;
        _Player = new Player();

        _Speed = _SpeedCurve.Evaluate (0) * _MaxSpeed;
        _Timer = 0;

        _Chips = new List<Chip> (BoardSize);

        // The coroutine reaches its first yield inside Fade here and continues on later frames,
        // after the chips below exist.
        StartCoroutine (ActivationCoroutine());

        for (var i = 0; i < BoardSize; i++) {
            // Index i is cast to AnchorType, so BoardSize cannot exceed its nine values.
            _Chips.Add (CreateChip (_Grid.GetAnchorPosition ((BoardGrid.AnchorType) i)));
        }

        _Player.OnGameEnd += OnGameEnd;
    }
    
	private void Update () {
	    if (_IsGamePaused) {
	        return;
	    }

	    // The player's timer drains faster as speed grows: at speed 4 it runs at twice real time.
	    _Player.Update(Time.deltaTime * Mathf.Sqrt(_Speed));

	    var freeChips = _Chips.Where (x => x.CurrentState == Chip.State.Free).ToList();

	    // Busy chips are those not Free. With speed 2.5 and two busy chips, a batch starts, and
	    // the flag keeps batches from overlapping.
	    if (_Chips.Count - freeChips.Count < _Speed && !_IsActivatingCoroutineWorking) {
	        _IsActivatingCoroutineWorking = true;
	        StartCoroutine(ActivateChipCoroutine());
	    }

	    // _Timer reaches 1 after 500 s of unpaused play, since Update returns early while paused;
	    // a curve value of exactly 0 is replaced by _MaxSpeed.
	    _Timer += Time.deltaTime / 500;
	    var speed = _SpeedCurve.Evaluate (_Timer) * _MaxSpeed;
	    _Speed = speed == 0 ? _MaxSpeed : speed;
	}

    private void OnDestroy () {
        _Player.OnGameEnd -= OnGameEnd;
    }

    #endregion

    #region Protected

    /// <summary>
    /// Does nothing when every chip is busy.
    /// </summary>
    private void ActivateRandomChip () {
        var freeChips = _Chips.Where (x => x.CurrentState == Chip.State.Free).ToList();

        if (freeChips.Count > 0) {
            freeChips[UnityEngine.Random.Range(0, freeChips.Count)].Activate (_Speed, GetChipType ());
        }
    }

    #endregion

    #region Coroutine

    private IEnumerator ActivateChipCoroutine () {
        // The batch size is the speed rounded up, so 2.5 gives three activations; _Speed can
        // change during the batch.
        for (var i = 0; i < _Speed; i++) {
            ActivateRandomChip();
            // At speed 2 the gap is 0.15 to 2 seconds of scaled time, so a pause freezes the
            // batch.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f / _Speed, 4 / _Speed));
        }

        _IsActivatingCoroutineWorking = false;
    }

    private IEnumerator ActivationCoroutine () {
        yield return _FadePanel.Fade(false);

        IsGamePaused = false;

        _ScenariosManager.Activate();
    }

    /// <summary>
    /// The game is paused before the fade starts; the fade still runs because it uses unscaled
    /// time.
    /// </summary>
    private IEnumerator PauseCoroutine () {
        _FadePanel.gameObject.SetActive(true);

        IsGamePaused = true;
        yield return _FadePanel.Fade(true);

        _Pause.gameObject.SetActive(true);
        yield return _Pause.Show(true);
    }

    private void OnGameEnd (bool isWin) {
        PlayerPrefs.Save();

        _EndGame.gameObject.SetActive(true);
        // A score of 0 is sent as a win and a cheat win, so letting the timer run out without
        // points shows the cheat-win texts.
        StartCoroutine(_EndGame.Show(isWin || _Player.CurrentScore == 0, _Player.CurrentScore == 0));
    }

    #endregion

    #region Helpers

    private Chip CreateChip (Vector3 position) {
        var chip = Instantiate (_ChipPrefab);

        // StartPosition is the resting height that every chip animation rises from and returns to.
        chip.StartPosition = position;
        chip.transform.position = position;

        chip.gameObject.SetActive(true);
        chip.Player = _Player;

        return chip;
    }

    #endregion

    #region Public Methods

    public void OnPauseButton () {
        StartCoroutine (PauseCoroutine ());
    }

    private Chip.Type GetChipType () {
        var rnd = UnityEngine.Random.Range(0f, 100f);

        // The chance of RosKomNad is 5 x speed percent: 20% at speed 4, and every chip from speed
        // 20 upward.
        return rnd < 100 - 5 * _Speed ? Chip.Type.Telegram : Chip.Type.RosKomNad;
    }

    #endregion
}
