using System;

namespace SytaTra.Exceptions
{
    /// <summary>
    /// Carries no message or data of its own; the type alone signals the condition.
    /// </summary>
    public class SoftwareVersionIsRequiredException : Exception
    {
    }
}
