using UnityEngine;

/// <summary>
/// Maths helpers.
/// </summary>
public static class RFMath
{
	/// <summary>
	/// The plane through the transform's position, facing its forward.
	/// </summary>
	public static Plane CalculatePlaneFromTransform(Transform t)
	{
		return new Plane(t.forward, t.position);
	}
}
