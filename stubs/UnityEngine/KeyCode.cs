// Stands in for Unity's engine type UnityEngine.KeyCode.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        KeypadEnter = 271
    }
}
