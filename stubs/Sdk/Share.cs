// Stand-in for the native share plug-in (UM_ShareUtility): prints the title and the text.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string title, string text, Texture2D texture)
        => Debug.Log($"Share: {title}\n{text}\n[image {texture?.width}x{texture?.height}]");
}
