/*
 * Counts app launches in PlayerPrefs and asks for a rating once the count reaches five, unless the
 * prompt was disabled. Awake increments before Start checks, so the fifth launch prompts; the
 * count then resets to zero, so the prompt repeats every five launches.
 */
using UnityEngine;

public class RateAppPrompt : MonoBehaviour
{
	private const int AppLaunchesForPrompt = 5;

	private void Awake()
	{
		LaunchCount++;
	}

	private void Start()
	{
		if (LaunchCount >= AppLaunchesForPrompt && !DisablePrompt)
		{
			PromptForRating();
		}
	}

	private void PromptForRating()
	{
		LaunchCount = 0;
		NativeToolkit.RateApp(
			UIStrings.RateAppTitleText,
			UIStrings.RateAppContentText,
			UIStrings.RateAppRateButtonText,
			UIStrings.RateAppLaterButtonText,
			UIStrings.RateAppNoButtonText,
			string.Empty,
			OnRateAppDialogResult);
	}

	private int LaunchCount
	{
		get
		{
			return PlayerPrefs.GetInt("LaunchCount");
		}

		set
		{
			PlayerPrefs.SetInt("LaunchCount", value);
		}
	}

	private bool DisablePrompt
	{
		get
		{
			return PlayerPrefs.GetInt("DisablePrompt") == 1;
		}

		set
		{
			PlayerPrefs.SetInt("DisablePrompt", value ? 1 : 0);
		}
	}

	private void OnRateAppDialogResult(string result)
	{
		Debug.Log("Rate app prompt result: " + result);
		// Only results "0" and "2" stop future prompts; any other result keeps them on.
		if (result == "0" || result == "2")
		{
			DisablePrompt = true;
		}
	}
}
