// Helpers with which the host builds the objects of its scenes and prefabs, as Unity's editor would
// have saved them: positions through CommonSetting, sprites through SpriteSetting, text meshes.
using System;
using UnityEngine;

public static class Build
{
	/// <summary>An object under parent (a root when parent is null) placed at x, y pixels from the top left and depth z.</summary>
	public static GameObject Obj(GameObject parent, string name, float x, float y, float z)
	{
		GameObject go = Node(parent, name);
		Place(go, x, y, z);
		return go;
	}

	/// <summary>Places an existing object (such as a prefab's root) through CommonSetting.</summary>
	public static void Place(GameObject go, float x, float y, float z)
	{
		var cs = go.AddComponent<CommonSetting>();
		cs.x = x;
		cs.y = y;
		cs.z = z;
		go.transform.position = new Vector3(Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits, z);
	}

	/// <summary>A plain object without placement (managers, folders).</summary>
	public static GameObject Node(GameObject parent, string name)
	{
		return parent == null ? new GameObject(name) : Engine.Child(parent, name);
	}

	/// <summary>
	/// A sprite set by SpriteSetting. A button keeps the collider that SpriteSetting adds; a decoration
	/// gets none. A path makes the sprite dynamic (set from that path, for objects outside a scene tree).
	/// </summary>
	public static SpriteSetting Sprite(GameObject go, bool button, string path = null)
	{
		go.AddComponent<SpriteRenderer>();
		var ss = go.AddComponent<SpriteSetting>();
		ss.isAutoAddCollision = button;
		if (path != null)
		{
			ss.isDynamicSprite = true;
			ss.path = path;
		}
		return ss;
	}

	public static TextMesh Text(GameObject go, string text = "")
	{
		var tm = go.AddComponent<TextMesh>();
		tm.text = text;
		go.AddComponent<Renderer>();
		return tm;
	}

	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new()
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}
}
