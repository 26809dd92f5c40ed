// Stands in for Unity's engine type UnityEngine.Font: a font that has every printable character,
// as a dynamic font falling back to the system's does.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public bool HasCharacter(char c)
        {
            return !char.IsControl(c);
        }
    }
}
