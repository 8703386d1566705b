/*
 * Tracks a one-time free trial: the start moment is kept in PlayerPrefs as a file-time string,
 * loaded in Start and compared with DateTime.Now against 10 days, or one minute when
 * ShortFreeTrialTime is set. Start calls FlowPlayStore.RefreshHasProVersion only after the stored
 * date is loaded.
 */
using System;
using UnityEngine;

public class TrialVersionService : MonoBehaviour
{
	private const string TrialVersionStartDateKey = "TrialVersionStartDate";

	private static TimeSpan FreeTrialTimePeriod = new TimeSpan(10, 0, 0, 0, 0);

	public static DateTime? TrialVersionStartDate { get; private set; }

	private void Start()
	{
		if (GlobalFlags.ResetFreeTrialTime)
		{
			PlayerPrefs.SetString("TrialVersionStartDate", null);
		}
		if (GlobalFlags.ShortFreeTrialTime)
		{
			TrialVersionService.FreeTrialTimePeriod = new TimeSpan(0, 1, 0);
		}
		string @string = PlayerPrefs.GetString("TrialVersionStartDate");
		if (!string.IsNullOrEmpty(@string))
		{
			// long.Parse throws if the stored value is not numeric; FromFileTime returns local
			// time, matching DateTime.Now below.
			long fileTime = long.Parse(@string);
			TrialVersionService.TrialVersionStartDate = new DateTime?(DateTime.FromFileTime(fileTime));
			Debug.Log("Free trial loaded: " + TrialVersionService.TrialVersionStartDate);
		}
		FlowPlayStore.RefreshHasProVersion();
	}

	public static void GiveFreeTrial()
	{
		if (TrialVersionService.TrialVersionStartDate != null)
		{
			Debug.LogError("Can't start another free trial");
		}
		TrialVersionService.TrialVersionStartDate = new DateTime?(DateTime.Now);
		PlayerPrefs.SetString("TrialVersionStartDate", TrialVersionService.TrialVersionStartDate.Value.ToFileTime().ToString());
		Debug.Log("Free trial given: " + TrialVersionService.TrialVersionStartDate);
	}

	public static bool HasFreeTrial
	{
		get
		{
			// A null start date means no trial, so both properties are false; a trial started at
			// noon on day 0 is active until noon on day 10.
			return TrialVersionService.TrialVersionStartDate != null && DateTime.Now - TrialVersionService.TrialVersionStartDate.Value < TrialVersionService.FreeTrialTimePeriod;
		}
	}

	public static bool TrialExpired
	{
		get
		{
			return TrialVersionService.TrialVersionStartDate != null && DateTime.Now - TrialVersionService.TrialVersionStartDate.Value > TrialVersionService.FreeTrialTimePeriod;
		}
	}
}
