/*
 * Holds one group of voice-leading chords, their key, and a coloring flag for display. Its padding
 * and grand-staff size getters choose a base value for the current
 * Options.DisplayOptions.AspectRatio and scale it with Options.DisplayOptions.Recalculate. Each
 * getter reads the shared display options on every call. Values outside the six named ratios fall
 * back to fixed, unscaled sizes.
 */
using MusicLib.Theory;
using Microsoft.Maui;
using Shapes = Microsoft.Maui.Controls.Shapes;

namespace FphBase.DataClasses
{
    public class VoiceLeadingChordsItem
    {
        public bool Colorify { get; set; }

        public List<VoiceLeadingChord> Chords { get; set; }

        public Key Key { get; set; }

        public Thickness BorderPadding
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    // With two arguments, the first value sets left and right and the second sets
                    // top and bottom. For example, ASPECT53 starts from 5 horizontally and 3
                    // vertically before scaling.
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(new Thickness(4, 4));
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(new Thickness(3, 2));
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(new Thickness(5, 3));
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(new Thickness(4, 2));
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(new Thickness(4, 2));
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(new Thickness(4, 4));
                    // The one-argument Thickness applies 5 to all four sides, and this fallback is
                    // not scaled.
                    default: return new Thickness( 5 ); 
                }
            }
        }

        /// <summary>
        /// For example, ASPECT169 passes 68.4 to Recalculate; ASPECT32 and ASPECT43 share 53.2, and
        /// the fallback returns a flat 100.
        /// </summary>
        public float GrandStaffHeight
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(53.2f);
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(53.2f);
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(60.8f);
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(68.4f);
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(70);
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(83.6f);
                    default: return 100; 
                }
            }
        }

        /// <summary>
        /// The fallback width of 55 is returned without Recalculate, like the other fallbacks.
        /// </summary>
        public float GrandStaffWidth
        {
            get
            {
                switch(Options.DisplayOptions.AspectRatio)
                {
                    case Options.AspectRatio.ASPECT32: return Options.DisplayOptions.Recalculate(38f);
                    case Options.AspectRatio.ASPECT43: return Options.DisplayOptions.Recalculate(34.2f);
                    case Options.AspectRatio.ASPECT53: return Options.DisplayOptions.Recalculate(41.8f);
                    case Options.AspectRatio.ASPECT169: return Options.DisplayOptions.Recalculate(45.6f);
                    case Options.AspectRatio.ASPECT1610: return Options.DisplayOptions.Recalculate(45);
                    case Options.AspectRatio.ASPECT209: return Options.DisplayOptions.Recalculate(57);
                    default: return 55; 
                }
            }
        }
    }
}
