/*
 * Captures the full screen, keeps the texture in memory and writes it as a PNG to the persistent
 * data folder. It remembers both the texture and the file path so DeleteTempScreen can clean them
 * up.
 */
using UnityEngine;
using System.IO;
using System;

public static class Screenshot {
    public static string tempScreenDestination;
    public static Texture2D tempScreenTexture;

    public static void MakeScreen()
    {

        Texture2D newTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        newTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        // Destroys the previous capture before replacing it, so only one texture is held at a
        // time.
        UnityEngine.Object.Destroy(tempScreenTexture);
        tempScreenTexture = newTexture;


        byte[] tempScreen = newTexture.EncodeToPNG();


        // File names are timestamped to the second, so two captures in the same second share a
        // path and the later one overwrites the earlier.
        tempScreenDestination =
        Path.Combine(Application.persistentDataPath,
                    DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

        File.WriteAllBytes(tempScreenDestination, tempScreen);




    }

    public static void DeleteTempScreen()
    {
        // Cleanup happens only when the file exists. Otherwise the texture and path are left as
        // they are.
        if (File.Exists(tempScreenDestination))
        {
            File.Delete(tempScreenDestination);
            UnityEngine.Object.Destroy(tempScreenTexture);
            tempScreenTexture = null;
            tempScreenDestination = null;
        }
    }
}
