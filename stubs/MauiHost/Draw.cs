// Stand-in for the platform's renderer, for drawings: a GraphicsView's Drawable is drawn onto
// Microsoft.Maui.Graphics' PictureCanvas and the picture is read back as a list of what was drawn.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Graphics;

namespace MauiHost;

public sealed partial class HeadlessApp
{
    /// <summary>Draws the named drawing (a GraphicsView, or the first one inside the named element) at its laid-out
    /// or requested size (else the screen's width and 200) and returns each drawing call, in order.</summary>
    public List<string> Draw(string name) => Ui.Invoke(() =>
    {
        var view = Walk(Find(name)).OfType<GraphicsView>().FirstOrDefault()
            ?? throw new InvalidOperationException($"\"{name}\" holds no drawing");
        var display = Microsoft.Maui.Devices.DeviceDisplay.Current.MainDisplayInfo;
        float width = (float)(view.Width > 0 ? view.Width : view.WidthRequest > 0 ? view.WidthRequest : display.Width / display.Density);
        float height = (float)(view.Height > 0 ? view.Height : view.HeightRequest > 0 ? view.HeightRequest : 200);
        var canvas = new PictureCanvas(0, 0, width, height);
        view.Drawable?.Draw(canvas, new RectF(0, 0, width, height));
        var log = new List<string>();
        canvas.Picture.Draw(RecordingCanvas.Create(log));
        return log;
    });
}

/// <summary>An ICanvas that writes down the drawing calls made on it (state changes left out).</summary>
public class RecordingCanvas : DispatchProxy
{
    List<string> _log = null!;

    public static ICanvas Create(List<string> log)
    {
        var canvas = Create<ICanvas, RecordingCanvas>();
        ((RecordingCanvas)(object)canvas)._log = log;
        return canvas;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        if (method!.Name.StartsWith("Draw") || method.Name.StartsWith("Fill"))
            _log.Add($"{method.Name}({string.Join(", ", (args ?? []).Select(Format))})");
        if (method.Name == "get_DisplayScale") return 1f;
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    static string? Format(object? a) => a switch
    {
        float f => f.ToString("0.#", CultureInfo.InvariantCulture),
        string s => "\"" + s + "\"",
        PathF p => $"path({p.Count} points)",
        _ => a?.ToString()
    };
}
