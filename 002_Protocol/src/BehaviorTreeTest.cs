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

public class MoveToTower : Node {
	/// <summary>
	/// Succeeds on each tick that still has distance to the tower (Enemy.Update has just moved), and
	/// fails once the tower is reached.
	/// </summary>
	public override Node.Status Update ( Object _object )
	{
		if (((Enemy)_object).ToTowerDistance() > 0) {
			Debug.Log("タワーへ移動中");
			return Node.Status.Success;
		}
		return Node.Status.Failure;
	}
}

public class Wait : Node {
	/// <summary>
	/// Keeps running until the tower is reached, then succeeds: the complement of MoveToTower.
	/// </summary>
	public override Node.Status Update ( Object _object )
	{
		if (((Enemy)_object).ToTowerDistance() > 0) {
			return Node.Status.Running;
		}
		Debug.Log("タワーに到着");
		return Node.Status.Success;
	}
}
