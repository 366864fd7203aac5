/*
 * Heads-up display: each frame it sets the timer image's fill and colour from TimeToLose /
 * MaxTime, and it refreshes the score graphs through Player.OnScoreChanged. The controller is
 * found in Awake and subscribed to in Start, after MainController.Awake has created the Player.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour {
    #region Properties

    [SerializeField]
    private IPCountGraph _Graph;

    [SerializeField] 
    private Image _Timer;

    [SerializeField]
    private InternetStatus _Status;

    [SerializeField] private VPNGraph _VpnGraph;

    private MainController _MainController;

    #endregion

    #region Life Cycle

    private void Awake () {
        _MainController = FindObjectOfType<MainController>();
    }

    private void Start () {
        _MainController.Player.OnScoreChanged += UpdateGraph;
    }

    private void Update () {
        var value = _MainController.Player.TimeToLose / Player.MaxTime;
        _Timer.fillAmount = value;
        // A full timer shows the custom RGB colour and an empty one shows gray; 0.5 is halfway
        // between them.
        _Timer.color = Color.Lerp(new Color (86f / 255, 130f / 255, 163f / 255), Color.gray, 1f - value);
    }

    #endregion

    #region Private

    private void UpdateGraph (int score, int[] compScores) {
        _Graph.UpdateScore (score, compScores);
        _Status.SetStatus (score / (float) Player.MaxScore);
        _VpnGraph.UpdateGraph (score / (float) Player.MaxScore);
    }

    private void OnDestroy () {
        _MainController.Player.OnScoreChanged -= UpdateGraph;
    }

    #endregion
}
