/*
 * A board piece cycles through three states that MainController polls. Free becomes Active when
 * Activate rises it from StartPosition along a curve. It then waits and sinks back to Free. A tap
 * while Active makes it Captured and stops the rise or sink: a Telegram chip awards points and
 * flips over, a RosKomNad chip sets off the alarm, and then it sinks and becomes Free. The only
 * way back to Free is the end of HideCoroutine, so a chip can be reused only after it is fully
 * lowered.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Chip : MonoBehaviour, IPointerDownHandler {
    #region Custom Type

    public enum Type {
        Telegram,
        RosKomNad
    }

    public enum State {
        Active,
        Captured,
        Free
    }

    /// <summary>
    /// Order matches _CompanyIcons and Player's three-slot score array, because Activate casts the
    /// random icon index straight to this enum.
    /// </summary>
    public enum Company
    {
        Amazon,
        Google,
        Microsoft
    }

    #endregion

    #region Properties

    [SerializeField] private float _MovingHeight;
    [SerializeField] private float _AnimTime;
    /// <summary>
    /// Number of half-turns in the capture flip is derived from this value; for example, 3 gives a
    /// target of 180 + 720 = 900 degrees.
    /// </summary>
    [SerializeField] private float _RotationCount;

    [SerializeField] private Texture2D _TelegramIcon;
    [SerializeField] private Texture2D _RKNIcon;
    [SerializeField] private Texture2D[] _CompanyIcons;

    [SerializeField] private MeshRenderer _BackFace;
    [SerializeField] private AnimationCurve _MovingCurve;

    private Material _BackFaceMaterial;
    private Material _FaceMaterial;
    private Type _CurrentType;
    private State _CurrentState;
    private float _Speed;

    /// <summary>
    /// Handles are kept so that OnPointerDown can cancel the rise or the pending sink.
    /// </summary>
    private Coroutine _ActivateCoroutine;
    private Coroutine _HideTimer;

    private AlarmWidget _Alarm;
    private Company _CompanyType;

    #endregion

    #region Properties

    public State CurrentState {
        get { return _CurrentState; }
    }

    /// <summary>
    /// Divides by the fourth root of the speed, so the base time 1 at speed 16 gives 0.5 s; _Speed
    /// is fixed for each activation.
    /// </summary>
    public float CurrentAnimTime {
        get { return _AnimTime / Mathf.Sqrt (Mathf.Sqrt (_Speed)); }
    }

    public Player Player;
    public Vector3 StartPosition;

    #endregion

    #region Life Cycle

    /// <summary>
    /// Reading .material gives this chip its own material instances, so changing textures here does
    /// not affect other chips.
    /// </summary>
    private void Awake () {
        _BackFaceMaterial = _BackFace.material;
        _FaceMaterial = GetComponent<MeshRenderer>().material;
        _Alarm = FindObjectOfType<AlarmWidget>();

        _CurrentState = State.Free;
    }

    #endregion

    #region Public

    /// <summary>
    /// Picks a random company back icon and sets the face icon by type. It resets rotation to undo
    /// a previous capture flip, then starts the rise.
    /// </summary>
    public void Activate (float gameSpeed, Type type) {
        var index = Random.Range(0, _CompanyIcons.Length);
        _BackFaceMaterial.mainTexture = _CompanyIcons[index];
        _CompanyType = (Company) index;

        _FaceMaterial.mainTexture = type == Type.Telegram ? _TelegramIcon : _RKNIcon;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        _CurrentType = type;
        _Speed = gameSpeed;
        _CurrentState = State.Active;

        _ActivateCoroutine = StartCoroutine (ActivateCoroutine());
    }

    public void OnPointerDown (PointerEventData eventData) {
        // Only Active chips react, so a repeated tap during the flip or the sink after capture
        // does nothing.
        if (_CurrentState == State.Active) {
            _CurrentState = State.Captured;
            
            if (_ActivateCoroutine != null)
                StopCoroutine (_ActivateCoroutine);

            // This handle may point to HideTimer or, once that has finished, to the HideCoroutine
            // it started, so a tap during the sink also stops the sink.
            if (_HideTimer != null) {
                StopCoroutine (_HideTimer);
            }

            StartCoroutine (CaptureCoroutine());
        }
    }

    #endregion

    #region Coroutine

    private IEnumerator HideTimer () {
        var timer = 0f;

        // The wait at the top is 2 / sqrt(speed) seconds, for example 1 s at speed 4.
        while (timer < 2f / Mathf.Sqrt (_Speed)) {
            yield return null;
            timer += Time.deltaTime;
        }

        _HideTimer = StartCoroutine(HideCoroutine ());
    }

    private IEnumerator ActivateCoroutine () {
        var tr = transform;
        var timer = 0f;
        var position = tr.position;

        while (timer < CurrentAnimTime) {
            // Height comes from StartPosition plus the curve times _MovingHeight, while x and z
            // stay where the chip began.
            tr.position = new Vector3(position.x, StartPosition.y + _MovingCurve.Evaluate (timer / CurrentAnimTime) * _MovingHeight,
                position.z);

            yield return null;
            timer += Time.deltaTime;
        }

        tr.position = new Vector3(position.x, StartPosition.y + _MovingHeight, position.z);
        // The handle is stored so that a tap while the chip sits at the top cancels the wait.
        _HideTimer = StartCoroutine (HideTimer());
    }

    private IEnumerator CaptureCoroutine () {
        var tr = transform;
        var timer = 0f;

        if (_CurrentType == Type.Telegram) {
            // Points are awarded at the moment of the tap, before the flip plays.
            Player.AddPoints (_Speed, _CompanyType);

            var targetRotation = 180 + 360 * (_RotationCount - 1);

            while (timer < _AnimTime) {
                // The flip uses the base _AnimTime, so it does not speed up with game speed.
                tr.rotation = Quaternion.Euler (Mathf.Lerp (0f, targetRotation, timer / _AnimTime), 0f, 0f);
                yield return null;
                timer += Time.deltaTime;
            }
            // Any target of 180 + 360k degrees ends in the same orientation, so snapping to 180
            // clears the leftover from the last frame.
            tr.rotation = Quaternion.Euler(180f, 0f, 0f);
        } else {
            // A RosKomNad chip gives no points and sinks without flipping.
            _Alarm.StartAlarm ();
        }

        StartCoroutine(HideCoroutine ());
    }

    private IEnumerator HideCoroutine () {
        var timer = 0f;
        var tr = transform;
        var position = tr.position;

        while (timer < CurrentAnimTime) {
            // The sink starts from the current height, which is below the peak if the chip was
            // caught during its rise.
            tr.position = new Vector3(position.x, Mathf.Lerp(position.y, StartPosition.y, timer / CurrentAnimTime), position.z);
            yield return null;
            timer += Time.deltaTime;
        }

        tr.position = new Vector3(position.x, StartPosition.y, position.z);
        // Stops every coroutine still running on this chip before it becomes available again.
        StopAllCoroutines();

        _CurrentState = State.Free;
    }

    #endregion
}
