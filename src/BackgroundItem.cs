using System.IO;
using UnityEngine;

/// <summary>
/// A background of the options screen, named after its sprite. A downloadable one is cached as
/// NAME.png in persistentDataPath.
/// </summary>
public class BackgroundItem : MonoBehaviour
{
	public bool IsDownloadable;
	public tk2dSprite spriteThumbnail;

	public bool IsFileCached()
	{
		return File.Exists(Path.Combine(Application.persistentDataPath, name + ".png"));
	}

	public void Init()
	{
		spriteThumbnail.SetSprite(Globals.admin.scDataBackground, name);
	}
}
