/*
 * Mutable carrier pairing a version string with a long size value.
 */
namespace Common.Backend.Dto;

public class ContentVersionDto
{
    public long Size { get; set; }
    public string Version { get; set; }

    public ContentVersionDto(string version, long size)
    {
        Version = version;
        Size = size;
    }
}
