/*
 * Three brush modes with explicit values 0, 1 and 2.
 */
namespace MeshBrush
{
	public enum BrushMode {Paint = 0, PrecisionPlacement = 1, SampleReferenceVector = 2}
}
