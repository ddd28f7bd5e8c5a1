using System;

namespace Logic
{
    /// <summary>
    /// Lets the inspector draw a struct's fields; it changes nothing at play time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct)]
    public class InspectableAttribute : Attribute
    {
    }
}
