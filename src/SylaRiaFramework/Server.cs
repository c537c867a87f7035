/*
 * SetBind fills the table from the text asset and GetBind reads it. GetBind returns an empty
 * string for an unknown key or before SetBind has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SylaRiaFramework
{
	// Settings bound by name, read from Resources/DataFile/Bind (key TAB value, one a line).
	public static class Server
	{
		static Dictionary<string, string> bind = new Dictionary<string, string> ();

		public static string GetBind (string key)
		{
			string value;
			if (bind.TryGetValue (key, out value)) {
				return value;
			}
			return "";
		}

		public static void SetBind ()
		{
			TextAsset asset = Resources.Load ("DataFile/Bind") as TextAsset;
			foreach (string line in asset.text.Split ('\n')) {
				int i = line.IndexOf ('\t');
				if (i < 0) {
					continue;
				}
				// Splits at the first tab and drops the \r left by CRLF line endings. A repeated
				// key keeps its last value.
				bind [line.Substring (0, i)] = line.Substring (i + 1).TrimEnd ('\r');
			}
		}
	}
}
