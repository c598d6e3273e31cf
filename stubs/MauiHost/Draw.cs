// Stand-in for the platform's renderer, for drawings: a GraphicsView's Drawable is drawn onto
// Microsoft.Maui.Graphics' PictureCanvas and the picture is read back as a list of what was drawn.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Graphics;

namespace MauiHost;

public sealed partial class HeadlessApp
{
    /// <summary>Draws the named drawing (a GraphicsView, or the first one inside the named element) and returns each
    /// drawing call, in order.</summary>
    public List<string> Draw(string name) => Ui.Invoke(() =>
    {
        var target = Find(name);
        var view = Walk(target).OfType<GraphicsView>().FirstOrDefault()
            ?? throw new InvalidOperationException($"\"{name}\" holds no drawing");
        return Render(target, view);
    });

    List<string> Render(Element target, GraphicsView view)
    {
        var (width, height) = GiveSize(target, view);
        var canvas = new PictureCanvas(0, 0, (float)width, (float)height);
        view.Drawable?.Draw(canvas, new RectF(0, 0, (float)width, (float)height));
        var log = new List<string>();
        canvas.Picture.Draw(RecordingCanvas.Create(log));
        return log;
    }

    /// <summary>With no layout here, a drawing and the elements around it up to <paramref name="target"/> are given
    /// its requested (or least) size, else the screen's width and 200.</summary>
    (double Width, double Height) GiveSize(Element target, VisualElement view)
    {
        var chain = new List<VisualElement>();
        for (Element? e = view; e != null && e != target.Parent; e = e.Parent)
            if (e is VisualElement v) chain.Add(v);
        var display = Microsoft.Maui.Devices.DeviceDisplay.Current.MainDisplayInfo;
        var width = chain.Select(v => v.Width > 0 ? v.Width : Math.Max(v.WidthRequest, v.MinimumWidthRequest)).FirstOrDefault(w => w > 0, display.Width / display.Density);
        var height = chain.Select(v => v.Height > 0 ? v.Height : Math.Max(v.HeightRequest, v.MinimumHeightRequest)).FirstOrDefault(h => h > 0, 200);
        foreach (var v in chain.Where(v => v.Width <= 0 || v.Height <= 0))
            v.Layout(new Rect(0, 0, width, height));
        return (width, height);
    }
}

/// <summary>An ICanvas that writes down the drawing calls made on it, each with the colour it is drawn in
/// (other state changes left out).</summary>
public class RecordingCanvas : DispatchProxy
{
    List<string> _log = null!;
    Dictionary<string, Color?> _colors = new();
    readonly Stack<Dictionary<string, Color?>> _saved = new();

    public static ICanvas Create(List<string> log)
    {
        var canvas = Create<ICanvas, RecordingCanvas>();
        ((RecordingCanvas)(object)canvas)._log = log;
        return canvas;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        var name = method!.Name;
        if (name is "set_StrokeColor" or "set_FillColor" or "set_FontColor") _colors[name[4..]] = (Color?)args![0];
        else if (name == "SaveState") _saved.Push(new(_colors));
        else if (name == "RestoreState" && _saved.Count > 0) _colors = _saved.Pop();
        else if (name.StartsWith("Draw") || name.StartsWith("Fill"))
        {
            var color = _colors.GetValueOrDefault(name.StartsWith("Fill") ? "FillColor" : name == "DrawString" ? "FontColor" : "StrokeColor");
            _log.Add($"{name}({string.Join(", ", (args ?? []).Select(Format))}) {color?.ToArgbHex()}".TrimEnd());
        }
        if (method.Name == "get_DisplayScale") return 1f;
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    static string? Format(object? a) => a switch
    {
        float f => f.ToString("0.#", CultureInfo.InvariantCulture),
        // Music glyphs (SMuFL, private use) are written as \uXXXX.
        string s => "\"" + string.Concat(s.Select(c => c is >= '\uE000' and <= '\uF8FF' ? $"\\u{(int)c:X4}" : c.ToString())) + "\"",
        PathF p => $"path({p.Count} points)",
        _ => a?.ToString()
    };
}
