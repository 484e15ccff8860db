/*
 * The ball fired by the cannon. Each frame it moves by its velocity and adds gravity to the
 * vertical part, and it destroys itself suicideTime seconds after Start.
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------------
// ShootSampleBall class 発射される玉GameObject。
public class ShootSampleBall : MonoBehaviour {
    //------------------------------------------------------------------------------------
    public Vector3 velocity = Vector3.zero;
    public float suicideTime = 1.0f;

    //------------------------------------------------------------------------------------
    IEnumerator Start () {
        // Start runs as a coroutine, so the timed destroy needs no Update bookkeeping.
        yield return new WaitForSeconds( suicideTime );
        Destroy( this.gameObject );

    }

    //------------------------------------------------------------------------------------
    void Update () {
		// Position uses this frame's velocity before gravity changes it.
		transform.position += velocity * Time.deltaTime;
        velocity.y += ShootSample.gravity * Time.deltaTime;
    }
}
