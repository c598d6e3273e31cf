/*
 * Reads the main display's pixel size and density through MAUI's DeviceDisplay and turns them into
 * scaling helpers. Device-independent sizes are pixels divided by density, and SizeClass buckets
 * the width in those units. AspectRatio matches the screen to the closest entry of
 * _referenceDisplays. Each Recalculate overload multiplies by a factor built from that entry, and
 * every property read queries the display again.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;

namespace FphBase.Options
{
    // Support scaling for app
    public static class DisplayOptions
    {
        private const float _refDensity = 2.625f;

        public static AspectRatio AspectRatio
        {
            get
            {
                DisplayInfo displayInfo = DeviceDisplay.Current.MainDisplayInfo;
                return NearestNormalAspectRatio((float)displayInfo.Width, (float)displayInfo.Height);
            }
        }

        public static float Density => (float)DeviceDisplay.Current.MainDisplayInfo.Density;

        public static float Height => (float)DeviceDisplay.Current.MainDisplayInfo.Height;

        public static float HeightDp
        {
            get
            {
                DisplayInfo displayInfo = DeviceDisplay.Current.MainDisplayInfo;
                return (float)(displayInfo.Height / displayInfo.Density);
            }
        }
        public static WindowSizeClass SizeClass => GetSizeClass(WidthDp);

        public static float Width => (float)DeviceDisplay.Current.MainDisplayInfo.Width;

        public static float WidthDp
        {
            get
            {
                DisplayInfo displayInfo = DeviceDisplay.Current.MainDisplayInfo;
                return (float)(displayInfo.Width / displayInfo.Density);
            }
        }

        public static WindowSizeClass GetSizeClass(float width)
        {
            // Bounds are inclusive: a width of exactly 320 is COMPACT, a 411 dp width falls in
            // SMALL, and anything above 840 is EXPANDED.
            if (width <= 320) return WindowSizeClass.COMPACT;
            if (width <= 480) return WindowSizeClass.SMALL;
            if (width <= 840) return WindowSizeClass.MEDIUM;

            return WindowSizeClass.EXPANDED;
        }

        public static AspectRatio NearestNormalAspectRatio(float width, float height)
        {
            float? nearestRatio = null;
            AspectRatio retVal = AspectRatio.ASPECT209;

            // Orientation is normalised so the ratio is always long side over short side;
            // 1080x2400 and 2400x1080 both give about 2.22.
            if(width < height)
            {
                var tmp = width;
                width = height;
                height = tmp;
            }

            float actualRatio = width / height;

            foreach(var kv in _referenceDisplays)
            {
                var refDisplay = kv.Value;
                var referenceRatio = refDisplay.WidthRatio / refDisplay.HeightRatio;

                // The first entry seeds the search, and later entries replace it only when
                // strictly closer, so a tie keeps the earlier entry.
                if(nearestRatio == null || Math.Abs(actualRatio - referenceRatio) < Math.Abs(actualRatio - nearestRatio.Value))
                {
                    nearestRatio = referenceRatio;
                    retVal = kv.Key;
                }
            }

            return retVal;
        }

        public static double Recalculate(double value)
        {
            // The key always exists here, because NearestNormalAspectRatio returns only keys of
            // this dictionary or the ASPECT209 default, which is also present.
            var refDisplay = _referenceDisplays[AspectRatio];
            // Width / Density is the device width in dp, so the factor is that width over the
            // reference width in dp. If the reference Width is 1080 and its Density 2.625, a 1440
            // px screen at density 3.5 gives 2.625*1440/(1080*3.5) = 1.0, leaving values
            // unchanged.
            var ratio = refDisplay.Density * Width / (refDisplay.Width * Density);
            return value * ratio;
        }

        public static float Recalculate(float value)
        {
            return (float)Recalculate((double)value);
        }

        public static Thickness Recalculate(Thickness value)
        {
            // Each side goes through the double overload, so the factor is looked up again for
            // every side.
            return new Thickness(
                Recalculate(value.Left),
                Recalculate(value.Top),
                Recalculate(value.Right),
                Recalculate(value.Bottom));
        }

        public static RoundRectangle Recalculate(RoundRectangle value)
        {
            // Only the four corner radii are carried into the new shape, and each is scaled
            // separately.
            return new RoundRectangle
            {
                CornerRadius = new CornerRadius(
                    Recalculate(value.CornerRadius.TopLeft),
                    Recalculate(value.CornerRadius.TopRight),
                    Recalculate(value.CornerRadius.BottomLeft),
                    Recalculate(value.CornerRadius.BottomRight))
            };
        }

        public static string InfoStr()
        {
            // Raw pixel width, height and density joined with x, e.g. 1080x2400x2.625.
            return $"{Width}x{Height}x{Density}";
        }

        /// <summary>
        /// Candidate shapes for AspectRatio matching and the reference sizes Recalculate scales
        /// against; every entry uses 2.625, the same value as _refDensity.
        /// </summary>
        private static readonly Dictionary<AspectRatio, ReferenceDisplay> _referenceDisplays =
            new()
            {
                { AspectRatio.ASPECT32, new ReferenceDisplay("3:2", 1080, 1620, 2.625f) },
                { AspectRatio.ASPECT43, new ReferenceDisplay("4:3", 1080, 1440, 2.625f) },
                { AspectRatio.ASPECT53, new ReferenceDisplay("5:3", 1080, 1800, 2.625f) },
                { AspectRatio.ASPECT169, new ReferenceDisplay("16:9", 1080, 1920, 2.625f) },
                { AspectRatio.ASPECT1610, new ReferenceDisplay("16:10", 1200, 1920, 2.625f) },
                { AspectRatio.ASPECT209, new ReferenceDisplay("20:9", 1080, 2400, 2.625f) },
            };
    }
}
