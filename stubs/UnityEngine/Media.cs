// Stand-in for the Unity engine's sound, animation, sprites and UI: they keep their values, and
// sound tells on the console what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;

		public void Play() { Console.WriteLine("sound: play " + clip.name); }
		public void Stop() { Console.WriteLine("sound: stop " + clip.name); }

		public void PlayOneShot(AudioClip shot) { Console.WriteLine("sound: " + shot.name); }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { values[name] = value; }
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
