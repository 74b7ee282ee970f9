// Stand-in for the NativeShare plugin (the device's share sheet): prints what would be shared.
using System.IO;
using UnityEngine;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Engine.Log("Share: \"" + body + "\" with " + (string.IsNullOrEmpty(filePath) ? "no file" :
            filePath + (File.Exists(filePath) ? " (" + mimeType + ")" : " (missing)")) + (string.IsNullOrEmpty(url) ? "" : " " + url));
    }
}
