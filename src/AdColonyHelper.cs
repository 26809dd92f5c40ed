/*
 * Provides a static Init entry point that does nothing when called.
 */
using UnityEngine;

public class AdColonyHelper
{
	public static void Init()
	{
	}
}
