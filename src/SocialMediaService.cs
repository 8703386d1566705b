/*
 * Shares a fixed store link through the Facebook SDK, initialising it first when needed, and calls
 * handleSuccessfulPost only for a post that was not cancelled and has a post id. With
 * SkipFacebookPost set, the callback runs at once without sharing.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public class SocialMediaService
{
	public static void ShareAppLinkOnFacebook(Action handleSuccessfulPost)
	{
		if (GlobalFlags.SkipFacebookPost)
		{
			handleSuccessfulPost();
			return;
		}
		if (!FB.IsInitialized)
		{
			// The share waits for the init callback.
			FB.Init(delegate()
			{
				SocialMediaService.ShareAppLink(handleSuccessfulPost);
			}, null, null);
		}
		else
		{
			SocialMediaService.ShareAppLink(handleSuccessfulPost);
		}
	}

	private static void ShareAppLink(Action handleSuccessfulPost)
	{
		FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.GalroBex.FlowPlay"), "Viscosity Liquid Fire", "Play with fire, water, smoke, and more!", null, delegate(IShareResult shareResult)
		{
			SocialMediaService.ShareResponse(shareResult, handleSuccessfulPost);
		});
	}

	private static void ShareResponse(IShareResult shareResult, Action handleSuccessfulPost)
	{
		Debug.Log("SHARE RESPONSE: " + shareResult.RawResult);
		if (shareResult.Cancelled || string.IsNullOrEmpty(shareResult.PostId))
		{
			return;
		}
		handleSuccessfulPost();
	}
}
