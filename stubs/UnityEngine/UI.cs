// Stand-in for the Unity engine's UI components: they only hold what the HUD shows.
namespace UnityEngine.UI
{
	public class Slider : Behaviour
	{
		public float value;
		public float maxValue = 1;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
	}
}
