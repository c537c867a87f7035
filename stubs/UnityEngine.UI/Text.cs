// Stand-in for Unity's UI namespace: one file imports it and uses none of its types.
namespace UnityEngine.UI
{
	public class Text { }
}
