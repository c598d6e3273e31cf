using System.Reflection;
using Custom.CustomMauiGraphics;
using Custom.Engraving.Renderer;
using Custom.Engraving.Renderer.Options;
using Microsoft.Maui.Graphics;
using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace FourPartHarmony.Tests;

public class CustomStaffRendererTests
{
    /// <summary>
    /// An ICanvas that keeps the calls replayed onto it.
    /// </summary>
    public class Recorder : DispatchProxy
    {
        public List<(string Name, object?[] Args)> Calls { get; } = [];

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            Calls.Add((method!.Name, args!));
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    static ChordNote N(Pitch pitch, int octave) => new(pitch, octave, Accidental.Natural, ChordNoteDegree.Root);

    [Fact]
    public void A_chord_draws_four_note_heads_at_the_positions_of_its_pitches()
    {
        var scale = new Scale(Key.CMaj);
        // Bass two steps below the bass staff's top line, tenor one; alto one step below the
        // treble staff's top line, soprano on it (close voices, so side by side).
        var chord = new VoiceLeadingChord(N(Pitch.F, 3), N(Pitch.G, 3), N(Pitch.E, 5), N(Pitch.F, 5), scale.Triads[0].GetInversion(Inversion.None));
        var options = new GrandStaffOptions();
        var area = new RectF(0, 0, 600, 400);
        using IBravuraCanvas canvas = new BravuraCanvas(area.Width, area.Height);
        canvas.Clear();

        GrandStaffRenderer.Render(canvas, area, options);
        var bounds = GrandStaffRenderer.RenderChord(chord, 300, canvas, area, options);
        var target = DispatchProxy.Create<ICanvas, Recorder>();
        canvas.CopyTo(target, area);

        var calls = ((Recorder)(object)target).Calls;
        var staffLines = calls.Where(c => c.Name == "DrawLine" && (float)c.Args[1]! == (float)c.Args[3]! && (float)c.Args[2]! - (float)c.Args[0]! > 500)
            .Select(c => (float)c.Args[1]!).Order().ToList();
        var heads = calls.Where(c => c.Name == "DrawString" && (string)c.Args[0]! == "\uE1D2")
            .Select(c => (X: (float)c.Args[1]!, Y: (float)c.Args[2]!)).ToList();

        Assert.Equal(10, staffLines.Count);
        float halfGap = (staffLines[1] - staffLines[0]) / 2;
        // Bass, tenor, alto, soprano, as RenderChord returns their bounds.
        Assert.Equal(4, heads.Count);
        Assert.Equal(staffLines[5] + 2 * halfGap, heads[0].Y, 0.01);
        Assert.Equal(staffLines[5] + halfGap, heads[1].Y, 0.01);
        Assert.Equal(staffLines[0] + halfGap, heads[2].Y, 0.01);
        Assert.Equal(staffLines[0], heads[3].Y, 0.01);
        // Voices a semitone apart sit side by side, one head apart, as the bass and tenor do.
        Assert.Equal(bounds[0].Width, heads[3].X - heads[2].X, 0.01);
        Assert.Equal(heads[1].X - heads[0].X, heads[3].X - heads[2].X, 0.01);
        Assert.All(heads.Zip(bounds), h => Assert.True(h.Second.Contains(h.First.X + 1, h.First.Y)));
    }
}
