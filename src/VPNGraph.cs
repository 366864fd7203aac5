/*
 * Fills the image inversely to percent, taken as 0 to 1: a percent of 0.25 gives a fill of 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Отображает график скорости для провайдера
/// </summary>
public class VPNGraph : MonoBehaviour
{
	[SerializeField]
	private Image _Image;

	/// <summary>
	/// Обновление графика
	/// </summary>
	/// <param name="percent">Скорость провайдера</param>
	public void UpdateGraph (float percent)
	{
		_Image.fillAmount = 1f - percent;
	}
}
