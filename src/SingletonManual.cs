//singleton version , not MonoBehaviour
using UnityEngine;

/// <summary>
/// Holds one shared T per closed generic type in a static field. SetInstance stores it, both
/// getters return it, and FreeInstance resets it to null, because T is a class.
/// </summary>
public class SingletonManual<T> where T : class, new ()
{
    //---members-----------
    static T sm_instance;       //singleton instance
    
    public static void SetInstance( T instance )
    {
        sm_instance = instance;
    }

    public static T Instance()
    {
        return sm_instance;
    }

    public static T TryInstance()
    {
        return sm_instance;
    }

    public static void FreeInstance()
    {
        sm_instance = default(T);
    }
}
