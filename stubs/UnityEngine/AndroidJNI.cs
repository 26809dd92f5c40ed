// Stands in for Unity's engine type UnityEngine.AndroidJNI.
namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
