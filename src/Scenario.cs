/*
 * Data asset for a scripted event: popup texts plus a reward type that Activate turns into a
 * penalty on the player.
 */
using UnityEngine;

[CreateAssetMenu]
public class Scenario : ScriptableObject {
    #region Custom Types

    public enum RewardType {
        IP,
        Budget
    }

    #endregion

    #region Properties

    public string Title;
    public string Description;
    public string OnOkText;
    public string OnCancelText;
    public string PopupText;
    public RewardType Type;

    /// <summary>
    /// [NonSerialized] keeps this flag out of the asset data.
    /// </summary>
    [System.NonSerialized] private bool _IsActivated;

    #endregion

    #region Properties

    public bool IsActivated {
        get { return _IsActivated; }
        set { _IsActivated = value; }
    }

    #endregion

    #region Public

    public void Activate (Player player) {
        // IP halves the score; Budget halves the remaining time.
        switch (Type) {
            case RewardType.IP:
                player.ScorePenalty();
                break;

            case RewardType.Budget:
                player.BudgetPenalty();
                break;
        }
    }

    #endregion


}
