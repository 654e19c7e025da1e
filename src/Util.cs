/*
 * Static helper whose CloseGame quits the application. In the Unity editor, Application.Quit does
 * nothing.
 */
using UnityEngine;

public static class Util
{
    public static void CloseGame ()
    {
        Application.Quit();
    }
}
