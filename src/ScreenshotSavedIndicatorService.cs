/*
 * Shows a saved-screenshot overlay and fades it out: ShowAndFadeOut stamps the current time, and
 * Update holds alpha at 1 for 0.75 s, then lowers it linearly to 0 over another 0.75 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotSavedIndicatorService : MonoBehaviour
{
	private const float FadeTime = 0.75f;
	private const float FullOpacityTime = 0.75f;

	private CanvasGroup _canvas;
	/// <summary>
	/// Starting at -1.5 puts the first frames past the fade window, so the overlay begins hidden.
	/// </summary>
	private float _timeShown = -FadeTime * 2f;

	private float Alpha
	{
		get { return _canvas.alpha; }
		set
		{
			if (Alpha != value)
			{
				_canvas.alpha = value;
			}
		}
	}

	private void Start()
	{
		_canvas = gameObject.GetComponent<CanvasGroup>();
		var contentText = gameObject.GetComponentInChildren<Text>();
		contentText.text = UIStrings.ScreenshotSaved;
	}

	private void Update()
	{
		var timeSinceShown = Time.time - _timeShown;
		// FadeTime * 2 marks the end of the fade only because both constants are 0.75.
		if (timeSinceShown >= FadeTime * 2f)
		{
			Alpha = 0f;
			return;
		}
		if (timeSinceShown < FullOpacityTime)
		{
			Alpha = 1f;
			return;
		}

		timeSinceShown -= FullOpacityTime;
		// Example: 1.125 s after showing, 1.125 - 0.75 = 0.375 and alpha = 1 - 0.375 / 0.75 = 0.5.
		Alpha = 1f - (timeSinceShown / FadeTime);
	}

	public static void ShowAndFadeOut()
	{
		var gameObject = GameObject.FindGameObjectWithTag("ScreenshotSaved");
		var instance = gameObject.GetComponent<ScreenshotSavedIndicatorService>();
		instance._timeShown = Time.time;
	}
}
