/*
 * Plays a list of four-voice chords, starting at a given index, on a background task, with one OGG
 * note stream per voice. Two per-voice player sets take turns. The next chord loads into the free
 * set while the current one sounds, then the private Play swaps the sets and starts all four
 * voices. Each chord lasts until the soprano stops, a beat of 60000 / Tempo ms passes, or Stop is
 * called. ChordPlayed is raised as each chord starts, and Finished is raised at the end unless a
 * new playback is waiting to take over.
 */
using System.Diagnostics;
using Custom.Diagnostics;
using FphBase.Interfaces;
using FphBase.Utilities;
using MusicLib.Extensions;
using MusicLib.Theory;
using Plugin.Maui.Audio;

namespace FourPartHarmony.Audio;

public class ChordsPlayer : IDisposable
{
    public delegate void ChordsPlayerEventHandler(ChordPlayedEventArgs e);

    private readonly IAudioManager _audioManager;
    private readonly IFirebaseAnalyticsService _firebase;
    private readonly ISettings _settings;
    /// <summary>
    /// Holds the players sounding the current chord. It is swapped with _freePlayers on each chord,
    /// so both dictionaries always keep all four voice keys, which start as null.
    /// </summary>
    private Dictionary<VoiceKind, IAudioPlayer?> _actualPlayers;
    /// <summary>
    /// Volatile because Stop and Dispose set it from other threads while the playback loop reads
    /// it.
    /// </summary>
    private volatile bool _cancelled;
    /// <summary>
    /// True only while Play waits for the earlier task, so that task ends without raising Finished.
    /// </summary>
    private volatile bool _restarting;
    private Dictionary<VoiceKind, IAudioPlayer?> _freePlayers;
    private List<VoiceLeadingChord> _chords;
    private Task? _playback;

    public ChordsPlayer(IAudioManager audioManager, IFirebaseAnalyticsService firebase, ISettings settings)
    {
        this._audioManager = audioManager;
        this._firebase = firebase;
        this._actualPlayers = new Dictionary<VoiceKind, IAudioPlayer?>()
        {
            {VoiceKind.Bass, null},
            {VoiceKind.Tenor, null},
            {VoiceKind.Alto, null},
            {VoiceKind.Soprano, null}
        };
        this._freePlayers = new Dictionary<VoiceKind, IAudioPlayer?>()
        {
            {VoiceKind.Bass, null},
            {VoiceKind.Tenor, null},
            {VoiceKind.Alto, null},
            {VoiceKind.Soprano, null}
        };
        this._settings = settings;
    }

    public event EventHandler? Finished;

    public event ChordsPlayerEventHandler? ChordPlayed;

    /// <summary>
    /// Only the soprano player is read. Before any playback its entry is null, so this is false.
    /// </summary>
    public bool IsPlaying => this._actualPlayers[VoiceKind.Soprano]?.IsPlaying ?? false;

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Play(List<VoiceLeadingChord> chords, int index)
    {
        try
        {
            // An empty list throws at chords[0], and the exception is logged and rethrown below.
            // An index out of range instead throws inside the task, whose handler logs it and
            // raises Finished.
            if (chords == null || chords[0] == null || this.IsPlaying)
            {
                this.Finished?.Invoke(this, EventArgs.Empty);
                return;
            }

            // A stopped playback ends its thread first, since both use the same players; its end
            // raises no Finished, as the playback goes on.
            this._restarting = true;
            this._playback?.Wait();
            this._restarting = false;
            this._cancelled = false;
            this._chords = chords;
            // Playback runs on a background thread, so ChordPlayed and Finished are raised off the
            // UI thread. A failure there is logged and ends the playback.
            this._playback = Task.Run(() =>
            {
                try
                {
                    this.PlayChords(index);
                }
                catch (Exception e)
                {
                    this._firebase.LogException($"{nameof(ChordsPlayer)}.{nameof(this.PlayChords)}", e);
                    this.Stop();
                    this.Finished?.Invoke(this, EventArgs.Empty);
                }
            });
        }
        catch (Exception e)
        {
            this._firebase.LogException($"{nameof(ChordsPlayer)}.{nameof(this.Play)}", e);

            throw;
        }
    }

    public void Stop()
    {
        try
        {
            // The flag is set before the players stop, so a wait loop ended by the soprano
            // stopping finds it and starts no further chord.
            this._cancelled = true;
            foreach (VoiceKind kind in Voice.VoiceKinds)
            {
                this._actualPlayers[kind]?.Stop();
            }
        }
        catch (Exception e)
        {
            this._firebase.LogException($"{nameof(ChordsPlayer)}.{nameof(this.Stop)}", e);

            throw;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        // A playback still running is stopped, and its thread ended, before its players go.
        this._cancelled = true;
        // This wait can last up to one beat, because the last wait in PlayChords ignores the flag.
        // The entries are then nulled, so IsPlaying reads false.
        this._playback?.Wait();
        foreach (VoiceKind kind in Voice.VoiceKinds)
        {
            this._actualPlayers[kind]?.Dispose();
            this._actualPlayers[kind] = null;
            this._freePlayers[kind]?.Dispose();
            this._freePlayers[kind] = null;
        }
    }

    private void Play()
    {
        // After the swap, the newly loaded players sound and the previous ones become free, to be
        // disposed at the next load.
        var player = this._actualPlayers;
        Dictionary<VoiceKind, IAudioPlayer?> freePlayer = this._freePlayers;

        this._freePlayers = player;
        this._actualPlayers = freePlayer;

        foreach (VoiceKind kind in Voice.VoiceKinds)
        {
            this._actualPlayers[kind].Play();
        }
    }

    private void PlayChords(int index)
    {
        foreach (VoiceKind kind in Voice.VoiceKinds)
        {
            using Stream stream = AppResourceManager.GetNoteOggStream(this._chords[index][kind].WithSingleSharp(), kind,
                this._settings.PlaybackInstrument, this._settings.RangeOptions);

            // Disposes the player the slot held, from two chords back or from an earlier playback,
            // before reloading it.
            this._freePlayers[kind]?.Dispose();
            this._freePlayers[kind] = this._audioManager.CreatePlayer(stream);
        }

        // Beat length in whole milliseconds: a Tempo of 120 gives 500. A Tempo of 0 throws here,
        // and the task's handler logs it.
        var msec = 60000 / this._settings.Tempo;
        var timer = Stopwatch.StartNew();

        this.Play();
        this.ChordPlayed?.Invoke(new ChordPlayedEventArgs(index, this._chords[index]));

        for (int x = index + 1; x < this._chords.Count; x++)
        {
            if (this._cancelled)
                break;

            // The next chord loads while the current one sounds, so its load time counts toward
            // the current beat.
            foreach (VoiceKind kind in Voice.VoiceKinds)
            {
                using Stream stream = AppResourceManager.GetNoteOggStream(this._chords[x][kind].WithSingleSharp(), kind,
                    this._settings.PlaybackInstrument, this._settings.RangeOptions);

                this._freePlayers[kind]?.Dispose();
                this._freePlayers[kind] = this._audioManager.CreatePlayer(stream);
            }

            // Polls every 10 ms until the soprano stops, a cancel arrives or the beat has elapsed.
            while (
                (this._actualPlayers[VoiceKind.Soprano]?.IsPlaying ?? false) &&
                !this._cancelled &&
                timer.ElapsedMilliseconds < msec)
            {
                Thread.Sleep(10);
            }

            if (!this._cancelled)
            {
                this.Play();
                this.ChordPlayed?.Invoke(new ChordPlayedEventArgs(x, this._chords[x]));
                timer.Restart();
            }
        }

        // The last chord is held for its full beat even after a cancel, counted from the last
        // timer restart.
        while (timer.ElapsedMilliseconds < msec)
        {
            Thread.Sleep(10);
        }

        this.Stop();
        if (!this._restarting)
            this.Finished?.Invoke(this, EventArgs.Empty);
    }
}
