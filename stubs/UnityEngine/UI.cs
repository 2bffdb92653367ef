// Stand-in for the engine's UI types that the scripts use: Text, Image and VerticalLayoutGroup.
// They keep the values set on them; nothing is drawn.
namespace UnityEngine.UI
{
	public sealed class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public sealed class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public sealed class VerticalLayoutGroup : Behaviour { }
}
