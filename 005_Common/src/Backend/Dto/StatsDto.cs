namespace Common.Backend.Dto;

/// <summary>
/// Device details sent to the backend on a cold start.
/// </summary>
public class StatsDto
{
    public string DeviceId { get; set; } = default!;
    public string Idiom { get; set; } = default!;
    public string Manufacturer { get; set; } = default!;
    public string Model { get; set; } = default!;
    public string OsVersion { get; set; } = default!;
    public string Resolution { get; set; } = default!;
    public string Theme { get; set; } = default!;
}
