// Stand-in for the Unity engine's UI text and image: they hold what would be drawn.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
	}
}
