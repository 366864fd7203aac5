/*
 * Shows a message popup with a title, a description and an optional OK callback. Close hides it
 * and clears the shared pause flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Контроллер всплывающего сообщения
/// </summary>
public class PopupWindow : MonoBehaviour
{
	[SerializeField]
	private Text _Title;
	[SerializeField]
	private Text _DescriptionText;
	[SerializeField]
	private Button[] _Buttons;

	private Action _OnOk;

	/// <summary>
	/// Отображает всплывающее окно
	/// </summary>
	/// <param name="text">Заголовок окна</param>
	/// <param name="description">Описание окна</param>
	/// <param name="onOk">Событие на нажатие кнопки OK</param>
	public void Show (string text, string description, Action onOk = null)
	{
		gameObject.SetActive (true);
		_Title.text = text;
		_DescriptionText.text = description;
		_OnOk = onOk;
		// The button at index 1 appears only when a callback is given, so _Buttons needs at least
		// two entries.
		_Buttons [1].gameObject.SetActive (onOk != null);
	}

	/// <summary>
	/// Вызывает событие OK и закрывает окно
	/// </summary>
	public void OnOk ()
	{
		if (_OnOk != null)
		{
			_OnOk.Invoke ();
		}
		// The callback runs before the window hides and unpauses the game.
		Close ();
	}

	/// <summary>
	/// Закрывает окно
	/// </summary>
	public void Close ()
	{
		gameObject.SetActive (false);
		MainController.IsGamePaused = false;
	}
}
