/*
 * Lazily creates one plain-object instance of T. Instance constructs it on the first call and then
 * runs the Init hook. FreeInstance runs DeInit and clears the instance, so the next Instance call
 * builds a fresh one; it requires a live instance.
 */
using UnityEngine;

public class Singleton<T> where T : Singleton<T>, new()
{
	private static T sm_instance;
	
	static Singleton() 
	{
	}
	
	public static T Instance()
	{
		if (sm_instance == null)
		{
			sm_instance = new T();
			sm_instance.Init();
		}
		return sm_instance;
	}
	
	public static bool IsAlive()
	{
		if (sm_instance == null)
		{
			return false;
		}
		return true;
	}
	
	public static void FreeInstance() 
	{
		sm_instance.DeInit();
		sm_instance = null;
	}
	
	protected virtual void Init() {	}
	
	protected virtual void DeInit() {	}
}
