// Stands in for Unity's engine type UnityEngine.ScriptableObject. Field initializers run before
// this constructor, so the serializer can fill the null serialized fields here.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            Serializer.Fill(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
