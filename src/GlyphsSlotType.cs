/// <summary>
/// Glyph slot kinds None, Random, Firm and Inlay, numbered zero to three.
/// </summary>
public enum GlyphsSlotType
{
    None,
    Random,
    Firm,
    Inlay
}
