/*
 * Sealed, serializable exception type with the three standard constructors: no arguments, message
 * only, and message with inner exception.
 */
using System;

namespace Common.Exceptions;

[Serializable]
public sealed class FphException : Exception
{
    public FphException()
    {
    }

    public FphException(string message) : base(message)
    {
    }

    public FphException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
