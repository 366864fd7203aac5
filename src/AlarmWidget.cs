/*
 * Plays an alarm on request: the device vibrates, the Alarm sound plays, and a coroutine drives
 * the canvas group's alpha along a curve before hiding it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlarmWidget : MonoBehaviour {
    #region Properties

    [SerializeField]
    private CanvasGroup _Group;

    [SerializeField] private Image _Image;
    [SerializeField] private float _AnimTime;
    [SerializeField] private AnimationCurve _Curve;

    #endregion

    #region Public

    public void StartAlarm () {
        Handheld.Vibrate ();

        SoundManager.Instance.PlaySound (SoundManager.Sounds.Alarm);
        StartCoroutine (AlarmCoroutine());
    }

    #endregion

    #region Coroutine

    private IEnumerator AlarmCoroutine () {
        var timer = 0f;

        // The image blocks raycasts only while the animation runs, so taps on what lies underneath
        // are swallowed during the alarm.
        _Image.raycastTarget = true;

        while (timer < _AnimTime) {
            // The curve is sampled on normalized time from 0 to 1.
            _Group.alpha = _Curve.Evaluate(timer / _AnimTime);

            yield return null;
            timer += Time.deltaTime;
        }

        _Image.raycastTarget = false;
        _Group.alpha = 0;
    }

    #endregion
}
