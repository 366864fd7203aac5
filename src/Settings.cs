/*
 * Holds the volume setting in a static class: it loads from PlayerPrefs on first use with a
 * default of 1, and the setter stores changes and raises OnChangeVolume.
 */
using System;
using UnityEngine;

public static class Settings {

    #region Constants

    public const string VolumeKey = "Volume";

    #endregion

    #region Events

    public static event Action<float> OnChangeVolume;

    #endregion

    #region Properties

    private static float _Volume = 1f;

    #endregion

    #region Life Cycle

    static Settings () {
        if (PlayerPrefs.HasKey(VolumeKey)) {
            _Volume = PlayerPrefs.GetFloat(VolumeKey);
        }
    }

    #endregion

    #region Properties

    public static float Volume {
        get { return _Volume; }
        set {
            // The equality check lets SettingsPanel assign every frame without repeated writes or
            // events.
            if (_Volume != value) {
                _Volume = value;

                // This only stages the value; SettingsPanel.OnMainMenu calls PlayerPrefs.Save to
                // write it.
                PlayerPrefs.SetFloat(VolumeKey, value);

                if (OnChangeVolume != null) {
                    OnChangeVolume (value);
                }
            }
        }
    }

    #endregion
}
