// Stands in for Unity's engine type UnityEngine.AndroidJavaClass: only the device's UnityPlayer
// class exists; any other class name throws, as a missing Java class does.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            if (className != UnityPlayer)
            {
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
        }
    }
}
