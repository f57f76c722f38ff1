using UnityEngine;

/// <summary>
/// Keeps an object at a place on the screen: anchorX and anchorY are fractions of the screen, from
/// 0 (left, bottom) to 1 (right, top), and offset is added in units.
/// </summary>
public class KxGuiAnchor : MonoBehaviour
{
	public float anchorX;
	public float anchorY;
	public Vector3 offset;

	private void Awake()
	{
		Globals.listKxGuiAnchor.Add(this);
	}

	public void Setup()
	{
		Rect extents = Globals.admin.tk2dCameraGame.ScreenExtents;
		transform.SetWithCurrentZ(new Vector3(extents.xMin + extents.width * anchorX + offset.x, extents.yMin + extents.height * anchorY + offset.y, 0f));
	}
}
