/*
 * Static pool that clones ground blocks for the current level and keeps every clone until
 * PoolClear; the three setters must supply each level's blocks before Create is first called, and
 * each type argument gets its own statics.
 */
using System.Collections.Generic;
using UnityEngine;

//ステージブロックを生成して持っておくプール
public class StagePool<T> where T : Component {
	private static GameObject[] stageeasy, stagenormal, stagehard;		//難易度ごとのブロック
	private static readonly List<T> pool = new List<T>();				//生成したブロック

	public static void SetObjecteasy(GameObject[] stage){
		stageeasy = stage;
	}

	public static void SetObjectnormal(GameObject[] stage){
		stagenormal = stage;
	}

	public static void SetObjecthard(GameObject[] stage){
		stagehard = stage;
	}

	public static void PoolClear(){
		pool.Clear();
	}

	//難易度のブロックを1個（10m）、今のステージ数の位置に生成する
	public static T Create(){
		// Any level other than 2 or 3 uses the easy blocks.
		GameObject[] stage = CreateEnemy.gamelevel == 3 ? stagehard : CreateEnemy.gamelevel == 2 ? stagenormal : stageeasy;
		// A stage count of 4 puts the block at z 40.
		GameObject obj = Object.Instantiate(stage[Random.Range(0, stage.Length)], new Vector3(0, 0, ControllerGame.stagecount * 10), Quaternion.identity);
		T block = obj.GetComponent<T>();
		pool.Add(block);
		return block;
	}
}
