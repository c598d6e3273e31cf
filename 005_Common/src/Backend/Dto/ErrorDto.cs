/*
 * Two-string error payload; both start null until a caller sets them.
 */
namespace Common.Backend.Dto;

public class ErrorDto
{
    public string Detail { get; set; } = default!;
    public string Title { get; set; } = default!;
}
