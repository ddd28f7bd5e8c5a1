/// <summary>
/// Internal enum for rotating about the object itself (0) or around a point (1).
/// </summary>
internal enum RotationMode
{
    Self = 0,
    AroundPoint = 1
}
