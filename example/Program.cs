// The start: does Unity's part. It makes the scene, runs its frames and passes the player's keys,
// button messages, pauses and turns of the device, one input line at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	// Panels whose behaviour sits on the panel's own object: the panel field, then the behaviour field.
	private static readonly string[] PANELS = {
		"transformPanelMessageBox messageBoxBehaviour", "transformPanelTipsBox tipsBoxBehaviour",
		"TransformPanelFinishedWindow finishedBehaviour", "transformPanelStars starsBehaviour",
		"transformPanelBarGameMenu gameMenuBehaviour", "transformPanelMainPlay playScreenBehaviour",
		"transformPanelMainOptions optionsBehaviour"
	};

	/// <summary>
	/// A new run of the app on the data folder: makes the scene and activates it.
	/// </summary>
	public static Admin Build(string dataPath, string promoFeedUrl, string bannerFeedUrl)
	{
		// Every object and field below is created between this reset and Engine.Activate at the
		// end of Build.
		Engine.Reset();
		Engine.loading = true;
		// Set before any component exists, so BackgroundItem's cache check and the save files use
		// the data folder.
		Application.persistentDataPath = dataPath;
		Admin admin = new GameObject("admin").AddComponent<Admin>();
		// Each entry splits on its space into the Transform field and the behaviour field; both
		// must be public fields of Admin. For "transformPanelStars starsBehaviour", a new object
		// named starsBehaviour gets a component of that field's type, and transformPanelStars
		// holds its transform.
		foreach (string[] pair in PANELS.Select(p => p.Split(' '))) {
			FieldInfo field = typeof(Admin).GetField(pair[1]);
			Component behaviour = new GameObject(pair[1]).AddComponent(field.FieldType);
			field.SetValue(admin, behaviour);
			typeof(Admin).GetField(pair[0]).SetValue(admin, behaviour.transform);
		}
		new GameObject("NorvitiaAdSystem").AddComponent<NorvitiaAdSystem>();
		new GameObject("NorvitiaIapSystem").AddComponent<NorvitiaIapSystem>();
		NorvitiaNetwork network = new GameObject("NorvitiaNetwork").AddComponent<NorvitiaNetwork>();
		network.promoFeedUrl = promoFeedUrl;
		network.bannerFeedUrl = bannerFeedUrl;
		// Items are named after their sprites, because BackgroundItem uses its name as the sprite
		// name and as the cache file NAME.png.
		admin.optionsBehaviour.backgroundItems = new[] { AddItem<BackgroundItem>("ScBackground-01"), AddItem<BackgroundItem>("ScBackground-02") };
		admin.optionsBehaviour.backgroundItems[1].IsDownloadable = true;
		admin.optionsBehaviour.cardFrontSetItems = new[] { AddItem<CardFrontSetItem>("CardFrontSet1"), AddItem<CardFrontSetItem>("CardFrontSet2") };
		admin.optionsBehaviour.cardFrontSetItems[0].number = 1;
		admin.optionsBehaviour.cardFrontSetItems[1].number = 2;
		// FillFields skips fields that are already set, so the items and panels above stay. The
		// lines after it use the objects it creates, such as the camera, the background sprite and
		// the score texts.
		FillFields();
		admin.tk2dCameraGame.resolutionOverride = new[] { new tk2dCameraResolutionOverride { autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None } };
		admin.spriteBackground.SetSprite(admin.scDataBackground, "ScBackground-01");
		KxGuiAnchor anchor = admin.colliderButtonMenu.gameObject.AddComponent<KxGuiAnchor>();
		anchor.anchorX = 1f;
		anchor.anchorY = 1f;
		anchor.offset = new Vector3(-50f, -50f, 0f);
		// Each shadow text becomes a child of its text.
		admin.textTimeShadow.transform.parent = admin.textTime.transform;
		admin.textMovesShadow.transform.parent = admin.textMoves.transform;
		admin.textScoreShadow.transform.parent = admin.textScore.transform;
		admin.norvitiaAdInterstitial.LabelMessage.transform.parent = admin.transformPanelNorvitiaAdInterstitial;
		// Hidden until the game shows them.
		foreach (Component hidden in new Component[] { admin.TransformPanelFinishedWindow, admin.transformPanelNorvitiaAdInterstitial, admin.transformPanelNorvitiaAdBanner, admin.transformPanelMessageBox, admin.transformPanelTipsBox, admin.transformPanelStars, admin.spriteBlackBackground }) {
			hidden.gameObject.SetActive(false);
		}
		Engine.Activate();
		return admin;
	}

	private static T AddItem<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Gives each unset public field of a scene object, as the inspector would, a new object named
	/// after the field.
	/// </summary>
	private static void FillFields()
	{
		// The count is read again on each pass, so an object that joins Engine.objects during the
		// loop is visited too.
		for (int i = 0; i < Engine.objects.Count; i++) {
			GameObject owner = Engine.objects[i];
			foreach (Component component in owner.GetComponents<Component>()) {
				foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					Type type = field.FieldType;
					// Only unset fields of a concrete type derived from UnityEngine.Object get a
					// value.
					if (field.GetValue(component) != null || type.IsAbstract || !typeof(UnityEngine.Object).IsAssignableFrom(type)) {
						continue;
					}
					GameObject go = new GameObject(field.Name);
					go.transform.parent = component.transform;
					// A GameObject field gets the new child itself, a Transform field its
					// transform, and a component field a component of that type added to it. Any
					// other Unity type gives null here, so the child is destroyed and a plain
					// instance named after the field is made instead.
					UnityEngine.Object value = (type == typeof(GameObject)) ? go : (type == typeof(Transform)) ? go.transform : typeof(Component).IsAssignableFrom(type) ? go.AddComponent(type) : null;
					if (value == null) {
						UnityEngine.Object.Destroy(go);
						value = (UnityEngine.Object)Activator.CreateInstance(type);
						value.name = field.Name;
					}
					field.SetValue(component, value);
				}
			}
		}
	}

	public static void Run(float seconds)
	{
		// Fixed steps of 1/30 second: Run(1f) runs 30 frames, and Run(0.5f) runs 15.
		for (int i = 0; i < Math.Round(seconds * 30f); i++) {
			Engine.Frame(1f / 30f);
		}
	}

	/// <summary>
	/// One input line: a key, pause, resume, rotate, or a message "OBJECT METHOD [ARG]".
	/// </summary>
	public static void Input(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		KeyCode key;
		// The whole line must match, so "pause now" falls through to the later cases.
		if (line == "pause" || line == "resume") {
			Engine.Pause(line == "pause");
		}
		else if (line == "rotate") {
			// Swaps width and height; a landscape orientation becomes Portrait and any other
			// becomes LandscapeLeft.
			int width = Screen.width;
			Screen.width = Screen.height;
			Screen.height = width;
			Screen.orientation = Globals.CheckIsLandscape(Screen.orientation) ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
		}
		else if (words.Length == 1 && Enum.TryParse(line, out key) && !char.IsDigit(line[0])) {
			Engine.ReleaseKey(key);
		}
		else if (words.Length >= 2 && GameObject.Find(words[0]) != null) {
			if (words.Length > 2) {
				GameObject.Find(words[0]).transform.SendMessage(words[1], words[2]);
			}
			else {
				GameObject.Find(words[0]).transform.SendMessage(words[1]);
			}
		}
		else {
			Console.WriteLine("Unknown input: " + line);
		}
	}

	/// <summary>
	/// The texts on screen: each active text mesh that has a text.
	/// </summary>
	public static string[] Texts()
	{
		// Line breaks inside a text are shown as " / " so that each text stays on one output line.
		return Engine.objects.Select(o => o.GetComponent<tk2dTextMesh>()).Where(t => t != null && t.gameObject.activeInHierarchy && t.text != string.Empty)
			.Select(t => t.name + ": " + t.text.Replace("\n", " / ")).ToArray();
	}
}

internal static class Program
{
	private static void Main(string[] args)
	{
		string dataPath = "data", promoFeedUrl = string.Empty, bannerFeedUrl = string.Empty;
		// Arguments are read in pairs; an unknown flag skips its value, and a last argument
		// without a value is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") {
				dataPath = args[i + 1];
			}
			else if (args[i] == "--feed") {
				promoFeedUrl = args[i + 1];
			}
			else if (args[i] == "--banner-feed") {
				bannerFeedUrl = args[i + 1];
			}
		}
		Scene.Build(Path.GetFullPath(dataPath), promoFeedUrl, bannerFeedUrl);
		// The first pass runs one second and prints the screen before any input is read.
		string line = "(start)";
		do {
			if (line != "(start)") {
				Console.WriteLine("> " + line);
				Scene.Input(line.Trim());
			}
			Scene.Run(1f);
			Console.WriteLine("[screen] " + string.Join(" | ", Scene.Texts()));
		} while (!Engine.quitting && (line = Console.ReadLine()) != null);
		Engine.Quit();
	}
}
