/*
 * Sets parts of a transform's local position while keeping its current z, so callers can move it
 * in x and y without changing its depth.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void SetY(this Transform transform, float y)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
	}

	public static void SetWithCurrentZ(this Transform transform, Vector3 position)
	{
		transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
	}
}
