/*
 * Callers Load to fill the dictionary from the file, read and change it through HasKey, GetString
 * and SetString, and then Save to write every entry back. Changes stay in memory until Save.
 * Values are escaped so tabs and line breaks cannot split a stored line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Key/value save data kept in memory and stored as "key TAB value" lines in persistentDataPath.
public static class Memorizer
{
	static Dictionary<string, string> data = new Dictionary<string, string> ();

	static string FilePath {
		get { return Application.persistentDataPath + "/Memorizer.txt"; }
	}

	public static void Load ()
	{
		// The dictionary is replaced before the file check, so Load discards unsaved changes and
		// leaves the data empty when there is no file.
		data = new Dictionary<string, string> ();
		if (!File.Exists (FilePath)) {
			return;
		}
		foreach (string line in File.ReadAllLines (FilePath)) {
			int i = line.IndexOf ('\t');
			// Lines without a tab are skipped. Only the first tab splits the line, and a repeated
			// key keeps its last value.
			if (i < 0) {
				continue;
			}
			data [line.Substring (0, i)] = Unescape (line.Substring (i + 1));
		}
	}

	public static void Save ()
	{
		StringBuilder sb = new StringBuilder ();
		foreach (var itr in data) {
			sb.Append (itr.Key).Append ('\t').Append (Escape (itr.Value)).Append ('\n');
		}
		File.WriteAllText (FilePath, sb.ToString ());
	}

	public static bool HasKey (string key)
	{
		return data.ContainsKey (key);
	}

	public static string GetString (string key)
	{
		string value;
		if (data.TryGetValue (key, out value)) {
			return value;
		}
		return string.Empty;
	}

	public static void SetString (string key, string value)
	{
		data [key] = value;
	}

	static string Escape (string s)
	{
		// Backslashes are doubled first so the escapes added next are not doubled again. For
		// example, a, tab, b, backslash is written as a\tb\\.
		return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r");
	}

	static string Unescape (string s)
	{
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < s.Length; i++) {
			char c = s [i];
			// Any other escaped character stands for itself, so \\ gives one backslash. A
			// backslash at the very end is kept as it is.
			if (c == '\\' && i + 1 < s.Length) {
				i++;
				switch (s [i]) {
				case 't':
					c = '\t';
					break;
				case 'n':
					c = '\n';
					break;
				case 'r':
					c = '\r';
					break;
				default:
					c = s [i];
					break;
				}
			}
			sb.Append (c);
		}
		return sb.ToString ();
	}
}
