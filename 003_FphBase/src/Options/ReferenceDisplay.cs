using System.Globalization;

namespace FphBase.Options
{
    /// <summary>
    /// A display the layout sizes were made for. The ratio comes from its name ("16:9"), long side
    /// first, so it is at least 1 like the device ratio it is compared with.
    /// </summary>
    public class ReferenceDisplay
    {
        public ReferenceDisplay(string ratioName, int width, int height, float density)
        {
            string[] parts = ratioName.Split(':');
            WidthRatio = float.Parse(parts[0], CultureInfo.InvariantCulture);
            HeightRatio = float.Parse(parts[1], CultureInfo.InvariantCulture);
            Width = width;
            Density = density;
        }

        public float Density { get; }

        public float HeightRatio { get; }

        /// <summary>
        /// Width in pixels (the short side).
        /// </summary>
        public int Width { get; }

        public float WidthRatio { get; }
    }
}
