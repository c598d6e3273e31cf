/*
 * Holds the data and layout sizes for one chord tile of a scale. ChordName builds the label from
 * Chord, ChordType and Root, while the layout getters choose a base size for the current
 * Options.DisplayOptions.AspectRatio and pass it through Options.DisplayOptions.Recalculate. Every
 * getter reads the shared display options on each call, so a changed ratio is picked up the next
 * time a binding reads it.
 */
using Common.Extensions;
using MusicLib.Common;
using MusicLib.Theory;
using Color = Microsoft.Maui.Graphics.Color;
using Shapes = Microsoft.Maui.Controls.Shapes;
using Thickness = Microsoft.Maui.Thickness;

namespace FphBase.DataClasses
{
    public class ScaleChordElement
    {
        #region Public Properties

        public Color Color { get; set; }

        public ScaleChord Chord { get; set; }

        /// <summary>
        /// Reads Chord.Chord.Properties, so Chord must be set before the label is read. ChordType
        /// and Root are separate properties and are not derived from Chord here.
        /// </summary>
        public string ChordName
        {
            get
            {
                var figuredBass = string.Empty;

                // The bare root name is returned only when all three tests pass: the chord is a
                // triad, ChordType is MajorTriad or MinorTriad, and Sus2 or Sus4 is set. For
                // example, a major-triad chord flagged Sus4 gets no type suffix; every other case
                // appends the ChordType description to the root name.
                if (Chord.Chord.Properties.Triad)
                {
                    if (ChordType == ChordType.MajorTriad || ChordType == ChordType.MinorTriad)
                    {
                        if (Chord.Chord.Properties.Sus2 || Chord.Chord.Properties.Sus4)
                            return Root.ToString(false);
                    }
                    return Root.ToString(false) + ChordType.GetDescription() + figuredBass;
                }
                return Root.ToString(false) + ChordType.GetDescription() + figuredBass;
            }
        }

        public ChordType ChordType { get; set; }

        public Note Root { get; set; }

        /// <summary>
        /// The two-argument MAUI Thickness sets the left and right sides from its first value and
        /// the top and bottom sides from its second, so ASPECT43 starts from 3 horizontally and 1
        /// vertically before scaling.
        /// </summary>
        public Thickness Margin
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(new Thickness(3, 2));
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(new Thickness(3, 1));
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(new Thickness(3, 3));
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(new Thickness(3, 3));
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(new Thickness(2, 2));
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(new Thickness(3, 3));
                    // All six AspectRatio members have their own case, so this unscaled fallback
                    // is reached only when the ratio holds a value outside the named members.
                    default: return new Thickness(2, 0); 
                }
            }
        }

        /// <summary>
        /// For example, ASPECT43 passes 30.4 to Recalculate, while the fallback returns a flat 30
        /// with no scaling.
        /// </summary>
        public float ScaleChordHeight
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(34.2f);
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(30.4f);
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(41.8f);
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(45.6f);
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(44);
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(53);
                    default: return 30; 
                }
            }
        }

        /// <summary>
        /// The widths follow the same pattern as the heights, so ASPECT53 and ASPECT169 share the
        /// same 49.4 base.
        /// </summary>
        public float ScaleChordWidth
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(47.12f);
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(45.6f);
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(49.4f);
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(49.4f);
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(48);
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(51);
                    default: return 80; 
                }
            }
        }
        
        /// <summary>
        /// Each read creates a new RoundRectangle with corner radius 3 for every ratio. The ratio
        /// only decides whether Recalculate is applied, and the fallback skips it.
        /// </summary>
        public IShape StrokeShape
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(new Shapes.RoundRectangle { CornerRadius = 3.0 });
                    default: return new Shapes.RoundRectangle { CornerRadius = 3.0 }; 
                }
            }
        }

        #endregion
    }
}
