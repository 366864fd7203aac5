/*
 * Plain game-state object holding the score, per-company counts and a countdown. AddPoints raises
 * the score and refills time, and Update drains the countdown. Either can pause the game and raise
 * OnGameEnd. The best score is loaded from PlayerPrefs and saved when beaten.
 */
using System;
using UnityEngine;

public class Player {
    #region Constants

    private const string MaxScoreKey = "MaxScore";

    /// <summary>
    /// The countdown starts at MaxTime and is capped there.
    /// </summary>
    public const float MaxTime = 10;
    /// <summary>
    /// Reaching this score ends the game as a win.
    /// </summary>
    public const int MaxScore = 550;

    #endregion

    #region Properties

    private int _CurrentScore;
    private float _TimeToLose;
    private int[] _CompanyScore;
    /// <summary>
    /// Loaded once, so after it is beaten every further point is saved again.
    /// </summary>
    private int _CurrentMaxScore;

    #endregion

    #region Events

    public event Action<int, int[]> OnScoreChanged;
    public event Action<bool> OnGameEnd;

    #endregion

    #region Properties

    public int CurrentScore {
        get { return _CurrentScore; }
    }

    public int[] CompanyScore {
        get { return _CompanyScore; }
    }

    public float TimeToLose {
        get { return _TimeToLose; }
    }

    #endregion


    #region Life Cycle

    public Player () {
        _CurrentScore = 0;
        _CompanyScore = new int[3];

        _CurrentMaxScore = PlayerPrefs.HasKey(MaxScoreKey) ? PlayerPrefs.GetInt(MaxScoreKey) : 0;
        
        for (int i = 0; i < _CompanyScore.Length; i++) {
            _CompanyScore[i] = 0;
        }

        _TimeToLose = MaxTime;
    }

    #endregion


    #region Public

    public void AddPoints (float gameSpeed, Chip.Company type) {
        SoundManager.Instance.PlaySound (SoundManager.Sounds.Hit);

        _CurrentScore++;
        // At speed 4 a hit adds 1.75 s, capped at MaxTime.
        _TimeToLose += 3.5f / Mathf.Sqrt(gameSpeed);
        _TimeToLose = _TimeToLose > MaxTime ? MaxTime : _TimeToLose;
        
        // Indexes the three-slot array by the Company enum.
        _CompanyScore[(int) type]++;

        if (_CurrentScore > _CurrentMaxScore) {
            PlayerPrefs.SetInt (MaxScoreKey, _CurrentScore);
            PlayerPrefs.Save();
        }

        if (OnScoreChanged != null)
            OnScoreChanged (_CurrentScore, _CompanyScore);

        if (_CurrentScore >= MaxScore && OnGameEnd != null) {
            // The game is paused before the event is raised, so the end screen opens with the game
            // frozen.
            MainController.IsGamePaused = true;
            OnGameEnd (true);
        }
    }

    public void Update (float dt) {
        // At speed 1 the full 10 s lasts 12 s of real time.
        _TimeToLose -= dt / 1.2f;

        if (_TimeToLose <= 0) {
            // MainController stops calling Update once paused, so this is reached only once from
            // there.
            MainController.IsGamePaused = true;
            if (OnGameEnd != null) {
                OnGameEnd(false);
            }
        }
    }

    public int GetCompanyScore (Chip.Company type) {
        return _CompanyScore[(int) type];
    }

    public void ScorePenalty () {
        // Integer halving, so 7 becomes 3; company scores stay the same and OnScoreChanged is not
        // raised, so displays refresh on the next AddPoints.
        _CurrentScore = _CurrentScore / 2;
    }

    public void BudgetPenalty () {
        _TimeToLose = _TimeToLose / 2;
    }

    #endregion
}
