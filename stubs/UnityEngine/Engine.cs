// Stand-in for the Unity engine: the frame loop that the host drives, scenes, time, input, screen,
// application and player prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	//ホストが呼ぶエンジンのループ
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();		//シーンのオブジェクト
		public static KeyCode? key;														//このフレームに押されたキー
		public static bool quit;															//Application.Quitが呼ばれた
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static string loading;
		static HashSet<(CharacterController, Collider)> contacts = new HashSet<(CharacterController, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		//1フレーム進める
		public static void Frame() {
			// Unity measures each frame's real duration; this stub fixes deltaTime at
			// 1/targetFrameRate, 1/60 s by default.
			Time.deltaTime = 1f / Application.targetFrameRate;
			// Unity calls Awake as soon as an active object is created; here it waits until the
			// next Frame, just before Start.
			foreach (MonoBehaviour c in Active<MonoBehaviour>().Where(c => !c.awoken)) {
				c.awoken = true;
				Call(c, "Awake");
			}
			foreach (MonoBehaviour c in Active<MonoBehaviour>().Where(c => !c.started)) {
				c.started = true;
				Call(c, "Start");
			}
			foreach (MonoBehaviour c in Active<MonoBehaviour>().Where(c => c.started)) {
				if (!c.destroyed && c.gameObject.activeInHierarchy) {
					Call(c, "Update");
				}
			}
			foreach (var co in coroutines.ToArray()) {
				if (!co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext()) {
					coroutines.Remove(co);
				}
			}
			//トリガーに初めて重なった時だけ伝える
			var now = new HashSet<(CharacterController, Collider)>();
			foreach (CharacterController cc in Active<CharacterController>()) {
				foreach (Collider col in Active<Collider>().Where(c => c.isTrigger && cc.Overlaps(c))) {
					now.Add((cc, col));
					if (!contacts.Contains((cc, col))) {
						cc.gameObject.SendMessage("OnTriggerEnter", col);
					}
				}
			}
			contacts = now;
			Time.realtimeSinceStartup += Time.deltaTime;
			key = null;
			if (loading != null) {
				string scene = loading;
				loading = null;
				objects.Clear();
				coroutines.Clear();
				contacts.Clear();
				SceneManager.builders[scene]();
			}
		}

		//プレハブはシーンの外に置く
		public static GameObject Prefab(GameObject obj) {
			objects.Remove(obj);
			foreach (Transform child in obj.transform.children) {
				Prefab(child.gameObject);
			}
			return obj;
		}

		internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		internal static void Call(Component c, string name, object value = null) {
			//基底クラスの非公開メソッドも探す
			if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m)) {
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType) {
					m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				}
				methods[(c.GetType(), name)] = m;
			}
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	namespace SceneManagement {
		public static class SceneManager {
			public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();	//ホストが登録するシーン

			//フレームの終わりに今のシーンを閉じて作り直す
			public static void LoadScene(string name) {
				Console.WriteLine("scene: " + name);
				Engine.loading = name;
			}
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.key == key;
	}

	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	//代役は電話機として動く
	public static class Application {
		public static int targetFrameRate = 60;
		/// <summary>
		/// Always Android here, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		//WWW_SERVERが無ければ圏外
		public static NetworkReachability internetReachability =>
			Environment.GetEnvironmentVariable("WWW_SERVER") == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url) { Console.WriteLine("open: " + url); }

		public static void Quit() {
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class RenderSettings {
		public static Color fogColor;
	}

	//メモリの中だけに保存する
	public static class PlayerPrefs {
		/// <summary>
		/// Unlike Unity, nothing is written to disk, so saved values are lost when the process
		/// ends.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int value) => prefs.TryGetValue(key, out object v) ? (int)v : value;
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string value) => prefs.TryGetValue(key, out object v) ? (string)v : value;
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}
}
