// Stand-in for the Unity engine's sound, animation, sprites and UI: they keep their values, and
// sound tells on the console what it plays.
using System;

namespace UnityEngine {

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Console.WriteLine("sound: play " + clip.name);
		}

		public void Stop() {
			isPlaying = false;
			Console.WriteLine("sound: stop " + clip.name);
		}

		public void PlayOneShot(AudioClip shot) { Console.WriteLine("sound: " + shot.name); }
	}

	public class Animator : Behaviour {
		readonly System.Collections.Generic.Dictionary<string, bool> values = new System.Collections.Generic.Dictionary<string, bool>();

		public void SetBool(string name, bool value) { values[name] = value; }
		public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}

	namespace UI {
		public class Image : Component {
			public Sprite sprite;
			public Color color = Color.white;
		}

		public class Text : Component {
			public string text = "";
		}
	}
}
