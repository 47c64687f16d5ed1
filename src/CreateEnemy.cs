/*
 * Clones the enemy prefab onto lanes -1, 0 or 1, one every 5 − gamelevel blocks from block 3: ten
 * on easy, nineteen on hard.
 */
using UnityEngine;

//敵を生成する
public class CreateEnemy : MonoBehaviour {
	public static int gamelevel;		//難易度（1:easy 2:normal 3:hard）
	public GameObject enemyobj;			//敵のプレハブ

	//1周400mのランダムなレーンに敵を置く（最初の3ブロックは空ける、難しいほど多い）
	public void Enemy_Create(){
		for (int i = 3; i < 40; i += 5 - gamelevel){
			Instantiate(enemyobj, new Vector3(Random.Range(-1, 2), 0, i * 10 + 5), Quaternion.identity);
		}
	}
}
