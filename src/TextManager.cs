using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's texts, from Texts.txt: one line a text, "language TAB key TAB text", where "\n"
/// stands for a line break.
/// </summary>
public class TextManager
{
	public Dictionary<string, string> texts = new Dictionary<string, string>();

	public void Refresh()
	{
		texts.Clear();
		string[] lines;
		using (StreamReader reader = new StreamReader(typeof(TextManager).Assembly.GetManifestResourceStream("Texts.txt"))) {
			lines = reader.ReadToEnd().Split('\n');
		}
		// English when there are no texts in the game's language.
		foreach (string language in new[] { Globals.options.language, "en" }) {
			foreach (string line in lines) {
				string[] fields = line.TrimEnd('\r').Split('\t');
				if (fields.Length == 3 && fields[0] == language) {
					texts[fields[1]] = fields[2].Replace("\\n", "\n");
				}
			}
			if (texts.Count > 0) {
				break;
			}
		}
	}

	public string GetText(string key, string defaultText)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : defaultText;
	}
}
