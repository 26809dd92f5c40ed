// Stands in for Unity's engine type UnityEngine.SystemLanguage.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Russian = 30,
        Spanish = 34
    }
}
