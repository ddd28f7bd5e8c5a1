using System;

/// <summary>
/// Marks a singleton whose instance is made from the Resources prefab named after its class.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ResourceSingletonAttribute : Attribute
{
}
