/*
 * Checks at Awake whether the GPU meets the fluid view's needs and records the result in
 * GlobalFlags.DeviceSupportsFlowplay. If a check fails or is forced by a flag, it disables the
 * fluid simulation and its manipulators, blackens the fluid image and shows a dialog. Start sets
 * whether the debug panel is shown, and Escape quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetupDevice : MonoBehaviour
{
    private void Awake()
    {
        CheckHardware();
    }

    void Start()
    {
        GameObject.FindGameObjectWithTag("DebugPanel").SetActive(GlobalFlags.ShowDebugPanel);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
    }

    private void CheckHardware()
    {
        // Concatenating onto null gives plain text in C#, so message stays null only when no check
        // adds a line.
        string message = null;

        // ShowDeviceNotSupportedDialog forces this message even when the size is 1024 or more.
        if (GlobalFlags.ShowDeviceNotSupportedDialog || SystemInfo.maxTextureSize < 1024)
            message += "At lest 1024 texture size required. Device has " + SystemInfo.maxTextureSize + ".\n";

        if (!SystemInfo.supportsRenderTextures)
            message += "Render textures aren't supported by your device.\n";
        else
        if (GlobalFlags.ShowDeviceNotSupportedDialog || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
            message += "ARGB32 render texture support required.\n";

        if (!string.IsNullOrEmpty(message))
        {
            GlobalFlags.DeviceSupportsFlowplay = false;
            FluidBehavior.FindInScene().enabled = false;
            GameObject.FindGameObjectWithTag("Fluid").GetComponent<RawImage>().color = Color.black;
            var dialog = DialogService.FindInScene();
            GameObject.Find("FluidManipulators").SetActive(false);

            dialog.ShowDialog("Minimum Requirements Not Met", message, null, "OK", null);
        }
        else
        {
            GlobalFlags.DeviceSupportsFlowplay = true;
        }
    }
}
