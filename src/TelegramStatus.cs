/*
 * Every 1 to 2.5 seconds, writes a random percentage from 92 to 99 into the label. Random.Range
 * excludes the integer maximum. It loops until the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TelegramStatus : MonoBehaviour
{
	[SerializeField]
	private Text _Text;

	private Coroutine _StatusCoroutine;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (Status ());
	}

	void OnDestroy ()
	{
		StopAllCoroutines ();
	}

	private IEnumerator Status ()
	{
		while (true)
		{
			yield return new WaitForSeconds (Random.Range (1f, 2.5f));

			_Text.text = string.Format ("{0}%", Random.Range (92, 100));
		}
	}
}
