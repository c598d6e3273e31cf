/*
 * Builds the visual tree for one scale-chord tile in code: a Border wrapping a RomanNumeralView.
 * The tile's size, margin, outline shape, chord text and color are all bound to the data item each
 * tile receives as its binding context. Every call to LoadDataTemplate creates a fresh tree, and
 * wires its tap to the page passed at construction.
 */
using Microsoft.Maui.Controls;
using FourPartHarmony.Controls;

namespace FourPartHarmony.Views
{
    public partial class VoiceLeadingPage : ContentPage
    {
        private sealed partial class ScaleChordTemplate
        {
            /// <summary>
            /// The page, whose handler every tile reports its taps to.
            /// </summary>
            private readonly VoiceLeadingPage root;

            public ScaleChordTemplate(VoiceLeadingPage root)
            {
                this.root = root;
            }

            internal object LoadDataTemplate()
            {
                // New instances on every call, so no two tiles share a view.
                var rnv = new RomanNumeralView();
                var scaleChordBorder = new Border();
                scaleChordBorder.StyleId = "scaleChordBorder";

                scaleChordBorder.SetBinding(View.MarginProperty, new Binding("Margin"));
                scaleChordBorder.SetBinding(VisualElement.HeightRequestProperty, new Binding("ScaleChordHeight"));
                // A dynamic resource, so the outline follows later replacements of the "Outline"
                // resource entry.
                scaleChordBorder.SetDynamicResource(Border.StrokeProperty, "Outline");
                scaleChordBorder.SetBinding(Border.StrokeShapeProperty, new Binding("StrokeShape"));
                scaleChordBorder.SetValue(Border.StrokeThicknessProperty, 1.0);
                scaleChordBorder.SetBinding(VisualElement.WidthRequestProperty, new Binding("ScaleChordWidth"));

                // Uses the border itself as the binding source rather than the data item, so the
                // numeral view mirrors the border's background.
                rnv.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: scaleChordBorder));
                rnv.SetBinding(RomanNumeralView.ChordProperty, new Binding("ChordName"));
                rnv.SetBinding(VisualElement.HeightRequestProperty, new Binding("ScaleChordHeight"));
                rnv.SetBinding(RomanNumeralView.NumeralProperty, new Binding("Chord.RomanNumeral"));
                // Evaluating root here throws if the page given to the constructor was null.
                rnv.Tapped += root.RomanNumeralView_Tapped;
                rnv.SetBinding(VisualElement.WidthRequestProperty, new Binding("ScaleChordWidth"));
                rnv.SetBinding(RomanNumeralView.ColorProperty, new Binding("Color"));

                scaleChordBorder.SetValue(Border.ContentProperty, rnv);
                return scaleChordBorder;
            }
        }
    }
}
