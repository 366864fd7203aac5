/*
 * Runs the main menu. On wake it starts Unity Ads if they are not yet initialized and fades the
 * screen in. Its buttons open the donation or settings panel, or fade out and load scene 1. Update
 * counts back presses so that three within one second quit the app.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

/// <summary>
/// Класс контролирует главное меню
/// </summary>
public class MainScreenPanel : MonoBehaviour
{
	[SerializeField]
	private FadePanel _FadePanel;
	[SerializeField]
	private DonationPanel _DonationPanel;
	[SerializeField]
	private SettingsPanel _SettingsPanel;

	/// <summary>
	/// Back presses in the current window; Update resets it to zero once _Timer has run out.
	/// </summary>
	private int _ClickCount;
	private float _Timer;

	void Awake ()
	{
		if (!UnityEngine.Advertisements.Advertisement.isInitialized)
		{
			UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		}

		_ClickCount = 0;
		_FadePanel.gameObject.SetActive (true);
		StartCoroutine (_FadePanel.Fade (false));
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (_ClickCount == 0)
			{
				// The first press starts a one-second window. Presses one and two show toasts
				// asking for 2 and then 1 more, and a third press before _Timer reaches 0 quits.
				_Timer = 1f;
			}

			_ClickCount++;
			if (_ClickCount > 2 && _Timer > 0f)
			{
				Application.Quit ();
			}
			else
			{
				NPBinding.UI.ShowToast (string.Format("Для выхода нажмите ещё {0} раза", 3 - _ClickCount), eToastMessageLength.SHORT);
			}
		}

		if (_Timer > 0)
		{
			_Timer -= Time.deltaTime;
		}
		else
		{
			_ClickCount = 0;
		}
	}

	/// <summary>
	/// Запускает игру
	/// </summary>
	public void OnPlay ()
	{
		StartCoroutine (OnPlayCoroutine ());
	}

	/// <summary>
	/// Показывает экран доната
	/// </summary>
	public void OnDonation ()
	{
		_DonationPanel.gameObject.SetActive (true);
		StartCoroutine (_DonationPanel.Show (true));
	}

	/// <summary>
	/// Показывает экран настроек
	/// </summary>
	public void OnSettings ()
	{
		_SettingsPanel.gameObject.SetActive (true);
		StartCoroutine (_SettingsPanel.Show (true));
	}

	#region Coroutines

	/// <summary>
	/// Корутина, которая запускает игру
	/// </summary>
	private IEnumerator OnPlayCoroutine ()
	{
		_FadePanel.gameObject.SetActive (true);
		// Yielding lets the fade finish before the scene loads.
		yield return _FadePanel.Fade (true);
		SceneManager.LoadScene (1);
	}

	#endregion
}
