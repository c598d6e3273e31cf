/*
 * Runs the save, open and delete flows through the launched app's controls. It checks the staff,
 * the key, the snackbar texts and the files left in the app-data folder. The helpers build a staff
 * in a key, open a file by name and wait for its chords, and gather the snackbar lines a step
 * logs. Each test resets at its start and end, because the app and its folder are shared with the
 * other tests in the App collection.
 */
using System.IO.Compression;
using System.Text.Json;
using Custom.DataClasses.Fph;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using MauiHost;
using MusicLib.Dictionaries.Scales;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Utilities;

namespace FourPartHarmony.Tests;

/// <summary>Save, open and delete progressions on the Voice Leading page (FileDialog, FphFiles).</summary>
[Collection("App")]
public class FileJobTests(LaunchedApp launched)
{
    HeadlessApp App => launched.App;
    VoiceLeadingPageViewModel Vm => (VoiceLeadingPageViewModel)App.CurrentPage.BindingContext;
    string PathOf(string file) => Path.Combine(App.Files.AppDataDirectory, file);

    /// <summary>The key as the key selector sets it, and a staff of the first voicing of each chord.</summary>
    List<VoiceLeadingChord> SetStaff(Key key, params (int Degree, ChordProperties Properties)[] chords) => App.Run(() =>
    {
        // Inside App.Run this sets the selector's key and lets the page take it. It then builds
        // the chords from the key's own mode among its parallel scales and returns the same list
        // it assigns to the staff.
        KeySelectorPopupViewModel.Instance.SelectedKey = key;
        Vm.RefreshKey();
        var scale = ParallelScales.GetParallelScales(key.GetRoot())[Enum.Parse<ScaleMode>(key.GetScaleType())];
        return Vm.GrandStaffChords = chords.Select(c =>
            VoiceLeadingChordsGenerator.GenerateChords(scale.GenerateChords(c.Properties)[c.Degree - 1], Doubling.Root)[0]).ToList();
    });

    void Reset()
    {
        launched.ResetVoiceLeading();
        // The *.fph* pattern removes both version-1 .fph files and current .fphx files.
        foreach (var file in Directory.GetFiles(App.Files.AppDataDirectory, "*.fph*")) File.Delete(file);
    }

    static List<string> Snackbars(Action action)
    {
        var before = HostLog.Lines.Count;
        action();
        // Only log lines written after the action are read, with the prefix cut off, so the list
        // holds the texts as shown.
        return HostLog.Lines.Skip(before).Where(l => l.StartsWith("snackbar: ")).Select(l => l["snackbar: ".Length..]).ToList();
    }

    void Open(string name)
    {
        var before = Vm.GrandStaffChords;
        App.Tap("btnOpen");
        // The file is picked by its position in the list, found from its name without extension.
        App.Select("fileList", App.Items("fileList").IndexOf(name));
        App.Tap("okButton");
        Assert.Null(App.CurrentPopup);
        // The file is read in the background: wait until its chords are on the staff.
        launched.WaitFor(() => Vm.GrandStaffChords != before && Vm.GrandStaffChords is [not null, ..]);
    }

    void AssertStaff(Key key, List<VoiceLeadingChord> expected)
    {
        Assert.Equal(key, Vm.SelectedKey);
        Assert.Equal(key.GetShort(), Vm.KeyText);
        Assert.Equal(expected.Count, Vm.GrandStaffChords.Count);
        foreach (var (e, a) in expected.Zip(Vm.GrandStaffChords))
        {
            Assert.Equal(e.Notes, a.Notes);
            Assert.Equal(JsonSerializer.Serialize(e.RomanNumeral), JsonSerializer.Serialize(a.RomanNumeral));
        }
    }

    [Fact]
    public void SavedProgressionOpensAsSavedWithKeyErrorsAndFreshUndo()
    {
        Reset();
        var saved = SetStaff(Key.DMin, (1, ChordProperties.Triads), (4, new ChordProperties { Seven = true, Inversion = Inversion.First }),
            (5, new ChordProperties { Triad = true, Secondary = SecondaryChordType.Dominant }), (5, ChordProperties.Triads));

        App.Tap("btnSave");
        Assert.IsType<FileDialog>(App.CurrentPopup);
        App.Set("entry", "cadence");
        // The step waits for the file to exist, so the snackbar logged with the save is caught.
        Assert.Equal(["File saved: cadence"], Snackbars(() => { App.Tap("okButton"); launched.WaitFor(() => File.Exists(PathOf("cadence.fphx"))); }));
        // A .fphx file is a zip archive holding a main.json entry.
        using (var zip = ZipFile.OpenRead(PathOf("cadence.fphx")))
            Assert.NotNull(zip.GetEntry("main.json"));

        // Another progression in another key, with an edit on the undo buffer.
        App.Tap("btnDelete");
        SetStaff(Key.AMaj, (2, ChordProperties.Triads));
        Open("cadence");
        // Opening must run the rule check again; this progression yields errors, so a non-empty
        // list shows the check ran.
        Assert.True(launched.WaitFor(() => Vm.Errors?.Count > 0), "errors were not rechecked");
        AssertStaff(Key.DMin, saved);
        Assert.Equal(Key.DMin, KeySelectorPopupViewModel.Instance.SelectedKey);
        // Undo right after opening leaves the opened staff in place, so the delete done before
        // opening is no longer on the undo buffer.
        App.Tap("btnUndo");
        AssertStaff(Key.DMin, saved);
        Reset();
    }

    [Fact]
    public void SaveRefusesEmptyStaffAndNameKeepsFileOnCancelledOverwriteAndDeleteAsks()
    {
        Reset();
        Assert.Equal(["Add some chords first"], Snackbars(() => App.Tap("btnSave")));
        Assert.Null(App.CurrentPopup);

        SetStaff(Key.CMaj, (1, ChordProperties.Triads), (5, ChordProperties.Triads));
        File.WriteAllText(PathOf("mine.fphx"), "kept");
        App.Tap("btnSave");
        // OK with neither a selected file nor a name only gives a snackbar asking for one.
        Assert.Equal(["Select a file or enter a file name."], Snackbars(() => App.Tap("okButton")));
        App.Set("entry", "mine");
        App.Tap("okButton");
        // An existing name asks before overwriting; answering no returns to the open dialog, and
        // the file keeps its text.
        Assert.Contains("overwrite mine?", App.CurrentDialog?.Message);
        App.Answer("no");
        Assert.IsType<FileDialog>(App.CurrentPopup);
        App.Tap("cancelButton");
        Assert.Null(App.CurrentPopup);
        Assert.Equal("kept", File.ReadAllText(PathOf("mine.fphx")));

        // A save that cannot be written says so (a folder stands where the file would go).
        Directory.CreateDirectory(PathOf("blocked.fphx"));
        App.Tap("btnSave");
        App.Set("entry", "blocked");
        // The failure is reported after the write, so the step waits for its log line.
        Assert.Equal(["File not saved: blocked"], Snackbars(() => { App.Tap("okButton"); launched.WaitFor(() => HostLog.Lines.Any(l => l.Contains("File not saved"))); }));
        Directory.Delete(PathOf("blocked.fphx"));

        App.Tap("btnOpen");
        Assert.Equal(["Select some file."], Snackbars(() => App.Tap("okButton")));
        // The list shows names without extension, and the blocked folder is gone, so only mine is
        // left.
        Assert.Equal(["mine"], App.Items("fileList"));
        // Each list item has its own Delete control, which asks first; answering no keeps the
        // file.
        App.Tap("fileList[0]/Delete");
        Assert.Contains("delete mine?", App.CurrentDialog?.Message);
        App.Answer("no");
        Assert.True(File.Exists(PathOf("mine.fphx")));
        App.Tap("fileList[0]/Delete");
        App.Answer("yes");
        Assert.True(launched.WaitFor(() => !File.Exists(PathOf("mine.fphx"))));
        Assert.Empty(App.Items("fileList"));
        App.Tap("cancelButton");
        Reset();
    }

    [Fact]
    public void V1FileOpensMigratedAndSavingReplacesItWithFphx()
    {
        Reset();
        var chords = SetStaff(Key.GMaj, (2, new ChordProperties { Seven = true }), (5, new ChordProperties { Triad = true, Inversion = Inversion.First }));
        static FphNote Note(ChordNote n) => new() { Pitch = n.Pitch, Octave = n.Octave, Accidental = n.Accidental, Degree = n.Degree };
        // A version-1 .fph file is plain JSON of an FphFile, written with default options.
        File.WriteAllText(PathOf("old.fph"), JsonSerializer.Serialize(new FphFile
        {
            Key = Key.GMaj,
            Chords = chords.Select(c => new FphChord
            {
                Notes = c.Notes.Select(Note).ToList(),
                ScaleChord = new() { Triad = c.IsTriad, Inversion = c.Inversion, Notes = c.BaseChord.Notes.Select(Note).ToList(), ScaleInfo = c.ScaleChord.Scale.ScaleInfo, Degree = c.Degree },
            }).ToList(),
        }));
        // The staff is cleared so that Open can see the file's chords arrive.
        App.Run(() => Vm.ClearChords());

        Open("old");
        AssertStaff(Key.GMaj, chords);
        // Saving over the selected old file and confirming writes old.fphx and removes old.fph.
        App.Tap("btnSave");
        App.Select("fileList", 0);
        App.Tap("okButton");
        App.Answer("yes");
        // Wait until old.fphx is the only progression file, then assert it, since WaitFor's result
        // is not checked here.
        launched.WaitFor(() => Directory.GetFiles(App.Files.AppDataDirectory, "*.fph*").Select(Path.GetFileName).SequenceEqual(["old.fphx"]));
        Assert.Equal(["old.fphx"], Directory.GetFiles(App.Files.AppDataDirectory, "*.fph*").Select(Path.GetFileName));
        Open("old");
        AssertStaff(Key.GMaj, chords);
        Reset();
    }
}
