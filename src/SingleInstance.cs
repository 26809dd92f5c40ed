using UnityEngine;

public class SingleInstance : Singleton<SingleInstance>
{
	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool Check()
	{
		return true;
	}// Check
}// Class SingleInstance
