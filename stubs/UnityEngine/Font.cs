// Stand-in for UnityEngine.Font, FontStyle and CharacterInfo: a font with no glyphs, measuring text by a fixed rule.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        // With no glyph data, a full-width character (CJK and the like) advances by the font size
        // and any other by half of it.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { index = ch, size = size, advance = ch >= 0x1100 ? size : (size + 1) / 2 };
            return true;
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public int advance;

        public float width { get { return advance; } set { advance = (int)value; } }
    }
}
