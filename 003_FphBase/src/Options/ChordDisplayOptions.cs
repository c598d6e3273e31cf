/*
 * Three chord display choices, Show, Hide and Colorify, valued zero to two.
 */
using Common.Extensions;

namespace FphBase.Options
{
    public enum ChordDisplayOptions
    {
        Show, Hide, Colorify
    }
}
