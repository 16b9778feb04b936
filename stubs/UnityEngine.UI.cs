// Stand-in for the game engine's UI components (namespace UnityEngine.UI): the values that the
// scripts in src/ set; nothing is drawn, the host prints them.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class Slider : Component {
		public float value;
	}
}

// The scripts name the engine's scene-management namespace in using lines and call nothing in it.
namespace UnityEngine.SceneManagement {
}
