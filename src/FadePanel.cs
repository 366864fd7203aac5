/*
 * Fades a full-screen image: Fade(true) raises its alpha from 0 to 1 and Fade(false) lowers it,
 * over FadeTime of unscaled time, so it runs at timeScale 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadePanel : MonoBehaviour {
    #region Constant

    /// <summary>
    /// Other panels reuse this duration so that all fades match.
    /// </summary>
    public const float FadeTime = 0.3f;

    #endregion

    #region Properties

    [SerializeField]
    private Image _Image;

    #endregion

    #region Properties

    public float Alpha {
        get { return _Image.color.a; }
        set {
            Color color = _Image.color;
            _Image.color = new Color (color.r, color.g, color.b, value);
        }
    }

    #endregion

    #region Public

    public IEnumerator Fade (bool isFade) {
        float timer = 0f;

        while (timer < FadeTime) {
            var phase = timer / FadeTime;

            yield return null;

            // Alpha uses the phase from before the yield and is set to its exact end value after
            // the loop.
            Alpha = isFade ? phase : 1f - phase;
            timer += Time.unscaledDeltaTime;
        }

        Alpha = isFade ? 1 : 0;

        // Deactivating after fading out stops the image from covering the screen; callers activate
        // the object again before fading in.
        gameObject.SetActive(isFade);
    }

    #endregion
}
