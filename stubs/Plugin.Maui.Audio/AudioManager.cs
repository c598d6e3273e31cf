// Stand-in for Plugin.Maui.Audio (the device's audio output, not to be had here). A player takes a
// copy of the sound's bytes and is playing from Play until Stop or Dispose; nothing sounds.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer : IDisposable
{
    bool IsPlaying { get; }
    void Play();
    void Stop();
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public IAudioPlayer CreatePlayer(Stream audioStream)
    {
        var sound = new MemoryStream();
        audioStream.CopyTo(sound);
        return new AudioPlayer(sound.ToArray());
    }

    sealed class AudioPlayer(byte[] sound) : IAudioPlayer
    {
        byte[]? sound = sound;

        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = sound != null;

        public void Stop() => IsPlaying = false;

        public void Dispose()
        {
            IsPlaying = false;
            sound = null;
        }
    }
}
