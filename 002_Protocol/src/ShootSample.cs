using UnityEngine;

//------------------------------------------------------------------------------------
// 3Dシューティングゲームサンプルコード
//
// 固定砲台から発射されたボールが、UIパネル上でタップした位置に向けて軌道計算して飛んで行き、
// 一定時間後に削除される挙動です。
//
// ShootSample以外の各スクリプトはプレファブにアタッチされてます。
//
// UIShootSamplePanel.Update()
//   タップドラッグ中であれば cannon.Shoot( targetPosition ) を呼び出します。
//
// ShootSampleCannon.Shoot()
//   発射可能であれば ball を複製し、CalcVelocity() で求めた初速を
//   ShootSampleBall.velocity に代入します。
//
// ShootSampleBall.Update()
//   velocity で移動させ、velocity.y に重力を加算します。

public class ShootSample : MonoBehaviour {
    //------------------------------------------------------------------------------------
    // ShootSampleBall class 用に、スタティック変数を公開しておきます。
    //
    // 重力(-9.8f)はYに作用する為、X,Zでの等速移動計算は分かりやすく独立で計算出来ます。

    public static float gravity = -9.8f;

    //------------------------------------------------------------------------------------
    void Start () {
	}

    //------------------------------------------------------------------------------------
    void Update () {
    }
}
