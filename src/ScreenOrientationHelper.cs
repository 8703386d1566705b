/*
 * Detects orientation changes by comparing a snapshot taken by RememberCurrentOrientation with the
 * current screen size.
 */
using UnityEngine;

public class ScreenOrientationHelper
{
	private bool _wasPortrait;

	public void RememberCurrentOrientation()
	{
		_wasPortrait = IsPortraitMode();
	}

	public bool BecamePortraitMode
	{
		get
		{
			return !_wasPortrait && IsPortraitMode();
		}
	}

	public bool BecameLandscapeMode
	{
		get
		{
			return _wasPortrait && !IsPortraitMode();
		}
	}

	public static bool IsPortraitMode()
	{
		// A square screen counts as landscape.
		return Screen.width < Screen.height;
	}
}
