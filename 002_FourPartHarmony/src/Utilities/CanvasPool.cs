/*
 * Reuses IBravuraCanvas objects of matching size. Its state lives in static lists guarded by one
 * lock, so the static methods work without touching Instance. GetFreeCanvas moves a matching free
 * canvas to the used list or creates a new BravuraCanvas, and FreeCanvas hands it back for reuse.
 */
using Custom.CustomMauiGraphics;

namespace FourPartHarmony.Utilities;

public sealed class CanvasPool
{
    private static readonly object _locker = new();
    private static readonly List<IBravuraCanvas> _freeCanvases = [];
    private static readonly List<IBravuraCanvas> _usedCanvases = [];

    #region Singleton

    private static CanvasPool? _instance;

    private CanvasPool()
    { }

    public static CanvasPool Instance
    {
        get
        {
            _instance ??= new CanvasPool();
            return _instance;
        }
    }

    #endregion

    #region Destructor

    ~CanvasPool()
    {
        FreeAll();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Null is ignored, and a canvas the pool never handed out is still added to the free list.
    /// </summary>
    public static void FreeCanvas(IBravuraCanvas? canvas)
    {
        if (canvas is null)
            return;

        lock (_locker)
        {
            _usedCanvases.Remove(canvas);
            _freeCanvases.Add(canvas);
        }
    }

    /// <summary>
    /// Sizes must match exactly as floats, so a request for 100.5 by 50 never reuses a 100 by 50
    /// canvas.
    /// </summary>
    public static IBravuraCanvas GetFreeCanvas(float width, float height)
    {
        lock (_locker)
        {
            {
                var freeCanvases = _freeCanvases.Where(x => x.Width == width && x.Height == height).ToList();

                if (freeCanvases.Count > 0)
                {
                    var canvas = freeCanvases[0];

                    _usedCanvases.Add(canvas);
                    _freeCanvases.Remove(canvas);

                    return freeCanvases[0];
                }
            }

            {
                var canvas = new BravuraCanvas(width, height);
                _usedCanvases.Add(canvas);

                return canvas;
            }
        }
    }

    /// <summary>
    /// Empties both lists, so the next request of any size builds a new canvas.
    /// </summary>
    internal static void FreeAll()
    {
        lock (_locker)
        {
            _usedCanvases.ToList().ForEach(x => FreeCanvas(x));
            _usedCanvases.Clear();

            _freeCanvases.ToList().ForEach(x => FreeCanvas(x));
            _freeCanvases.Clear();
        }
    }

    #endregion
}
