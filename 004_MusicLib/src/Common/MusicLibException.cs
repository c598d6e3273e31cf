/*
 * Defines a library exception type that offers the three standard Exception constructors and is
 * marked serializable.
 */
namespace MusicLib.Common;

[Serializable]
public class MusicLibException : Exception
{
    public MusicLibException() { }
    public MusicLibException(string message) : base(message) { }
    public MusicLibException(string message, Exception innerException) : base(message, innerException) { }
}
