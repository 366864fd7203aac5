/*
 * Scene-wide sound player reached through the static Instance set in Awake. Clips are picked by
 * enum index and played with PlayOneShot on one source, so they can overlap. Volume follows
 * Settings at Start and on each change.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public enum Sounds
    {
        Alarm,
        Hit,
        Typing
    }

    #region Properties

    [SerializeField]
    private AudioClip[] _SoundClips;

    [SerializeField]
    private AudioSource _Source;

    /// <summary>
    /// Cleared in OnDestroy; Player and AlarmWidget call it without a null check.
    /// </summary>
    public static SoundManager Instance;

    #endregion

    #region Life Cycle

    private void Awake () {
        Instance = this;
    }

    private void Start () {
        UpdateVolume (Settings.Volume);
        Settings.OnChangeVolume += UpdateVolume;
    }

    private void OnDestroy () {
        Instance = null;
        Settings.OnChangeVolume -= UpdateVolume;
    }

    #endregion

    #region Public

    public void UpdateVolume (float volume) {
        _Source.volume = volume;
    }

    public void PlaySound (Sounds type) {
        // The Sounds value is the index into _SoundClips, so the clips must follow the enum's
        // order.
        var clip = _SoundClips[(int) type];
        
        _Source.PlayOneShot (clip);
    }

    public void Stop () {
        _Source.Stop();
    }

    #endregion
}
