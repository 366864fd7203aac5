/*
 * Screenshots the screen area covered by this RectTransform. Capture starts a coroutine that waits
 * until the frame has finished rendering, reads those pixels into a new texture and passes it to
 * the callback.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Компонент, позволяющий осуществлять скриншоты UI частей
/// </summary>
public class UIWidgetCapturer : MonoBehaviour
{
	private RectTransform _Widget;
	[SerializeField]
	private Canvas _Canvas;
	private int width;
	private int height;

	void Awake ()
	{
		_Widget = GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Осуществляет захват UI компонента в фотографию
	/// </summary>
	/// <param name="onEndCapture">Конец</param>
	public void Capture (Action<Texture2D> onEndCapture)
	{
		StartCoroutine (CaptureCoroutine (onEndCapture));
	}

	/// <summary>
	/// Конец
	/// </summary>
	private IEnumerator CaptureCoroutine (Action<Texture2D> onEndCapture)
	{
		// The texture size is the rect's size in screen pixels, truncated to whole numbers.
		width = (int)(_Widget.rect.width * _Canvas.scaleFactor);
		height = (int)(_Widget.rect.height * _Canvas.scaleFactor);
		Texture2D texture = new Texture2D (width, height, TextureFormat.ARGB32, false);

		Vector3[] corners = new Vector3[4];
		_Widget.GetWorldCorners (corners);

		// ReadPixels reads the rendered frame, so the read waits until rendering ends.
		yield return new WaitForEndOfFrame ();

		// corners[0] is the bottom-left corner, which matches ReadPixels' bottom-left screen
		// origin once Camera.main projects it.
		texture.ReadPixels (new Rect (Camera.main.WorldToScreenPoint (corners [0]), new Vector2 (width, height)), 0, 0);

		texture.Apply ();

		if (onEndCapture != null)
		{
			onEndCapture.Invoke (texture);
		}
	}
}
