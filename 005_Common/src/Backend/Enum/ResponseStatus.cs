/*
 * Response outcome codes; Success is 10, so values 7 through 9 are unassigned.
 */
namespace Common.Backend.Enum;

public enum ResponseStatus
{
    Error = 0,
    TokenAlreadyExists = 1,
    TokenNotValidInTime = 2,
    TokenNotReal = 3,
    TokenExpired = 4,
    UnknownToken = 5,
    NotPurchased = 6,
    Success = 10
}
