using UnityEngine;
using Extra.AI.BehaviorTree;

//サンプル起動コード
public class BehaviorTreeTest : MonoBehaviour {

	Enemy enemy;

	// Use this for initialization
	void Start () 
	{
		Debug.Log ("BehaviorTree Test");

		//敵データ作成＆ビヘイビアツリー構築
		enemy = new Enemy ();
		enemy.MakeBehavior ();
	}
	
	// Update is called once per frame
	void Update () {
		//敵の内部データを更新
		enemy.Update ();
	}
}

public class IsInRangeAttack : Node {
    /// <summary>
    /// Always returns Success, so every tick calls OnInitialize, Update and OnTerminate together.
    /// </summary>
    public override Node.Status Update ( Object _object )
	{
		Debug.Log("近づいた敵を攻撃中");

		//次も実行可能
		return Node.Status.Success;
	}

	//このタイミングで1回だけ呼び出される。初期化にお勧め
	public override void OnInitialize( Object _object )
	{
		Debug.Log("近づいた敵への攻撃準備");
	}

	//状態(Status)がRunning以外になった場合に呼ばれる
	public override void OnTerminate( Node.Status _status , Object _object )
	{
		Debug.Log("近づいた敵への攻撃終了");
	}
}
