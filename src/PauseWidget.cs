/*
 * Fades the pause window in or out over 0.3 seconds of unscaled time, so it animates even when the
 * time scale is zero. It then sets the shared MainController.IsGamePaused flag. Resuming also
 * fades the FadePanel out, and going to the menu finishes hiding before it loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Класс контролирует окно паузы
/// </summary>
public class PauseWidget : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup _CanvasGroup;
	[SerializeField]
	private FadePanel _FadePanel;

	/// <summary>
	/// Корутина показа паузы
	/// </summary>
	/// <param name="isShow">Если истина - показывает паузу</param>
	public IEnumerator Show (bool isShow)
	{
		_CanvasGroup.interactable = isShow;
		float timer = 0f;
		while (timer < FadePanel.FadeTime)
		{
			float phase = timer / FadePanel.FadeTime;
			yield return null;
			// phase is taken before the wait, so each frame shows the previous step's progress.
			// The exact final alpha is set after the loop.
			_CanvasGroup.alpha = isShow ? phase : 1f - phase;
			timer += Time.unscaledDeltaTime;
		}
		_CanvasGroup.alpha = isShow ? 1 : 0;
		gameObject.SetActive (isShow);
		MainController.IsGamePaused = isShow;
	}

	/// <summary>
	/// Возвращает в игру
	/// </summary>
	public void OnBack ()
	{
		StartCoroutine (Show (false));
		_FadePanel.StartCoroutine (_FadePanel.Fade (false));
	}

	/// <summary>
	/// Возвращает в главное меню
	/// </summary>
	public void OnMainMenu ()
	{
		// This runs on _FadePanel because Show(false) deactivates this object, which would stop a
		// coroutine started here before the scene load.
		_FadePanel.StartCoroutine (OnMainMenuCoroutine ());
	}

	/// <summary>
	/// Корутина возврата в главное меню
	/// </summary>
	private IEnumerator OnMainMenuCoroutine ()
	{
		yield return Show (false);
		SceneManager.LoadScene (0);
	}
}
