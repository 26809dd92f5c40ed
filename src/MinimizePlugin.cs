/*
 * Provides two parameterless static entry points that take no action when called.
 */
using UnityEngine;

public class MinimizePlugin
{
    public static void Init()
    {
    }

    public static void FocusToBrowser()
    {
    }
}
