using UnityEngine;

//ステージブロックのコンポーネント
public class Stage : MonoBehaviour {
}
