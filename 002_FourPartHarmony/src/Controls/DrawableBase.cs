using Custom.CustomMauiGraphics;
using FourPartHarmony.Utilities;

namespace FourPartHarmony.Controls
{
  /// <summary>
  /// Base class for drawables.
  /// </summary>
  internal abstract class DrawableBase : Microsoft.Maui.Graphics.IDrawable
  {
    protected bool _usePool;

    /// <summary>
    /// Subclasses draw into the given MAUI canvas and its dirty rectangle.
    /// </summary>
    public abstract void Draw(Microsoft.Maui.Graphics.ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect);
    protected DrawableBase(bool usePool = false)
    {
      _usePool = usePool;
    }
    /// <summary>
    /// Frees a canvas by returning it to the pool, or disposing it if not using a pool.
    /// </summary>
    /// <param name="canvas">The canvas to free.</param>
    protected void FreeCanvas(IBravuraCanvas canvas)
    {
      if (_usePool)
        CanvasPool.FreeCanvas(canvas);
      else
        canvas?.Dispose();
    }
    /// <summary>
    /// Reuses the given canvas when its size matches; otherwise makes a new one, from the pool or
    /// freshly allocated, and returns the old one to the pool or disposes it.
    /// </summary>
    protected IBravuraCanvas SetupCanvas(IBravuraCanvas canvas,
      Microsoft.Maui.Graphics.RectF dirtyRect,
      Microsoft.Maui.Graphics.Color foregroundColor,
      Microsoft.Maui.Graphics.Color backgroundColor)
    {
      // The exact float comparison means any size change, even a fraction of a pixel, gives a new
      // canvas.
      if ((canvas is null) || (canvas.Width != dirtyRect.Width || canvas.Height != dirtyRect.Height))
      {
        if (!_usePool)
        {
          canvas?.Dispose();
          canvas = new BravuraCanvas(dirtyRect.Width, dirtyRect.Height);
        }
        else
        {
          CanvasPool.FreeCanvas(canvas);
          canvas = CanvasPool.GetFreeCanvas(dirtyRect.Width, dirtyRect.Height);
        }
      }

      // Every call clears the canvas to the background colour, so callers always redraw on an
      // empty surface.
      canvas.SetColor(foregroundColor);
      canvas.SetBackgroundColor(backgroundColor);
      canvas.Clear();

      // Callers must store the returned canvas, which may not be the one they passed in.
      return canvas;
    }
  }
}
