using UnityEngine;

/// <summary>
/// A rate-limited cannon. Update sets a ready flag every interval seconds. When ready, Shoot spawns
/// a copy of ball at the cannon's position, gives it the launch velocity from CalcVelocity and
/// clears the flag.
/// </summary>
public class ShootSampleCannon : MonoBehaviour {
    //------------------------------------------------------------------------------------
    public GameObject ball;

    [Range(15f, 50f)]
    public float velocity = 15.0f;

    // 連発間隔[秒]
    [Range(0.05f, 2.0f)]
    public float  interval  = 1.0f;

    // 砲台の発射可能判定
    private bool ready;

    // 砲台の発射間隔カウント用
    private float timer;

    //------------------------------------------------------------------------------------
    // 砲台の初期化
    void  Start () {
        ready = true;
        timer = 0.0f;
    }

    //------------------------------------------------------------------------------------
    // 砲台の状態更新
    void  Update () {
        // Subtracting interval keeps the leftover time; for example, interval 1.0 and timer 1.02
        // leave 0.02.
        timer += Time.deltaTime;

        // ある程度時間が経った場合
        if ( timer > interval ) {
            // 発射可能状態にする
            timer -= interval;
            ready  = true;
        }
    }

    // 砲台の射撃(_target:目標)
    public void  Shoot ( Vector3 _target ) {
        // 発射可能な場合
        if( ready ){
            // 弾丸を発射する
            GameObject gameObject = Object.Instantiate( ball ) as GameObject;
            // The copy is activated explicitly, so an inactive ball template still gives a live
            // ball.
            gameObject.SetActive( true );
            gameObject.transform.position = transform.position;
            // The ball object must carry a ShootSampleBall component.
            gameObject.GetComponent<ShootSampleBall>().velocity = CalcVelocity( _target , velocity );

            // 発射不可能状態にする
            ready = false;
        }
    }

    #region ボールの初速計算

    // 初速計算(_p:目標地点, _v:初速)
    private Vector3 CalcVelocity( Vector3 _p, float _v ) {

        // 起点からみた目標地点の相対点を求める
        _p -= transform.position;

        // With t = tanθ, the y–z trajectory at fixed speed _v gives a·t² + 2b·t + c = 0, whose
        // discriminant is d = b² − a·c; x is covered separately by matching the flight time.
        float a = ShootSample.gravity * _p.z * _p.z;
        float b = _v * _v * _p.z;
        float c = ShootSample.gravity * _p.z * _p.z - 2f * _v * _v * _p.y;
        float d = b * b - a * c;

        // 目標地点に届かない場合はゼロ
        if (d < 0.0f) {
            // With no real angle, a zero velocity is returned and the ball only falls under
            // gravity.
            Debug.LogWarning ("not reached!!");
            return Vector3.zero;
        }

        // 投射角と到達にかかる時間を求める
        float tht  = Mathf.Atan( ( -b + Mathf.Sqrt ( d ) ) / a );
        // The flight time is the z distance over the horizontal speed _v·cosθ; the x speed is then
        // x divided by that time.
        float time = _p.z / _v / Mathf.Cos( tht );

        // 戻り値のVector3を求める
        return new Vector3( _p.x / time, _v * Mathf.Sin( tht ) , _v * Mathf.Cos( tht ) );
    }

    #endregion
}
