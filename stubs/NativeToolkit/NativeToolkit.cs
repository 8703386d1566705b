// Stand-in for the NativeToolkit plug-in (device gallery and native dialogs), a device that is not
// rebuilt: images go into a Gallery folder under Application.persistentDataPath; the rate dialog
// is printed and answered with the button index that the host or a test set.
using System;
using System.IO;
using UnityEngine;

public class NativeToolkit : MonoBehaviour
{
    public static event Action<string> OnImageSaved;

    /// <summary>
    /// Stand-in only: the button the next rate dialog answers with ("1" is Later).
    /// </summary>
    public static string RateAppAnswer = "1";

    public static void SaveImage(Texture2D texture, string fileName, string fileType)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName + "." + fileType);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        if (OnImageSaved != null)
        {
            OnImageSaved(path);
        }
    }

    public static void RateApp(string title, string message, string positiveBtnText, string neutralBtnText, string negativeBtnText, string appleId, Action<string> callback)
    {
        Debug.Log("[" + title + "] " + message + " [" + positiveBtnText + "] [" + neutralBtnText + "] [" + negativeBtnText + "]");
        string answer = RateAppAnswer;
        RateAppAnswer = "1";
        callback(answer);
    }

    internal static void Reset()
    {
        OnImageSaved = null;
    }
}
