using System;

/// <summary>
/// Shows a field or property in the inspector; it changes nothing at play time.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorAttribute : Attribute
{
}
