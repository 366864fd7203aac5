/*
 * Shows the remaining share as a truncated percent: percent 0.3 shows as 70%.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternetStatus : MonoBehaviour {
    #region Properties

    [SerializeField]
    private Text _Text;

    #endregion

    #region Public

    public void SetStatus (float percent) {
        _Text.text = (int) ((1 - percent) * 100) + "%";
    }

    #endregion
}
