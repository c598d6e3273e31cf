/*
 * Contract exposing a list of class-typed items and an Initialize method that takes a JSON string.
 */
namespace MusicLib.Dictionaries;

public interface IMusicDictionary<T> where T : class
{
    List<T> Data { get; }
    void Initialize(string json);
}
