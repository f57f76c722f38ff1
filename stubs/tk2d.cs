// Stand-in for 2D Toolkit (tk2d), the sprite and UI kit: only the members that the game calls.
// Nothing is drawn; sprites, colours and texts keep the values that the game sets.
using UnityEngine;
using tk2dInternal;

namespace tk2dInternal
{
	public static class tk2dPlaceholder
	{
		// The art is not here: each sprite is a blank placeholder of this size.
		public static readonly Vector3 SIZE = new Vector3(768f, 1024f, 0f);
	}
}

public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { None, FitWidth, FitHeight, StretchToFit }

	public AutoScaleMode autoScaleMode;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];
	public float ZoomFactor = 1f;

	/// <summary>
	/// The visible area in world units, centred on the camera, which fills the screen.
	/// </summary>
	public Rect ScreenExtents
	{
		get
		{
			float width = Screen.width / ZoomFactor;
			float height = Screen.height / ZoomFactor;
			return new Rect(-width / 2f, -height / 2f, width, height);
		}
	}
}

public class tk2dSpriteCollectionData : Object
{
	public Vector3 spriteSize = tk2dPlaceholder.SIZE;
}

public class tk2dSpriteDefinition
{
	public Vector3 size;

	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, size);
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite
{
	public Vector3 scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get; private set; }

	public string spriteName { get; private set; }

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { size = Collection.spriteSize }; }
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		Collection = collection;
		spriteName = name;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public int maxChars = 16;

	public void Commit()
	{
		// Nothing is drawn here: the text is read as it was set.
	}
}

public class tk2dUIAudioManager : MonoBehaviour
{
	private static tk2dUIAudioManager instance;

	public AudioSource audioSrc;

	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (instance == null) {
				instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
				instance.audioSrc = instance.gameObject.AddComponent<AudioSource>();
			}
			return instance;
		}
	}
}

public static class tk2dUIManager
{
	public static void KxCheckForModification()
	{
		// The maker's own addition to the kit. What it checks is not in these files, so the
		// stand-in checks nothing.
	}
}
