// Stands in for Unity's engine type UnityEngine.KeyCode.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        KeypadEnter = 271,
        Menu = 319
    }
}
