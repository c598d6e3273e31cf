/*
 * Mutable holder for the parts of a Roman numeral chord label: only Numeral is set at
 * construction, the other strings start null and Additional starts as an empty list.
 */
namespace MusicLib.Common;

public class RomanNumeral(string numeral)
{
    public string? Index { get; set; }
    public List<string> Additional { get; } = new List<string>();
    public string? Numeral { get; set; } = numeral;
    public string? SecondaryNumeral { get; set; }
    public string? UpperIndex { get; set; }
    public string? BottomIndex { get; set; }
}
