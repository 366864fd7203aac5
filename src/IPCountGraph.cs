/*
 * Shows the total score and each company's score as image fill amounts, each as a fraction of
 * Player.MaxScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class IPCountGraph : MonoBehaviour {
    #region Properties

    [SerializeField]
    private Image[] _CompanyIP;

    [SerializeField]
    private Image _IPCount;

    #endregion

    #region Public

    public void UpdateScore (int score, int[] companyScore) {
        _IPCount.fillAmount = score / (float) Player.MaxScore;

        // Loop length follows companyScore, so _CompanyIP needs at least as many images; for
        // example, 110 points fills 0.2.
        for (int i = 0; i < companyScore.Length; i++) {
            _CompanyIP[i].fillAmount = companyScore[i] / (float) Player.MaxScore;
        }
    }

    #endregion
}
