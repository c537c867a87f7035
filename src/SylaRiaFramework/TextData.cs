using UnityEngine;

namespace SylaRiaFramework
{
	// Text shown by DamageTemplate: where, what and in which colour.
	public struct TextData
	{
		public Vector3 pos;
		public string mes;
		public Color color;
	}
}
