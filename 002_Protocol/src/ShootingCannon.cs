/*
 * Fires copies of the current ball prefab from a cannon, one copy per style offset, each aimed by
 * a ballistic solution at the target plus its offset. f_Initialize loads bullets, reload and the
 * pattern from a ShootingParam; Shoot enforces the rapid_fire interval and spends one bullet per
 * volley, and Update refills the magazine after the reload time once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using static PlayerData;

public class ShootingCannon : MonoBehaviour
{
	// ball
	public ShootingBall ball;
	// bullet
	public int bullets = 10;
	public float reload = 0.5f;
	// cannon model
	public GameObject cannon;
	public ParticleSystem trace;

	// private
	private ShootingChara shootChara;
	private ShootingParam shooting;
	private int skillLevel;
	private float timer;
	// style
	private List<Vector3> style = new List<Vector3>();
	private Animator animator;


	public Vector3 targetPosition
	{
		set
		{
			transform.LookAt(value);
		}
	}


	private void Awake()
	{
		animator = cannon.GetComponent<Animator>();
	}
	private void Update()
	{
		if(bullets <= 0)
		{
			reload -= Time.deltaTime;
			if(reload <= 0f)
			{
				reload = shooting.reload;
				bullets = shooting.bullets;
			}
		}

		timer += Time.deltaTime;
	}
	public void f_Initialize(ShootingChara _chara, int _skillLevel, ShootingParam _param, ShootingBall _ball, List<Vector3> _style = null)
	{
		shootChara = _chara;
		skillLevel = _skillLevel;
		shooting = _param;
		bullets = shooting.bullets;
		reload = shooting.reload;
		ball = _ball;
		style = _style;
		// Without a style, one zero offset gives a single ball fired at the exact target.
		if(style == null)
		{
			style = new List<Vector3>();
			style.Add(Vector3.zero);
		}
	}
	public void SetStyle(List<Vector3> _style)
	{
		style = _style;
	}
	public void ShootStart()
	{
	}
	public void Shoot(Vector3 _target, bool _force = false)
	{
		if(timer > shooting.rapid_fire || _force)	// ボタン押下後、バレットがセットされた間隔(rapidfire)が経過したら実行
		{
			if(bullets > 0)
			{
				foreach(var v in style)
				{
					GameObject o = Instantiate(ball.gameObject) as GameObject;
					o.SetActive(true);
					o.name = "Ball";
					o.transform.SetParent(SceneShooting.spaceInstance);
					o.transform.rotation = transform.rotation;
					// The ball starts 0.25 units ahead of the cannon in its local space, pushed
					// along the offset's direction by scale times 0.1; a zero offset normalizes to
					// zero and stays at the muzzle.
					o.transform.position = transform.TransformPoint(new Vector3(0f, 0f, 0.25f)) + Vector3.Normalize(v) * shooting.scale * 0.1f;	// 現状スケールは 0.1倍
					ShootingBall _ball = o.GetComponent<ShootingBall>();
					_ball.f_Initialize(shootChara, skillLevel, CalcVelocity(_target + v, shooting.speed), shooting);
				}
				animator.Play("fire", -1, 0f);
				timer = 0f;
				bullets--;
			}
		}
	}

	// 発射角と初速から速度を算出
	private Vector3 CalcVelocity(Vector3 _p, float _v)
	{
		_p -= transform.position;

		// a, b and c are the terms of a·T² + 2b·T + c = 0 in T, the tangent of the launch pitch,
		// for a ball at speed _v to reach height _p.y at forward distance _p.z; d is the quarter
		// discriminant, and below zero no pitch reaches the point.
		float a = ShootSample.gravity * _p.z * _p.z;
		float b = _v * _v * _p.z;
		float c = ShootSample.gravity * _p.z * _p.z - 2 * _v * _v * _p.y;

		float d = b * b - a * c;
		if(d < 0)
		{
			Debug.LogWarning("not reached!!");
			return Vector3.zero;
		}

		float p = Mathf.Atan((-b + Mathf.Sqrt(d)) / a);
		// t is the flight time to cover _p.z at the forward speed, and the sideways velocity _p.x
		// / t covers the target's x offset in that same time.
		float t = _p.z / _v / Mathf.Cos(p);

		return new Vector3(
			_p.x / t,
			_v * Mathf.Sin(p),
			_v * Mathf.Cos(p)
		);
	}
}
