namespace MusicLib;

/// <summary>
/// Marks a staff, single or grand.
/// </summary>
public interface IStaff
{
}
