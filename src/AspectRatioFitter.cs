/*
 * Shrinks this object to 75% on screens whose width-to-height ratio is above 0.5625 and rechecks
 * every frame, so rotation or resizing is followed.
 */
using UnityEngine;

public class AspectRatioFitter : MonoBehaviour {
    #region Life Cycle

    private void Awake () {
        FitAspect ((float) Screen.width / Screen.height);
    }

    private void Update () {
        FitAspect ((float) Screen.width / Screen.height);
    }

    #endregion

    #region Unity Methods

    private void FitAspect (float aspect) {
        // For example, 1080x1920 gives 0.5625 and keeps scale 1, while 1440x1920 gives 0.75 and
        // scales down.
        transform.localScale = aspect > 0.5625f + Mathf.Epsilon ? 
            new Vector3 (.75f, .75f, 1f) : new Vector3 (1f, 1f, 1f);
    }

    #endregion

}
