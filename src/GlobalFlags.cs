/*
 * Process-wide switches read by the other services. The readonly flags have no initializer or
 * static constructor, so each stays false; only DeviceSupportsFlowplay and the two
 * ProVersion…Selected fields change at run time.
 */
using SmartLocalization;
using UnityEngine;

public static class GlobalFlags
{
	public static bool DeviceSupportsFlowplay = false;

	public static readonly bool ShowDeviceNotSupportedDialog;

	public static readonly bool SaveFluidTypeIcons;

	public static readonly bool ShowRenderTextureMemoryUsage;

	public static readonly bool SpaceBarCaptureScreen;

	public static readonly bool ResetProVersionOnStartup;

	public static readonly bool ShowDebugPanel;

	public static readonly bool EmulateScreenshot;

	public static readonly bool SmallerFluidEmitter;

	public static readonly bool ShortFreeTrialTime;

	public static readonly bool ResetFreeTrialTime;

	public static readonly bool SkipFacebookPost;

	public static bool ProVersionFluidSelected;

	public static bool ProVersionColorSelected;

	/// <summary>
	/// True while either a pro-only colour or a pro-only fluid is chosen; ScreenshotService blocks
	/// captures on it.
	/// </summary>
	public static bool ProVersionSelected
	{
		get
		{
			return GlobalFlags.ProVersionColorSelected || GlobalFlags.ProVersionFluidSelected;
		}
	}
}
