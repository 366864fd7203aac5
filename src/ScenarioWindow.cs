/*
 * Presents a story event. It fills the title and button labels and types out the description.
 * Cancel applies the scenario to the player and shows a popup with the scenario's text, while OK
 * just closes the window and unpauses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScenarioWindow : MonoBehaviour
{
	[SerializeField]
	private MainController _MainController;
	[SerializeField]
	private Text _Title;
	[SerializeField]
	private Text _Description;
	[SerializeField]
	private Text _OnOkText;
	[SerializeField]
	private Text _OnCancelText;
	[SerializeField]
	private PopupWindow _Popup;

	private Scenario _Scenario;

	public void ShowScenario (Scenario scenario)
	{
		_Scenario = scenario;
		gameObject.SetActive (true);
		_Title.text = scenario.Title;
		_Description.text = string.Empty;
		_OnOkText.text = scenario.OnOkText;
		_OnCancelText.text = scenario.OnCancelText;

		StartCoroutine (ShowDescription (scenario.Description));
	}

	private IEnumerator ShowDescription (string description)
	{
		const float animTime = 3f;
		const float symbolPeriod = 0.02f;
		SoundManager.Instance.PlaySound (SoundManager.Sounds.Typing);
		float timer = 0f;
		int length = description.Length;
		int currentPos = 0;
		while (timer <= animTime)
		{
			if (currentPos >= description.Length)
			{
				break;
			}
			// Each step adds ceil(length / 150) characters, where 150 is 3 s divided by 0.02 s. A
			// 300-character text adds 2 per step, and a 100-character text adds 1 per step and
			// takes about 2 s.
			for (int a = 0; a < Mathf.CeilToInt(length / (animTime / symbolPeriod)) && currentPos < description.Length; a++)
			{
				_Description.text += description [currentPos];
				currentPos++;
			}
			yield return new WaitForSecondsRealtime (symbolPeriod);
			timer += symbolPeriod;
		}
		// Appends any characters still left when the 3 s budget ends.
		for (int a = currentPos; a < description.Length; a++)
		{
			_Description.text += description [a];
		}
	}

	public void OnOk ()
	{
		Close ();
		MainController.IsGamePaused = false;
	}

	public void OnCancel ()
	{
		// The pause is not cleared here; PopupWindow.Close clears it when the popup is dismissed.
		_Scenario.Activate (_MainController.Player);
		_Popup.Show ("Вы потеряли половину бюджета!", _Scenario.PopupText, null);
		Close ();
	}

	private void Close ()
	{
		// Stops the typing sound that ShowDescription started.
		SoundManager.Instance.Stop ();
		gameObject.SetActive (false);
	}
}
