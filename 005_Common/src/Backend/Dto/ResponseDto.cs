/*
 * Status-and-message response whose Status is a nullable int, not an enum.
 */
using Common.Backend.Enum;

namespace Common.Backend.Dto;

public class ResponseDto
{
    public int? Status { get; set; }
    public string? Message { get; set; }
}
