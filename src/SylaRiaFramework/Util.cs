using UnityEngine;
using System.IO;

namespace SylaRiaFramework
{
	// Helpers for sprites and prefab instances.
	public static class Util
	{
		public static Vector2 center = new Vector2 (0.5f, 0.5f);

		// A sprite from the PNG at persistentDataPath/Img/path, null when there is none.
		public static Sprite GetSprite (string path, Vector2 pivot)
		{
			string file = Application.persistentDataPath + "/Img/" + path;
			if (!File.Exists (file)) {
				return null;
			}
			Texture2D tex = new Texture2D (2, 2);
			tex.LoadImage (File.ReadAllBytes (file));
			return Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), pivot);
		}

		public static GameObject CreateGameObject (string resourcePath, string name, Transform parent)
		{
			GameObject obj = Object.Instantiate (Resources.Load (resourcePath)) as GameObject;
			obj.name = name;
			obj.transform.parent = parent;
			return obj;
		}
	}
}
