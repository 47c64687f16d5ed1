// Small working replacement of the iTween plug-in: MoveTo, ScaleTo, Stop and Hash, eased linearly,
// as a component on the target that the engine's frames move; oncomplete is called by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	private string type;						//"move"か"scale"
	private Vector3 from, to;					//始めと終わりの値
	private float time, elapsed;				//かける時間と経過時間
	private Hashtable args;						//引数

	public static Hashtable Hash(params object[] args){
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2){
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args){
		Launch(target, "move", target.transform.position, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args){
		Launch(target, "scale", target.transform.localScale, args);
	}

	public static void Stop(GameObject target, string type){
		foreach (iTween tween in target.GetComponents<iTween>()){
			if (tween.type == type){
				Destroy(tween);
			}
		}
	}

	private static void Launch(GameObject target, string type, Vector3 from, Hashtable args){
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.from = from;
		// Only x, y, z, time, oncomplete and oncompletetarget are read; iTween's other keys, such
		// as delay, easetype and oncompleteparams, are ignored by this stub.
		tween.to = new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
		tween.time = Get(args, "time", 1);
		tween.args = args;
	}

	private static float Get(Hashtable args, string key, float value){
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : value;
	}

	void Update(){
		elapsed += Time.deltaTime;
		Vector3 now = from + (to - from) * Math.Min(elapsed / time, 1);
		if (type == "move"){
			transform.position = now;
		}else{
			transform.localScale = now;
		}
		//終わったらoncompleteを名前で呼ぶ
		if (elapsed >= time){
			Destroy(this);
			if (args["oncomplete"] is string method){
				((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage(method);
			}
		}
	}
}
