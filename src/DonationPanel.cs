/*
 * Fades this panel's canvas group in or out over FadePanel.FadeTime using unscaled time, so the
 * fade works while the game is paused. The object is deactivated once hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DonationPanel : MonoBehaviour {
    #region Properties

    [SerializeField]
    private CanvasGroup _CanvasGroup;

    #endregion

    #region Public

    public void Hide () {
        StartCoroutine (Show (false));
    }

    public IEnumerator Show (bool isShow) {
        _CanvasGroup.interactable = isShow;

        var timer = 0f;

        while (timer < FadePanel.FadeTime) {
            var phase = timer / FadePanel.FadeTime;

            yield return null;
            // Alpha uses the phase computed before the yield, so it lags one step, and the final
            // value is set after the loop.
            _CanvasGroup.alpha = isShow ? phase : 1f - phase;

            timer += Time.unscaledDeltaTime;
        }

        _CanvasGroup.alpha = isShow ? 1 : 0;
        gameObject.SetActive(isShow);
    }

    #endregion
}
