/*
 * Holds static accessors on the nested `ElementAccessors` class for chord elements and borders.
 * Each getter returns a value paired with a presence flag. Each setter changes its target only
 * when the target exists. Each `...Target` method returns the element or border itself as
 * `object`.
 */
using FphBase.DataClasses;
using MusicLib.Common;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
    /// <summary>
    /// Null-safe accessors for chord elements and borders. Each getter
    /// returns the value together with whether the element was present.
    /// </summary>
    sealed partial class ElementAccessors
    {
        /// <summary>
        /// A null element gives `default`, that is (zero Thickness, false), so callers must check
        /// `HasValue` rather than the value.
        /// </summary>
        static (Thickness Value, bool HasValue) GetMargin(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.Margin, true);
        }

        /// <summary>
        /// Returns the same instance that the margin is read from, typed as `object`.
        /// </summary>
        static object? MarginTarget(ScaleChordElement? element) => element;

        static (float Value, bool HasValue) GetScaleChordHeight(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.ScaleChordHeight, true);
        }

        static object? HeightTarget(ScaleChordElement? element) => element;

        static (IShape Value, bool HasValue) GetStrokeShape(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.StrokeShape, true);
        }

        static object? StrokeShapeTarget(ScaleChordElement? element) => element;

        static (float Value, bool HasValue) GetScaleChordWidth(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.ScaleChordWidth, true);
        }

        static object? WidthTarget(ScaleChordElement? element) => element;

        /// <summary>
        /// For a null border the value is null and the flag is false.
        /// </summary>
        static (Color Value, bool HasValue) GetBackgroundColor(Border? border)
        {
            if (border is null)
            {
                return default;
            }

            return (border.BackgroundColor, true);
        }

        /// <summary>
        /// A null border is skipped silently, with no error.
        /// </summary>
        static void SetBackgroundColor(Border? border, Color color)
        {
            if (border is not null)
            {
                border.BackgroundColor = color;
            }
        }

        static object? BackgroundColorTarget(Border? border) => border;

        static (string Value, bool HasValue) GetChordName(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.ChordName, true);
        }

        static object? ChordNameTarget(ScaleChordElement? element) => element;

        /// <summary>
        /// Reads the same `ScaleChordHeight` as `GetScaleChordHeight`, so the two always agree.
        /// </summary>
        static (float Value, bool HasValue) GetLayoutHeight(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.ScaleChordHeight, true);
        }

        static object? LayoutHeightTarget(ScaleChordElement? element) => element;

        /// <summary>
        /// Both a null element and an element whose `Chord` is null give `default`, so `HasValue`
        /// alone does not tell which one was missing.
        /// </summary>
        static (RomanNumeral Value, bool HasValue) GetRomanNumeral(ScaleChordElement? element)
        {
            var chord = element?.Chord;
            if (chord is null)
            {
                return default;
            }

            return (chord.RomanNumeral, true);
        }

        static object? RomanNumeralTarget(ScaleChordElement? element) => element;

        /// <summary>
        /// Unlike the other accessors, this takes a non-nullable element and reads `Chord`
        /// directly, returning it as `object`.
        /// </summary>
        static object? GetChord(ScaleChordElement element) => element.Chord;

        /// <summary>
        /// Reads the same `ScaleChordWidth` as `GetScaleChordWidth`.
        /// </summary>
        static (float Value, bool HasValue) GetLayoutWidth(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.ScaleChordWidth, true);
        }

        static object? LayoutWidthTarget(ScaleChordElement? element) => element;

        static (Color Value, bool HasValue) GetColor(ScaleChordElement? element)
        {
            if (element is null)
            {
                return default;
            }

            return (element.Color, true);
        }

        /// <summary>
        /// Does nothing for a null element, so a missing element is never created or reported.
        /// </summary>
        static void SetColor(ScaleChordElement? element, Color color)
        {
            if (element is not null)
            {
                element.Color = color;
            }
        }

        static object? ColorTarget(ScaleChordElement? element) => element;
    }
}
