/*
 * Draws an interactive circle of fifths and maps touch points back to segment numbers. Draw
 * renders the wheel twice into offscreen canvases sized in device pixels. The first pass uses
 * normal colors and the second fills the selected ring in the highlight color. Draw copies the
 * normal image, clips the screen canvas to the selected segment's wedge, then copies the
 * highlighted image over it, so only that wedge shows the highlight. Segments 0–11 lie in the
 * outer ring, 12–23 in the middle ring, and 24–35 only carry labels in the inner band; SetSegment
 * returns null until Draw has produced a canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Custom.CustomMauiGraphics;
using FourPartHarmony.Utilities;
using Microsoft.Maui.Graphics;
using MusicLib.Theory;

namespace FourPartHarmony.Controls
{
  /// <summary>
  /// Drawable for the circle of fifths.
  /// </summary>
  internal class CircleOfFifthsDrawable : DrawableBase, IDisposable
  {
    public Color BackgroundColor { get; set; }
    public Color HighlightColor { get; set; }
    public List<SegmentInfo>? SegmentInformation { get; set; }
    /// <summary>
    /// The segment to highlight. Dividing it by 12 picks the ring (0 outer, 1 middle), and because
    /// twelve segments span a full turn, segments s and s + 12 share the same wedge.
    /// </summary>
    public int SelectedSegment { get; set; }
    public Color SurfaceColor { get; set; }
    public Color OnSurfaceColor { get; set; }

    private const int NO_OF_SEGMENTS = 12;
    private const int StrokeWidth = 3;
    /// <summary>
    /// The angle step per segment is −π/6 (−30°); combined with GetPointOnCircle's sine/cosine
    /// layout, this makes segment numbers advance clockwise on screen.
    /// </summary>
    private readonly float OneSegmentLen = (float)(-2 * Math.PI / NO_OF_SEGMENTS);

    private IBravuraCanvas? _canvas;
    private IBravuraCanvas? _highlightCanvas;
    private float _displayScale = 1f;
    private bool disposedValue;

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public override void Draw(ICanvas canvas, RectF dirtyRect)
    {
      // If the host has not set these colors, the whole frame is skipped.
      if ((HighlightColor is null) || (BackgroundColor is null))
        return;

      _displayScale = canvas.DisplayScale;
      // The offscreen canvases are sized in device pixels so the wheel stays sharp on scaled
      // displays, and SetupCanvas reuses them while this size stays the same.
      RectF canvasRect = new(0, 0, dirtyRect.Width * canvas.DisplayScale, dirtyRect.Height * canvas.DisplayScale);
      _canvas = SetupCanvas(_canvas, canvasRect, OnSurfaceColor, BackgroundColor);
      _highlightCanvas = SetupCanvas(_highlightCanvas, canvasRect, HighlightColor, BackgroundColor);
      DrawCircleOfFifths(_canvas, canvasRect);
      DrawCircleOfFifthsHighlights(_highlightCanvas, canvasRect);
      _canvas.CopyTo(canvas, dirtyRect);
      // The clip has to come after the base copy and before the highlight copy; in any other order
      // the highlighted image would cover the whole wheel or none of it.
      SetClip(canvas, dirtyRect, SelectedSegment);
      _highlightCanvas.CopyTo(canvas, dirtyRect);
    }

    internal int? SetSegment(Point? position)
    {
      if (position is null || _canvas is null)
        return null;

      // The canvas is in device pixels, so dividing by the scale returns to the view units that
      // touch positions use. center.X also serves as the radius here, without GetInCircle's 2-unit
      // margin.
      PointF center = new(_canvas.Width / _displayScale / 2, _canvas.Height / _displayScale / 2);
      // Inner circle.
      float innerRadius = GetInnerRadius(-0.1f, center.X);
      // Offsets −0.1 to 1.9 give radii from 8.1/8 down to 6.1/8 of the half width, so this loop
      // covers the outer ring, with a little slack past the rim, and yields segments 0–11.
      float outerRadius = GetInnerRadius(1.9f, center.X);
      // Each segment is approximated by the quadrilateral through its four corners, with the arcs
      // replaced by straight chords.
      PointF[] polygon = new PointF[4];
      for (int s = 0; s < NO_OF_SEGMENTS; s++)
      {
        GetAngles(s, out float startAngle, out float endAngle);
        polygon[0] = GetPointOnCircle(center, innerRadius, startAngle);
        polygon[1] = GetPointOnCircle(center, innerRadius, endAngle);
        polygon[2] = GetPointOnCircle(center, outerRadius, endAngle);
        polygon[3] = GetPointOnCircle(center, outerRadius, startAngle);
        if (IsPointInPolygon((PointF)position, polygon))
          return s;
      }
      // Outer circle.
      innerRadius = GetInnerRadius(1.9f, center.X);
      // The offset of 3.9 stops at radius 4.1/8, just outside the label-only band, so taps there
      // return null.
      outerRadius = GetInnerRadius(3.9f, center.X);
      for (int s = 0; s < NO_OF_SEGMENTS; s++)
      {
        GetAngles(s, out float startAngle, out float endAngle);
        polygon[0] = GetPointOnCircle(center, innerRadius, startAngle);
        polygon[1] = GetPointOnCircle(center, innerRadius, endAngle);
        polygon[2] = GetPointOnCircle(center, outerRadius, endAngle);
        polygon[3] = GetPointOnCircle(center, outerRadius, startAngle);
        if (IsPointInPolygon((PointF)position, polygon))
          return s + NO_OF_SEGMENTS;
      }
      return null;
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // After disposal, SetSegment returns null because _canvas is null; a later Draw would
          // create new canvases through SetupCanvas.
          _canvas?.Dispose();
          _canvas = null;
          _highlightCanvas?.Dispose();
          _highlightCanvas = null;
        }
        disposedValue = true;
      }
    }

    private static void GetInCircle(RectF dirtyRect, out PointF center, out float radius)
    {
      center = dirtyRect.Center;
      // The radius comes from the horizontal half-width only. For a 200-wide rect starting at 0,
      // it is 100 − 0 − 2 = 98.
      radius = center.X - dirtyRect.Left - 2; // -2 to ensure the line is within the drawable.
    }

    private static float GetInnerRadius(float innerOffset, float radius)
    {
      // Offsets count inward in eighths of the radius: offset 2 with radius 98 gives 6/8 × 98 =
      // 73.5.
      return (8f - innerOffset) / 8f * radius;
    }

    private static PointF GetPointOnCircle(PointF center, float radius, float angle)
    {
      // Because x uses sine and y uses cosine on a y-down canvas, angle 0 points straight down and
      // −π points straight up.
      float x = center.X + (float)(radius * Math.Sin(angle));
      float y = center.Y + (float)(radius * Math.Cos(angle));
      return new PointF(x, y);
    }

    /// <summary>
    /// A point is inside when the cross products along all edges share one sign. Zeros are ignored,
    /// so points on an edge count as inside and the first segment checked wins. This test only
    /// holds for convex polygons such as the segment quadrilaterals.
    /// </summary>
    private static bool IsPointInPolygon(PointF pt, PointF[] vertices)
    {
      float[] d = new float[vertices.Length];
      for (int i = 0; i < vertices.Length - 1; i++)
      {
        d[i] = Sign(pt, vertices[i], vertices[i + 1]);
      }
      d[d.Length - 1] = Sign(pt, vertices[vertices.Length - 1], vertices[0]);
      bool hasNeg = d.Any(d => d < 0);
      bool hasPos = d.Any(d => d > 0);
      return !(hasNeg && hasPos);
    }

    private static float Sign(PointF p1, PointF p2, PointF p3)
    {
      // This is the 2D cross product of (p1 − p3) and (p2 − p3), and its sign tells which side of
      // the line through p2 and p3 the point p1 lies on.
      return (p1.X - p3.X) * (p2.Y - p3.Y) - (p2.X - p3.X) * (p1.Y - p3.Y);
    }

    private void DrawCircleOfFifths(IBravuraCanvas canvas, RectF dirtyRect)
    {
      GetInCircle(dirtyRect, out PointF center, out float radius);

      canvas.SetStrokeWidth(StrokeWidth);
      // Draw the base colored circle.
      canvas.SetColor(SurfaceColor);
      canvas.FillCircle(center, radius);
      // Draw the external circle.
      canvas.SetColor(OnSurfaceColor);
      canvas.DrawCircle(center, radius);
      // Draw the middle circle.
      canvas.DrawCircle(center, GetInnerRadius(2, radius));
      // Draw the internal circle.
      canvas.DrawCircle(center, GetInnerRadius(4, radius));
      // Draw the 12 dividing lines.
      for (int i = 0; i < NO_OF_SEGMENTS; i++)
      {
        GetAngles(i, out float startAngle, out _);
        canvas.DrawLine(center, GetPointOnCircle(center, radius, startAngle));
      }
      // Draw the inner background and border.
      canvas.SetColor(BackgroundColor);
      // Filling the center with the background after the dividing lines are drawn erases their
      // inner ends, so the lines only show from 2/8 of the radius outward.
      canvas.FillCircle(center, GetInnerRadius(6, radius));
      canvas.SetColor(OnSurfaceColor);
      canvas.DrawCircle(center, GetInnerRadius(6, radius));
      // Draw the segment info.
      DrawSegmentInfo(canvas, center, radius);
    }

    private void DrawCircleOfFifthsHighlights(IBravuraCanvas canvas, RectF dirtyRect)
    {
      GetInCircle(dirtyRect, out PointF center, out float radius);

      // The first fill covers the whole disc, and the later, smaller fills paint over it, so each
      // color ends up only in its own band.
      Color segmentColor = SelectedSegment / NO_OF_SEGMENTS == 0 ? HighlightColor : SurfaceColor;
      Color middleCircleColor = SelectedSegment / NO_OF_SEGMENTS == 1 ? HighlightColor : SurfaceColor;
      // The label-only band between 2/8 and 4/8 of the radius is always highlighted, so whichever
      // wedge the clip selects shows the highlight there.
      Color internalCircleColor = HighlightColor;

      canvas.SetStrokeWidth(StrokeWidth);
      // Draw the base colored circle.
      canvas.SetColor(segmentColor);
      canvas.FillCircle(center, radius);
      // Draw the middle circle.
      canvas.SetColor(middleCircleColor);
      canvas.FillCircle(center, GetInnerRadius(2, radius));
      // Draw the internal circle.
      canvas.SetColor(internalCircleColor);
      canvas.FillCircle(center, GetInnerRadius(4, radius));
      canvas.SetColor(OnSurfaceColor);
      // Draw the external circle.
      canvas.DrawCircle(center, radius);
      // Draw the middle circle.
      canvas.DrawCircle(center, GetInnerRadius(2, radius));
      // Draw the internal circle.
      canvas.DrawCircle(center, GetInnerRadius(4, radius));
      // Draw the 12 dividing lines.
      for (int i = 0; i < NO_OF_SEGMENTS; i++)
      {
        GetAngles(i, out float startAngle, out _);
        canvas.DrawLine(center, GetPointOnCircle(center, radius, startAngle));
      }
      // Draw the inner background and border.
      canvas.SetColor(BackgroundColor);
      canvas.FillCircle(center, GetInnerRadius(6, radius));
      canvas.SetColor(OnSurfaceColor);
      canvas.DrawCircle(center, GetInnerRadius(6, radius));
      // Draw the segment info.
      DrawSegmentInfo(canvas, center, radius);
    }

    private void DrawSegmentInfo(IBravuraCanvas canvas, PointF center, float radius)
    {
      // A null or empty list draws no labels.
      if (SegmentInformation?.Any() != true)
        return;

      GetAngles(0, out float startAngle, out float endAngle);
      PointF p1 = GetPointOnCircle(center, radius, (startAngle + endAngle) / 2);
      PointF p2 = GetPointOnCircle(center, GetInnerRadius(2, radius), (startAngle + endAngle) / 2);
      // The font size comes from the outer ring's thickness. At segment 0's top midpoint, p2.Y −
      // p1.Y = r/4, so radius 98 gives 24.5 / π ≈ 7.8.
      float textFontSize = (float)((p2.Y - p1.Y) / Math.PI);
      // The values i = 1, 3 and 5 place labels in the middle of each band, at radius 7/8, 5/8 and
      // 3/8, for segments 0–11, 12–23 and 24–35 respectively.
      for (int i = 1; i <= 5; i += 2)
      {
        for (int s = (i - 1) / 2 * NO_OF_SEGMENTS; s < (i - 1) / 2 * NO_OF_SEGMENTS + NO_OF_SEGMENTS; s++)
        {
          // This is a linear search, so when numbers are duplicated only the first matching entry
          // is drawn.
          SegmentInfo? t = SegmentInformation.Find(x => x.SegmentNo == s);
          if (t is not null)
          {
            canvas.SetColor(OnSurfaceColor);
            GetAngles(s, out startAngle, out endAngle);
            float angle = (startAngle + endAngle) / 2;
            // Single-character labels are enlarged by π/2, for example from 7.8 to about 12.25.
            float fontSize = t.Text.Length == 1 ? (float)(textFontSize * Math.PI / 2) : textFontSize;
            RectF textBounds = canvas.GetTextBounds(t.Text, fontSize);
            PointF p = GetPointOnCircle(center, GetInnerRadius(i, radius), angle);
            // Shifting by half the text bounds centers the label horizontally and vertically on p.
            canvas.DrawText(t.Text, p.X - textBounds.Width / 2, p.Y + textBounds.Height / 2, fontSize);
          }
        }
      }
    }

    private void GetAngles(int segmentNo, out float startAngle, out float endAngle)
    {
      // Segment 0 runs from −11π/12 to −13π/12 and is centered on −π (straight up); each following
      // segment moves 30° clockwise.
      startAngle = (segmentNo + 6) * OneSegmentLen - OneSegmentLen / 2;
      endAngle = (segmentNo + 6 + 1) * OneSegmentLen - OneSegmentLen / 2;
    }

    private void SetClip(ICanvas canvas, RectF dirtyRect, int segmentNo)
    {
      GetInCircle(dirtyRect, out PointF center, out float radius);
      GetAngles(segmentNo, out float a1, out float a2);

      PathF path = new();
      path.MoveTo(center.X, center.Y);
      // The edges extend to twice the radius so the wedge reaches past the rim and covers every
      // ring in this segment's direction.
      path.LineTo(GetPointOnCircle(center, radius * 2, a1));
      path.LineTo(GetPointOnCircle(center, radius * 2, a2));
      path.Close();
      canvas.ClipPath(path);
    }
  }

  /// <summary>
  /// Information for each segment of the circle of fifths.
  /// </summary>
  public class SegmentInfo
  {
    /// <summary>
    /// This constructor leaves Key at its default value.
    /// </summary>
    public SegmentInfo(int segmentNo, string text)
    {
      SegmentNo = segmentNo;
      Text = text;
    }
    /// <param name="segmentNo">The segment number.</param>
    /// <param name="text">The text to display.</param>
    /// <param name="key">Key to play when the segment is tapped.</param>
    public SegmentInfo(int segmentNo, string text, Key key)
    {
      SegmentNo = segmentNo;
      Text = text;
      Key = key;
    }

    /// <summary>
    /// Key to play when the segment is tapped.
    /// </summary>
    public Key Key { get; }
    /// <summary>
    /// The segment number.
    /// </summary>
    public int SegmentNo { get; }
    /// <summary>
    /// The text to display.
    /// </summary>
    public string Text { get; }
  }
}
