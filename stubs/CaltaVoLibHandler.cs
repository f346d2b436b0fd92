// Stand-in for CaltaVoLibHandler, the game's native library: its Facebook share prints the share.
using UnityEngine;

public class CaltaVoLibHandler
{
    public static readonly CaltaVoLibHandler Instance = new CaltaVoLibHandler();

    public void FBShare(string text)
    {
        Debug.Log("Facebook share: \"" + text + "\"");
    }
}
