/*
 * Moves one fired ball as a physics body and reports what it hits. The shooter sets it up through
 * f_Initialize and may queue forces with AddForce, which FixedUpdate applies once and then clears.
 * A collision with a ShootingObject fast enough along z hands damage to that object and flags a
 * hit, and the next FixedUpdate applies the hit response. The static updateFlag freezes every ball
 * by making it kinematic and pausing its lifetime. Destruction is reported to the scene through
 * BallDestroy.
 */
using UnityEngine;

public class ShootingBall : MonoBehaviour {

	public int id;
	public int model_id;
	public Vector3 velocity = Vector3.zero;
	public Vector3 randomRotate = new Vector3(30.0f, 30.0f, 30.0f);
	/// <summary>
	/// Minimum absolute z speed for a hit to count; zero or less accepts any speed.
	/// </summary>
	public float velocityThreshold;
	/// <summary>
	/// Velocity scale applied after each hit; 1 keeps the speed.
	/// </summary>
	public float hitAttenuate = 1.0f;
	public bool hitDestroy;
	public bool onceCollision = true;
	/// <summary>
	/// Hits left before the ball turns kinematic for good; 0 or less never triggers this.
	/// </summary>
	public int kinemaOnCount;
	public string fireEffect = "None";
	public string hitEffect = "None";
	public string seFire = "FireNormal";
	public string seHit = "Hit1";

	private SceneShooting scene;
	private Vector3 fixedForce;
	private Rigidbody rigidbody;
	private int skillLevel;
	private bool kinemaFlag;
	private int hitCount = 0;
	private ShootingObject hitObject;
	private Collision hitCollision;
	/// <summary>
	/// Seconds of unfrozen time before the ball destroys itself.
	/// </summary>
	private float suicideTime = 5.0f;
	private float hitDistance = float.PositiveInfinity;
	private bool hitCalcFlag = false;

	//========================================================================
	// static
	//========================================================================
	public static bool updateFlag { get; set; }

	//========================================================================
	// property
	//========================================================================
	public ShootingChara shootChara { get; private set; }
	public PlayerData.ShootingParam shooting { get; private set; }
	public bool hitFlag { get; set; }

	//========================================================================
	// public
	//========================================================================
	public void f_Initialize(ShootingChara _chara, int _skillLevel, Vector3 _velocity, PlayerData.ShootingParam _shooting) {
		rigidbody = GetComponent<Rigidbody>();
		shootChara = _chara;
		shooting = _shooting;
		skillLevel = _skillLevel;
		velocity = _velocity;
		hitCount = _shooting.penetration;
		rigidbody.mass = _shooting.mass;
		rigidbody.drag = _shooting.drag;
		transform.localScale = new Vector3(_shooting.scale, _shooting.scale, _shooting.scale);
		// No fire effect is spawned when the name is null, empty or None.
		if (fireEffect != null && fireEffect != string.Empty && fireEffect != "None") ShootingEffect.New("BallFire", fireEffect, transform, Vector3.zero, 0, 0, _skillLevel);//note:layer0
		if (_shooting.buff_flag) ShootingEffect.New("BallBuff", "BallBuff", transform, Vector3.zero, 0, 0, 0);
	}

	/// <summary>
	/// Forces add up until the next physics step.
	/// </summary>
	public void AddForce(Vector3 _force) {
		fixedForce = fixedForce + _force;
	}

	//========================================================================
	// LifeCycle
	//========================================================================
	private void Awake() {
		scene = SceneShooting.Instance;
	}

	private void Start() {
		hitFlag = false;
		rigidbody.velocity = velocity;
		rigidbody.angularVelocity = new Vector3(Random.Range(-randomRotate.x, randomRotate.x), 
		                                        Random.Range(-randomRotate.y, randomRotate.y), 
		                                        Random.Range(-randomRotate.z, randomRotate.z));
		fixedForce = Vector3.zero;
	}

	private void Update() {
		if (!updateFlag) return;
		suicideTime -= Time.deltaTime;
		// Besides timing out, a ball is destroyed once its height leaves the range from -1 to 4.
		if (suicideTime <= 0 || transform.position.y < -1 || transform.position.y > 4) {
			Destroy(gameObject);
		}
	}

	private void FixedUpdate() {
		// Frozen balls are held kinematic so they stay in place.
		rigidbody.isKinematic = (!updateFlag || kinemaFlag);
		if (!updateFlag) return;

		rigidbody.AddForce(fixedForce);
		fixedForce = Vector3.zero;
		if (hitCalcFlag) {
			hitCalcFlag = false;
			rigidbody.velocity = rigidbody.velocity * hitAttenuate;
			AudioManager.f_PlaySE(seHit, transform, 1.0f);
			// Disabling every child collider limits the ball to one hit.
			if (onceCollision) foreach (var collider in GetComponentsInChildren<Collider>(true)) collider.enabled = false;
			if (kinemaOnCount > 0) {
				kinemaOnCount--;
				if (kinemaOnCount <= 0) kinemaFlag = true;
			}
			if (hitDestroy) Destroy(gameObject);
		}
	}

	private void OnDestroy() {
		scene.BallDestroy(hitFlag);
	}

	private void OnCollisionEnter(Collision _collision) {
		// Collisions with objects named Ball are ignored. With a threshold of 5, a z velocity of
		// −6 counts as a hit and −4 does not.
		if (_collision.gameObject.name == "Ball") return;
		var so = _collision.gameObject.GetComponent<ShootingObject>();
		if (so == null) return;
		if (velocityThreshold <= 0 || Mathf.Abs(rigidbody.velocity.z) >= velocityThreshold) {
			hitCalcFlag = true;
			hitObject = so;
			hitCollision = _collision;
			hitObject.CalcBallDamage(this, hitCollision, transform.position, hitEffect, skillLevel);
		}
	}
}
