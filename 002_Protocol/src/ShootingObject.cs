/*
 * Base behaviour for spawned shooting targets. New clones a model, places it from a
 * ShootingLocate.TRS record, copies hp, defense, drop and attribute data from ShootingDB rows,
 * registers it with SceneShooting.objectManager and any parent, and starts its default state
 * sequence. Hits are only recorded during a frame: CalcBallDamage, CalcEffectDamage and
 * DamageForce store damage and flags, and the next Update applies them once through HitCheck,
 * which leads to SetHit or SetDead. Each Update also runs move, jump and state-command updates;
 * those commands come from ShootingDB.State arrays run by ShootingSequence.ExecuteCommand. Death
 * and deletion cascade to child objects, and skill effects run as coroutines that change defense
 * and scale for a while and then restore them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


// 利用クラスリスト
// ShootingLocate.TRS
// ShootingBall
// ShootingChara
// ShootingTargetParts
// ProtocolQuest.DropData
// ShootingDB.Group
// ShootingDB.Target
// SkillDB.Affect

/// <summary>
/// 出現オブジェクトクラス
/// </summary>
public abstract class ShootingObject : MonoBehaviour
{
	/// <summary>
	/// One visual variant of the object, chosen by textureIndex. The GetXSE getters turn a null or
	/// empty sound name into "None"; the effect getters return the stored string as it is.
	/// </summary>
	[Serializable]
	public class Texture
	{
		public GameObject texture;

		public string hitEffect = "None";
		public string deadEffect = "None";
		public string deadAllEffect = "None";
		public Transform hitReference;
		public Transform deadReference;
		public Transform deadAllReference;
		/// <summary>
		/// Local offset for dead, hit and skill effects, read through GetEffectOffset.
		/// </summary>
		public Vector3 effectOffset = new Vector3( 0f, 0.25f, -0.3f );

		public string bornSE = "None";
		public string hitSE = "None";
		public string deadSE = "None";
	}

	/// <summary>
	/// Holds both arguments for the SkillAffect coroutine, which is started by name and so receives
	/// a single object.
	/// </summary>
	[Serializable]
	public class AffectParam
	{
		public ShootingChara chara;
		public bool attackFlag;
	}

	/// <summary>
	/// 消滅種別 (Suicide の _flag)
	/// A chain kill is credited to a chara and scored, so boom is Suicide's 2 (HIT).
	/// </summary>
	public static class DeadType
	{
		/// <summary>
		/// Suicide with this flag starts DeadForce, so the kill goes through the normal damage and
		/// drop path.
		/// </summary>
		public const int boom = 2;
	}

	public int model_id = 0;

	/// <summary>
	/// Update counts this down before the object is started. New overwrites it with delay + 0.01,
	/// so isStarted is false at spawn even when the delay is zero.
	/// </summary>
	public float startTimer = 0.01f;
	public float deadTimer = 0f;
	/// <summary>
	/// Seconds an object marked gone by Suicide stays in the scene before Update calls Delete.
	/// </summary>
	public float goneTimer = 1f;

	/// <summary>
	/// When true, a ball counts only if it struck the collider named "t_collider". Once a counted
	/// hit is stored, further balls in that frame are ignored.
	/// </summary>
	public bool targetOnly = false;
	/// <summary>
	/// When true, Move and JumpPosition set side from the direction of travel: toward +x or a
	/// higher lane ratio gives 2, anything else gives 1.
	/// </summary>
	public bool sideFlag = true;

	/// <summary>
	/// Rotated about X by the group's bar_angle in ChangeBarAngle, and hidden when that angle is
	/// 360 or more.
	/// </summary>
	public GameObject barAngle = null;

	/// <summary>
	/// Anchor that SetTargetModel parents the instantiated target parts to. Without it no parts are
	/// created.
	/// </summary>
	public GameObject targetPosition = null;
	public ShootingTargetParts targetParts = null;

	/// <summary>
	/// When SetTargetModel builds parts, these renderers take the material of the parts' last
	/// renderer, and the parts' own renderers are disabled.
	/// </summary>
	public Renderer[] targetRenderers;
	public Texture[] textures = null;

	/// <summary>
	/// Set in New from the TRS record. Delete uses it to unregister from the parent's child table.
	/// </summary>
	protected ShootingObject parent = null;
	/// <summary>
	/// Children keyed by instance id. SetDead and Delete walk this table, so a parent's death or
	/// removal reaches every registered child.
	/// </summary>
	protected Dictionary<int,ShootingObject> child = new Dictionary<int,ShootingObject>();

	protected SceneShooting scene = null;
	protected ShootingSequence sequence = null;
	protected Transform model = null;
	protected Animator animator = null;
	/// <summary>
	/// ChangeCollision turns its detectCollisions off only for a negative flag.
	/// </summary>
	protected Rigidbody rigidbody1 = null;

	/// <summary>
	/// Set for target_type 8. A dead looping object is restored to full hp when its destroy
	/// sequence ends instead of being deleted.
	/// </summary>
	protected bool loopFlag = false;
	/// <summary>
	/// True only when the target spawned with hp above zero. Without it hp is never reduced, so
	/// isDead stays false.
	/// </summary>
	protected bool damageFlag = false;
	/// <summary>
	/// ChangeCollision sets it. While false, balls still spawn their effect but cause no damage.
	/// </summary>
	protected bool collisionFlag = true;
	/// <summary>
	/// While false, the object takes no damage, Update skips HitCheck, and ChangeActive hides the
	/// animator's GameObject.
	/// </summary>
	protected bool activeFlag = true;

	protected bool buffFlag = false;
	protected bool debuffFlag = false;

	// hit frame control
	protected bool frameHit;
	/// <summary>
	/// frameHit means something touched the object this frame. targetHit means the hit counts
	/// toward hitCount and hp. Both are cleared at the end of HitCheck.
	/// </summary>
	protected bool targetHit;

	// hit effect args
	protected Vector3 hitPosition;

	// hit effect counter
	protected int hitCount = 0;

	// texture control
	protected int textureIndex = 0;

	// front or rear
	protected int side;

	// Type
	protected int createType;

	// Param
	protected int lane_id;
	/// <summary>
	/// Position along the current lane, passed to locateManager.GetLocate. MoveLane's default
	/// targets are the ends 0 and 1.
	/// </summary>
	protected float lane_ratio;

	// Damage
	protected int damage;
	/// <summary>
	/// Chara credited with the stored damage. Cleared in Update right after HitCheck.
	/// </summary>
	protected ShootingChara shootChara;

	// DropSE
	protected bool marunekoSEFlag = false;
	/// <summary>
	/// The maruneko sound repeats at this interval in seconds. The timer starts at zero, so the
	/// first play happens on the first started frame.
	/// </summary>
	protected float marunekoSETimerMax = 2f;
	protected float marunekoSETimer = 0f;

	// Drop & Score
	protected ProtocolQuest.DropData drop;
	/// <summary>
	/// group and target are the ShootingDB rows this object was spawned from. They supply state
	/// numbers, hp, defense and effects.
	/// </summary>
	protected ShootingDB.Group group;
	protected ShootingDB.Target target;
	/// <summary>
	/// Score stages for drop_type 3, otherwise null. countIndex selects the current stage.
	/// </summary>
	protected ShootingCommonDB.Count[] count;
	protected ShootingCommonDB.Attribute attribute;

	/// <summary>
	/// The group offset plus a small random z jitter. It is added to every locate and lane
	/// position, so moves keep the object's place relative to its group.
	/// </summary>
	protected Vector3 offset = Vector3.zero;

	// Drop & Score Control
	protected int countIndex = 0;

	// Sequence Command control
	protected bool saveAnimatorEnable = false;
	/// <summary>
	/// One slot per chara index, three in all. SkillAffect sets a slot while running so the same
	/// chara's skill cannot stack.
	/// </summary>
	protected bool[] isCharaAffectFlag = new bool[3];
	/// <summary>
	/// Set by ChangeStateMask. While a mask is set, the automatic switch to the default, hit or
	/// destroy state is skipped.
	/// </summary>
	protected bool defaultStateMask = false;
	protected bool hitStateMask = false;
	protected bool destroyStateMask = false;
	/// <summary>
	/// Command list of the running state, or null once it ends. Null is what isStateEnd reports.
	/// </summary>
	protected ShootingDB.State[] status = null;
	protected int stateIndex = 0;
	protected int stateNo = 0;
	/// <summary>
	/// Wait time of the last command run. Above 0 it waits that many seconds; at -1 or below it
	/// waits until move and jump finish; between -1 and 0 the next command runs in the same frame.
	/// </summary>
	protected float stateTimer = 0f;
	protected bool moveFlag = false;
	protected bool moveStartFlag = false;
	protected bool moveLaneFlag = false;
	protected float moveSpeed = 0f;
	protected float moveTime = 0f;
	/// <summary>
	/// Signed change in lane ratio per second while moveLaneFlag is set.
	/// </summary>
	protected float moveLaneDirection = 0f;
	protected float moveLaneTarget = 0f;
	protected Vector3 moveDirection = Vector3.zero;
	protected Vector3 moveTarget = Vector3.zero;
	/// <summary>
	/// Constant local velocity added every frame by UpdateStateMove, whether or not a move is
	/// active.
	/// </summary>
	protected Vector3 loopSpeed = Vector3.zero;
	protected bool jumpFlag = false;
	protected bool jumpStartFlag = false;
	protected bool jumpUpFlag = false;
	protected bool jumpTargetFlag = false;
	protected int jumpType = 0;
	protected float jumpTime = 0f;
	protected Vector3 jumpUpGravity;
	protected Vector3 jumpDownGravity;
	protected Vector3 jumpSpeed;
	/// <summary>
	/// Simulated path of the jump alone, kept apart from the transform so landing and the end snap
	/// can be measured without the effect of a concurrent move.
	/// </summary>
	protected Vector3 jumpPosition;
	protected Vector3 jumpTarget;

	/// <summary>
	/// 起動チェック
	/// </summary>
	public bool isStarted { get { return startTimer <= 0f; } }

	/// <summary>
	/// 死亡チェック
	/// </summary>
	public bool isDead { get { return hp <= 0 && damageFlag; } }

	/// <summary>
	/// 消滅チェック
	/// </summary>
	public bool isGone { get; private set; }

	/// <summary>
	/// リーダーチェック
	/// </summary>
	public bool isLeader { get; private set; }

	/// <summary>
	/// 画面外にいるかチェック
	/// </summary>
	public bool isClipping { get; private set; }

	/// <summary>
	/// 経過時間
	/// </summary>
	public float timer { get; private set; }

	/// <summary>
	/// 属性による係数
	/// </summary>
	public float attributeScore { get; set; }

	/// <summary>
	/// 表裏文字列取得
	/// </summary>
	public string sideString
	{
		get
		{
			// Any side other than 2, including an unset 0, gives "_front".
			return (side == 1) ? "_front" : (side == 2) ? "_back" : "_front";
		}
	}

	/// <summary>
	/// インスタンスID
	/// </summary>
	public int instance_id { get; private set; }

	/// <summary>
	/// グループID
	/// </summary>
	public int group_id { get; private set; }

	/// <summary>
	/// ドロップデータ
	/// </summary>
	public int drop_id { get; private set; }

	/// <summary>
	/// HP
	/// </summary>
	public int maxHp { get; private set; }
	/// <summary>
	/// Clamped at zero by HitCheck. Restored to maxHp when a looping target's destroy sequence
	/// ends.
	/// </summary>
	public int hp { get; private set; }

	/// <summary>
	/// 防御力
	/// </summary>
	public int defense { get; private set; }

	/// <summary>
	/// 色
	/// </summary>
	public int color { get; private set; }

	/// <summary>
	/// ターゲットタイプ
	/// </summary>
	public int target_type { get { return target.target_type; } }

	#region Event Function
	/// <summary>
	/// トリガー関数
	/// </summary>
	protected virtual void f_OnTriggerStart() { }
	protected virtual void f_OnTriggerStartMove() { }
	protected virtual void f_OnTriggerEndMove() { }
	protected virtual void f_OnTriggerStartJump() { }
	protected virtual void f_OnTriggerJumpTop() { }
	protected virtual void f_OnTriggerJumpLanding() { }
	protected virtual void f_OnTriggerEndJump() { }
	/// <summary>
	/// Receives whether the hit counted toward hp, which is false for non-"t_collider" hits when
	/// targetOnly is set.
	/// </summary>
	protected virtual void f_OnTriggerHit( bool _targetHit ) { }
	/// <summary>
	/// _combo is the value returned by scene.f_DropDead, or 0 when the drop was already paid.
	/// </summary>
	protected virtual void f_OnTriggerDead( int _combo ) { }
	protected virtual void f_OnTriggerGone() { }
	protected virtual void f_OnTriggerEnd() { }
	protected virtual void f_OnTriggerChildHit() { }
	protected virtual void f_OnTriggerChildDead() { }
	protected virtual void f_OnTriggerChildAllDead() { }
	#endregion Event Function

	#region class Main
	/// <summary>
	/// ターゲット生成
	/// </summary>
	public static ShootingObject New(
		ShootingDB.Group _group,
		ShootingDB.Target _target,
		GameObject _model,
		int _instance_id,
		ShootingLocate.TRS _trs,
		int _lane_id,
		float _lane_ratio,
		bool _is_leader,
		float _startDelay,
		float _deadDelay,
		int _type) // 0:歩く 1:浮遊 2:トビウオ
	{
		// The random z term gives each object a slightly different depth, even within one group.
		Vector3 _offset = new Vector3( _group.offset_x, _group.offset_y, _group.offset_z + UnityEngine.Random.Range( -0.01f, 0.01f ) );
		GameObject _object = Instantiate( _model ) as GameObject;
		ShootingObject _shootingObject = _object.GetComponent<ShootingObject>();
		// Runs before anything else because it caches the scene, the animator and the rigidbody.
		// ChangeActive below depends on the cached animator.
		_shootingObject.Initialize();

		// TRS records without parts go directly under the shared space root.
		_shootingObject.transform.parent = ( _trs.parts == null ) ? SceneShooting.spaceInstance : _trs.parts;
		_shootingObject.transform.localPosition = _trs.position + _offset;
		_shootingObject.transform.localEulerAngles = _trs.eulerAngles;
		_shootingObject.transform.localScale = _trs.scale;
		_shootingObject.parent = _trs.parent;

		if ( _trs.parent != null )
		{
			// Registering as a child makes this object part of the parent's death and delete
			// cascade.
			_trs.parent.AddChildren( _instance_id, _shootingObject );
		}

		if ( !ShootingCtx.dropInfo.ContainsKey( _target.drop_id ) )
		{
			Debug.LogError( "drop id not found :" + _target.drop_id );
		}

		_shootingObject.name = "T-" + _instance_id;

		_shootingObject.group = _group;
		_shootingObject.target = _target;
		_shootingObject.group_id = _group.group_id;
		_shootingObject.instance_id = _instance_id;
		_shootingObject.maxHp = _shootingObject.hp = _target.hp;
		_shootingObject.defense = _target.defense;

		// A negative color picks a random one. The int Range(1, 4) excludes 4, so the result is 1,
		// 2 or 3.
		_shootingObject.color = ( _target.color >= 0 )
			? _target.color
			: Mathf.Clamp( UnityEngine.Random.Range( 1, 4 ), 1, 3 );

		_shootingObject.drop_id = _target.drop_id;
		_shootingObject.drop = ShootingCtx.dropInfo[ _shootingObject.drop_id ];
		// Only drop_type 3 uses staged scoring, loaded through drop_value.
		_shootingObject.count = ( _shootingObject.drop.drop_type == 3 )
			? ShootingCommonDB.f_GetCountArrayByID( _shootingObject.drop.drop_value )
			: null;
		_shootingObject.attribute = ( _target.attribute_id > 0 )
			? ShootingCommonDB.f_GetAttributeByID( _target.attribute_id )
			: null;
		// Range(0, 100) yields 0–99, so values 51–99 (49 of 100) give side 1 and the rest give
		// side 2.
		_shootingObject.side = ( _target.side > 0 )
			? _target.side // 方向固定
			: ( UnityEngine.Random.Range( 0, 100 ) > 50 ) ? 1 : 2; // ランダム

		_shootingObject.loopFlag = ( _target.target_type == 8 );
		_shootingObject.damageFlag = ( _shootingObject.hp > 0 );

		// The first child is treated as the visible model. It stays hidden until the start delay
		// runs out.
		_shootingObject.model = ( _shootingObject.transform.childCount > 0 ) ? _shootingObject.transform.GetChild( 0 ) : null;
		_shootingObject.offset = _offset;
		_shootingObject.lane_id = _lane_id;
		_shootingObject.lane_ratio = _lane_ratio;

		_shootingObject.isLeader = _is_leader;
		_shootingObject.startTimer = _startDelay + 0.01f;
		_shootingObject.deadTimer = _deadDelay;

		_shootingObject.createType = _type;

		// Only a drop of type 2 whose drop_value lies inside this fixed range enables the
		// repeating sound.
		if ( _shootingObject.drop.drop_type == 2 &&
			_shootingObject.drop.drop_value >= 130000000 &&
			_shootingObject.drop.drop_value < 140000000 )
		{
			_shootingObject.marunekoSEFlag = true;
		}

		if ( _shootingObject.model != null)
		{
			_shootingObject.model.gameObject.SetActive( false );
		}

		// Group counts and the instance table are filled before the state and flag calls, so
		// commands run later can find this object by id.
		SceneShooting.objectManager.AddGroupCount( _shootingObject.group_id );
		SceneShooting.objectManager.AddInstance( _instance_id, _shootingObject );
		_shootingObject.ChangeBarAngle( _group.bar_angle );
		_shootingObject.ChangeState( _target.default_state_no );
		_shootingObject.ChangeCollision( _target.collision );
		_shootingObject.ChangeActive( _target.initial );
		// If the prefab was inactive, Unity runs Awake here on first activation. target and drop
		// are already set by then, so SetTargetModel can build the parts.
		_shootingObject.gameObject.SetActive( true );

		return _shootingObject;
	}
	#endregion class Main

	#region class Status
	/// <summary>
	/// エフェクト情報取得
	/// </summary>
	public ShootingObject.Texture GetTexture()
	{
		// Current variant per ChangeTexture, or null when no textures are configured. The effect
		// getters below use the same guard.
		return ( textures == null || textures.Length <= 0 ) ? null : textures[ textureIndex ];
	}

	public string GetHitEffect()
	{
		return ( textures == null || textures.Length <= 0 ) ? null : textures[ textureIndex ].hitEffect;
	}

	public string GetDeadEffect()
	{
		return ( textures == null || textures.Length <= 0 ) ? null : textures[ textureIndex ].deadEffect;
	}

	public string GetDeadAllEffect()
	{
		return ( textures == null || textures.Length <= 0 ) ? null : textures[ textureIndex ].deadAllEffect;
	}

	public Vector3 GetEffectOffset()
	{
		return ( textures == null || textures.Length <= 0 ) ? Vector3.zero : textures[ textureIndex ].effectOffset;
	}

	public string GetBornSE()
	{
		// Callers compare against "None" to decide whether to play a sound, so null or empty is
		// mapped to that value.
		return ( textures == null || textures.Length <= 0 || textures[ textureIndex ].bornSE == null || textures[ textureIndex ].bornSE == string.Empty ) ? "None" : textures[ textureIndex ].bornSE;
	}

	public string GetHitSE()
	{
		return ( textures == null || textures.Length <= 0 || textures[ textureIndex ].hitSE == null || textures[ textureIndex ].hitSE == string.Empty ) ? "None" : textures[ textureIndex ].hitSE;
	}

	public string GetDeadSE()
	{
		return ( textures == null || textures.Length <= 0 || textures[ textureIndex ].deadSE == null || textures[ textureIndex ].deadSE == string.Empty ) ? "None" : textures[ textureIndex ].deadSE;
	}

	public void SetAnimatorEnabled( bool _flag )
	{
		if ( animator == null ) { return; }

		// Disabling is always allowed. Enabling restores the state saved in Initialize, so an
		// animator that started disabled stays off.
		animator.enabled = ( _flag ) ? saveAnimatorEnable : false;
	}
	#endregion class Status

	#region class Damage
	/// <summary>
	/// Only stores the hit. hp changes when the next Update calls HitCheck, and the ball effect
	/// spawns even if a later check rejects the damage.
	/// </summary>
	public void CalcBallDamage( ShootingBall _ball, Collision _collision, Vector3 _hitPosition, string _ballEffectName = null, int _skillLevel = 1 )
	{
		// 起動前、無敵時はダメージ無し
		if ( !activeFlag || !isStarted ) { return; }

		// ボールのエフェクト
		if ( _ballEffectName != null )
		{
			var _texture = GetTexture();
			Transform _effectTransform = ( _texture == null || _texture.deadReference == null ) ? transform : _texture.deadReference;
			Vector3 _effectOffset = _effectTransform.InverseTransformPoint( _hitPosition );
			ShootingEffect.New( "Ball", _ballEffectName, _effectTransform, _effectOffset, 0, 0, _skillLevel );
		}

		// ターゲットのみの攻撃、フレーム内で当たり済み、無敵時はダメージ無し
		bool _only = targetHit && targetOnly;
		// frameHit limits damage to one ball per frame. After the first stored hit, later balls in
		// that frame only show their effect.
		if ( _only || frameHit || !collisionFlag || isDead || isGone ) { return; }


		// 属性ダメージ係数計算
		bool _isDamageZero = false;
		// An attribute of type above zero takes damage only from balls that share a bit with it.
		// Any shared bit sets attributeScore, for example 1.5 × 1.0 = 1.5, and a value above 1
		// raises the debuff display.
		if ( attribute != null )
		{
			if ( attribute.type > 0 )
			{
				if ( ( attribute.attribute & _ball.shooting.attribute ) == 0 )
				{
					_isDamageZero = true;
				}
			}
			if ( ( attribute.attribute & _ball.shooting.attribute ) != 0 )
			{
				attributeScore = attribute.score * _ball.shooting.attribute_score;
				if ( attributeScore > 1f )
				{
					debuffFlag = true;
					ChangeBuffDebuff();
				}
			}
		}

		// パイル判定はダメージ無し
		if ( targetParts != null && targetParts.drop_type == ShootingDB.DropType.Pile ) { return; }

		targetHit = true;

		// A non-"t_collider" hit still sets frameHit below, so the hit effect plays, but hp and
		// hitCount stay unchanged.
		if ( targetOnly && _collision.collider.name != "t_collider" )
		{
			targetHit = false; // ターゲットのみの攻撃でコライダー名がターゲットでない場合はダメージ無し扱い
		}

		_ball.hitFlag = _ball.hitFlag || damageFlag;
		frameHit = true;
		hitPosition = _hitPosition;
		// A mismatched attribute stores 0. Otherwise damage is at least 1. SetHit logs a warning
		// for the zero case.
		damage = ( _isDamageZero ) ? 0 : CalcDamage( (int)_ball.shooting.total_attack );
		shootChara = _ball.shootChara;
	}

	public void CalcEffectDamage( int _damage, ShootingChara _shootChara = null )
	{
		// 起動前、死亡中、消去中、無敵時はダメージ無し
		if ( !activeFlag || !isStarted || isDead || isGone || !collisionFlag || !damageFlag ) { return; }
		
		// 撲滅団の踏みつけはダメージ無し
		if ( target.target_type == 64 ) {
			return;
		}

		DamageForce( _damage, _shootChara );
	}

	/// <summary>
	/// For example, attack 30 against defense 50 gives −20, which becomes 1.
	/// </summary>
	public int CalcDamage( int _attack )
	{
		// 最低でも１ダメージを与える
		int ret = _attack - defense;
		ret = ( ret <= 0 ) ? 1 : ret;
		return ret;
	}

	/// <summary>
	/// Skips the active, collision and attribute checks. A second call in the same frame replaces
	/// the stored damage instead of adding to it.
	/// </summary>
	public void DamageForce( int _damage, ShootingChara _shootChara )
	{
		frameHit = true;
		targetHit = true;
		_damage = _damage <= 0 ? 1 : _damage;
		damage = _damage;
		shootChara = _shootChara;
	}

	/// <summary>
	/// The large damage kills in the HitCheck that follows, as long as the object is active and
	/// started by then.
	/// </summary>
	public IEnumerator DeadForce( float _delay, ShootingChara _shootChara )
	{
		yield return this.Wait( _delay );
		DamageForce( 1000000, _shootChara );
	}
	#endregion class Damage

	#region Unity API
	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake()
	{
		SetTargetModel();
	}

	/// <summary>
	/// Update
	/// </summary>
	protected virtual void Update()
	{
		// While the object manager's update flag is off, nothing advances: no timers, no hits, no
		// moves.
		if ( !SceneShooting.objectManager.updateFlag )
		{
			return;
		}

		var _screenPos = GeneralRoot.cameraMain.WorldToViewportPoint( transform.position );
		// Viewport coordinates outside 0–1 mean off screen. CheckSkillAffect refuses clipped
		// objects.
		isClipping = (
			_screenPos.x < 0f ||
			_screenPos.x > 1f ||
			_screenPos.y < 0f ||
			_screenPos.y > 1f
		) ? true : false;

		// 倒されている
		if ( isDead )
		{
			// Deletion waits until the destroy-state sequence has finished, so its commands and
			// animations play out first.
			if ( isStateEnd )
			{
				if ( !loopFlag )
				{
					Delete();
					return;
				}
				else
				{
					// Refilling hp makes isDead false again. The default state restarts unless it
					// is masked.
					hp = maxHp;
					if ( !defaultStateMask )
					{
						ChangeState( target.default_state_no );
					}
				}
			}
		}
		// 消えている
		else if ( isGone )
		{
			goneTimer -= Time.deltaTime;

			if ( goneTimer <= 0f )
			{
				Delete();
				return;
			}
		}
		// 起動前
		else if ( !isStarted )
		{
			// Returns before movement and state updates, so nothing moves or runs commands until
			// the delay is over. On the frame the delay ends, movement runs but HitCheck does not.
			startTimer -= Time.deltaTime;

			if ( startTimer <= 0f )
			{
				startTimer = 0f;

				if ( model != null )
				{
					model.gameObject.SetActive( true );
				}

				// 生成時のスキル効果チェック
				ShootingChara.CheckCreateAffect( this );
				f_OnTriggerStart();

				if ( GetBornSE() != "None" && activeFlag )
				{
					AudioManager.f_PlaySE( GetBornSE(), transform );
				}
			}
			else
			{
				return; // 起動していない時は更新処理 / HitChack を行わない
			}
		}
		else
		{
			if ( activeFlag )
			{
				// まるねこSE
				UpdateMarunekoSE();

				// 攻撃チェック
				HitCheck( damage, shootChara );

				// ダメージ情報初期化
				damage = 0;
				shootChara = null;
			}
		}

		// タイマータイプの動き処理
		UpdateCreateTypeMove();

		// 各ステート処理
		UpdateStateMove();
		UpdateStateJump();
		UpdateState();

		// Counts only frames that get past the update flag check.
		timer += Time.deltaTime;
	}

	protected virtual void Start()
	{

	}

	protected virtual void Destroy()
	{

	}
	#endregion Unity API

	#region class Command
	protected void UpdateMarunekoSE()
	{
		if ( !marunekoSEFlag ) {
			return;
		}

		marunekoSETimer -= Time.deltaTime;
		if ( marunekoSETimer <= 0f )
		{
			marunekoSETimer = marunekoSETimerMax;
			AudioManager.f_PlaySE( "MarunekoGet", transform );
		}
	}

	/// <summary>
	/// Types 1 and 2 bob the model vertically by ±0.02 with sin(k × (time mod 2π)), k being 20 or
	/// 10. Any other type writes the position back unchanged.
	/// </summary>
	protected void UpdateCreateTypeMove()
	{
		if ( model != null )
		{
			Vector3 _pos = model.transform.localPosition;
			if ( createType == 1 )
			{
				_pos.y = Mathf.Sin( Time.time % ( Mathf.PI * 2f ) * 20f ) * 0.02f;
			}
			else if ( createType == 2 )
			{
				_pos.y = Mathf.Sin( Time.time % ( Mathf.PI * 2f ) * 10f ) * 0.02f;
			}
			model.transform.localPosition = _pos;
		}
	}

	/// <summary>
	/// For example, hp 5 and damage 8 gives −3, clamped to 0. isDead is then true and SetDead runs.
	/// Otherwise hit effects and hit skills run.
	/// </summary>
	protected virtual void HitCheck( int _damage, ShootingChara _shootChara )
	{
		if ( !frameHit ) {
			return;
		}

		bool _target_hit = targetHit;
		
		if ( targetHit )
		{
			// hitCount counts every counted hit, including hits on objects without damageFlag.
			// SetHit's staged scoring reads it.
			hitCount++;
			if ( damageFlag )
			{
				hp -= _damage;
				hp = ( hp < 0 ) ? 0 : hp;
			}
		}

		if ( targetParts != null )
		{
			// The gauge shows remaining hp as a fraction, from 1 at full to 0 when dead.
			targetParts.SetGauge( (float)hp / (float)maxHp );
		}

		if ( isDead )
		{
			SetDead( _damage, _shootChara );
		}
		else
		{
			ShootingChara.CheckHitAffect( this );
			SetHit( _target_hit, _damage, _shootChara );
		}

		frameHit = false;
		targetHit = false;
	}

	protected void SetDead( int _damage, ShootingChara _shootChara )
	{
		// Children are killed with the same damage and chara, but only when this object itself
		// takes damage.
		foreach ( var _child in child.Values )
		{
			if ( damageFlag )
			{
				_child.SetDead( _damage, _shootChara );
			}
		}

		hp = 0;

		// The death is recorded before CheckGroupDeadAll, so this object counts when deciding
		// whether the whole group is down.
		SceneShooting.objectManager.AddGroupDead( group_id );

		int _combo = 0;
		// ドロップ処理の二重発動防止
		if ( target != null && drop != null )
		{
			_combo = scene.f_DropDead( this, target, drop, hitCount, _damage, _shootChara );
			// The drop is cleared right after it is paid out, so a second SetDead, for example
			// through a child chain, skips the drop processing (score, combo, fever, gauge, log).
			drop_id = 0;
			drop = null;
			count = null;
		}

		bool _group_dead_all = SceneShooting.objectManager.CheckGroupDeadAll( group_id );

		if ( target != null )
		{
			// When the whole group is down and the group defines a positive destroy state, that
			// state replaces the target's own.
			int _state_no = target.destroy_state_no;
			if ( _group_dead_all && group.destroy_state_no > 0 )
			{
				_state_no = group.destroy_state_no;
			}

			if ( !destroyStateMask )
			{
				ChangeState( _state_no );
			}
		}

		SetDeadEffect( _combo, _group_dead_all );
		f_OnTriggerDead( _combo );
		if ( targetParts != null )
		{
			targetParts.Down( _combo, sideString );
		}
	}

	protected void SetHit( bool _targetHit, int _damage, ShootingChara _shootChara )
	{
		// For drop_type 3, reaching a stage's positive hit count moves to the next stage and shows
		// its score. With count 3, the third counted hit moves countIndex from 0 to 1.
		if ( target != null && _targetHit && _damage > 0 )
		{
			if ( drop.drop_type == 3 )
			{
				var count = this.count[ countIndex ];
				scene.f_DropHit( this, target, drop, count, _damage, _shootChara );

				if ( count.count > 0 && count.count <= hitCount )
				{
					countIndex++;
					targetParts.ChangeScore( this.count[ countIndex ].score );
				}
				else
				{
					targetParts.HitScore();
				}
			}
			else
			{
				scene.f_DropHit( this, target, drop, null, _damage, _shootChara );
			}

		}
		else if ( _damage <= 0 )
		{
			Debug.LogWarning( "hit damage zero :" + instance_id );
		}

		// Only positive hit state numbers start a sequence, so 0 leaves the current state running.
		if ( target != null && !hitStateMask && target.hit_state_no > 0 )
		{
			ChangeState( target.hit_state_no );
		}
		SetHitEffect();
		f_OnTriggerHit( _targetHit );
	}

	protected void SetDeadEffect( int _combo, bool _deadAll )
	{
		var _texture = GetTexture();

		string _effect = GetDeadEffect();
		if ( _effect != null )
		{
			// _texture cannot be null here, because a non-null effect name comes from the same
			// textures array.
			Transform _effectTransform = ( _texture.deadReference == null ) ? transform : _texture.deadReference;
			ShootingEffect.New( "Dead", _effect, _effectTransform, GetEffectOffset(), _combo, color );
		}

		// 全滅
		if ( _deadAll )
		{
			_effect = GetDeadAllEffect();
			if ( _effect != null )
			{
				if ( targetParts == null )
				{
					Transform _effectTransform = ( _texture.deadAllReference == null ) ? transform : _texture.deadAllReference;
					ShootingEffect.New( "DeadAll", _effect, _effectTransform, GetEffectOffset(), _combo, color );
				}
				else
				{
					Transform _effectTransform = ( targetParts.effectParts == null ) ? targetParts.transform : targetParts.effectParts;
					// The dead-all effect is placed on the target parts when they exist, one unit
					// forward of their effect anchor.
					ShootingEffect.New( "DeadAll", _effect, _effectTransform, Vector3.forward, _combo, color );
				}
			}
		}

		if ( GetDeadSE() != "None" )
		{
			AudioManager.f_PlaySE( GetDeadSE(), transform );
		}
	}

	protected void SetHitEffect()
	{
		var _texture = GetTexture();
		string _effect = GetHitEffect();
		if ( _effect != null )
		{
			Transform _effectTransform = ( _texture.hitReference == null ) ? transform : _texture.hitReference;
			// The world hit point is converted into the reference transform's local space and
			// added to the variant's offset.
			Vector3 _effectOffset = _effectTransform.InverseTransformPoint( hitPosition );
			ShootingEffect.New( "Hit", _effect, _effectTransform, GetEffectOffset() + _effectOffset, 0, color );
		}

		if ( GetHitSE() != "None" ) { AudioManager.f_PlaySE( GetHitSE(), transform ); }
	}

	/// <summary>
	/// Builds the target marker from target and drop, replacing any previous one, and shows the
	/// first score stage when staged scoring applies. Awake and ChangeDrop call it.
	/// </summary>
	protected void SetTargetModel()
	{
		if ( target != null )
		{
			if ( targetPosition != null )
			{
				// Destroying the old parts first keeps ChangeDrop from stacking markers.
				if ( targetParts != null ) { Destroy( targetParts.gameObject ); }

				var _parts = SceneShooting.targetPartsManager.GetTargetParts( target, drop );

				if ( _parts != null )
				{
					var _partsObject = (GameObject)Instantiate( _parts.gameObject );

					targetParts = _partsObject.GetComponent<ShootingTargetParts>();

					targetParts.SetColor( color );
					targetParts.SetLeader( isLeader );
					_partsObject.SetActive( true );

					if ( targetRenderers != null && targetRenderers.Length > 0 )
					{
						Renderer _dummy = null;
						foreach ( var r in targetParts.targetRenderers )
						{
							// After the loop, _dummy holds the last renderer, whose material is
							// copied.
							_dummy = r;
							r.enabled = false;
						}

						if ( _dummy != null )
						{
							foreach ( var r in targetRenderers )
							{
								r.material = _dummy.material;
							}
						}
					}

					_partsObject.transform.parent = targetPosition.transform;
					_partsObject.transform.localPosition = Vector3.zero;
					_partsObject.transform.localEulerAngles = Vector3.zero;

					// Leaders get a marker 1.4 times the normal size.
					if ( isLeader ) { _partsObject.transform.localScale = Vector3.one * 1.4f; }
					else { _partsObject.transform.localScale = Vector3.one; }
				}
			}
		}

		if ( targetParts != null )
		{
			if ( count != null && count.Length > 0 )
			{
				targetParts.InitializeScore( count[ countIndex ].score );
			}
		}
	}

	/// <summary>
	/// Advances only while the manager's update flag is on. A 0.3-second wait interrupted by a
	/// 1-second pause lasts about 1.3 seconds.
	/// </summary>
	protected IEnumerator Wait( float _time )
	{
		float _timer = 0f;

		while ( _timer < _time )
		{
			if ( SceneShooting.objectManager.updateFlag )
			{
				_timer += Time.deltaTime;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	protected void Initialize()
	{
		scene = SceneShooting.Instance;
		sequence = ShootingSequence.Instance;

		var _animators = GetComponentsInChildren<Animator>( true );
		// Takes the first animator found, including on inactive children, but only if it has a
		// controller assigned.
		animator = ( _animators.Length > 0 && _animators[ 0 ] != null && _animators[ 0 ].runtimeAnimatorController != null ) ? _animators[ 0 ] : null;
		if ( animator != null )
		{
			// AlwaysAnimate keeps animations running while the object is off screen.
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

			saveAnimatorEnable = animator.enabled;
		}

		rigidbody1 = GetComponent<Rigidbody>();
		isGone = false;
		isClipping = false;
		attributeScore = 1f;

		timer = 0f;
	}

	/// <summary>
	/// f_OnTriggerEnd runs first. The object is then removed from the manager's tables and
	/// destroyed, after its children.
	/// </summary>
	protected void Delete()
	{
		f_OnTriggerEnd();

		var _childList = new List<ShootingObject>();
		// The children are copied first because each child's Delete removes its entry from this
		// table during the loop.
		_childList.AddRange( new List<ShootingObject>( child.Values ) );

		foreach ( var _child in _childList )
		{
			_child.Delete();
		}

		child.Clear();

		if ( parent != null )
		{
			parent.RemoveChildren( instance_id );
		}

		SceneShooting.objectManager.DecGroupCount( group_id );
		SceneShooting.objectManager.RemoveInstance( instance_id );
		Destroy( gameObject );
	}

	private void RemoveChildren( int _child_id )
	{
		child.Remove( _child_id );
	}

	private void AddChildren( int _child_id, ShootingObject _child )
	{
		// An existing id is overwritten, not duplicated.
		child[ _child_id ] = _child;
	}

	private ShootingObject GetChildren( int _child_id )
	{
		return child.ContainsKey( _child_id ) ? child[ _child_id ] : null;
	}
	#endregion class Command

	#region class Skill
	/// <summary>
	/// Returns true only when the chara's skill effect was started. Each guard returns false before
	/// any change is made.
	/// </summary>
	public bool CheckSkillAffect( ShootingChara _chara, bool _attackFlag = false )
	{
		// 同じキャラからの効果はかからない
		if ( isCharaAffectFlag[ _chara.index ] ) {
			return false;
		}

		SkillDB.Affect _affect = _chara.skillAffect;

		if ( !damageFlag || !collisionFlag || !activeFlag || isClipping ) {
			return false;
		}
		if ( ( _affect.target_kind & target.target_type ) == 0 ) {
			return false;
		}
		if ( _affect.target_color > 0 && _affect.target_color != color ) {
			return false;
		}
		if ( attribute != null ) {
			// Any positive attribute type, or attribute bit 128, blocks skill effects.
			if ( attribute.type > 0 || ( attribute.attribute & 128 ) != 0 ) {
				return false;
			}
		}


		// Distance is measured in world X/Y from the point (0, 1.5). With range 3 (squared 9), an
		// object at (2, 4.5) gives (2, 3), squared 13, so it is rejected. Range 0 means no
		// distance limit.
		var _dist = new Vector2( transform.position.x, transform.position.y - 1.5f );
		float _range = _affect.range * _affect.range;
		
		if ( _range > 0 && _range < _dist.sqrMagnitude ) {
			return false;
		}

		StartCoroutine( "SkillAffect", new AffectParam() {
			chara = _chara,
			attackFlag = _attackFlag
		} );
		return true;
	}

	protected IEnumerator SkillAffect( AffectParam _param )
	{
		// The chara's slot is set at the start and cleared at the end, blocking re-entry from the
		// same chara for the whole effect.
		isCharaAffectFlag[ _param.chara.index ] = true;
		SkillDB.Affect _affect = _param.chara.skillAffect;
		float _affect_time = _affect.time;

		if ( _param.chara != null && _param.chara.skillAffectEffect != null ) {
			ShootingEffect.New( "SkillAffect", _param.chara.skillAffectEffect, transform, GetEffectOffset(), 0, 0, _param.chara.skillLevel );
		}

		int _save_defense = defense;
		if ( _affect.defense_calc_type == 1 ) {
			defense += (int)_affect.defense;
		}
		else if ( _affect.defense_calc_type == 2 ) {
			// The multiplier is truncated to an int before it is applied.
			defense *= (int)_affect.defense;
		}
		// Only the change is kept. From defense 10 and +5 to 15, the save becomes −5, and the
		// restore adds it back to give 10 even if other effects changed defense in between.
		_save_defense -= defense;

		Vector3 _save_scale = transform.localScale;
		if ( _affect.target_scale_calc_type == 1 ) {
			transform.localScale = transform.localScale + _affect.target_scale * Vector3.one;
		}
		else if ( _affect.target_scale_calc_type == 2 ) {
			transform.localScale = transform.localScale * _affect.target_scale;
		}
		// Scale is restored the same way, by undoing only this effect's change.
		_save_scale -= transform.localScale;

		debuffFlag = _affect.defense_calc_type > 0 || _affect.target_scale_calc_type > 0;
		ChangeBuffDebuff();

		if ( _affect.attack_type > 0 && _param.attackFlag ) {
			float _damage = _affect.attack_base_point;
			if ( _affect.attack_base_type == 1 ) {
				// A base type of 1 starts from the chara's total attack and then adds or
				// multiplies the base point. With 100, calc type 2 and point 1.5, the result is
				// 150.
				_damage = _param.chara.shooting.total_attack;
				if ( _affect.attack_base_calc_type == 1 ) {
					_damage += _affect.attack_base_point;
				}
				else {
					_damage *= _affect.attack_base_point;
				}
			}
			if ( _affect.attack_type == 1 ) {
				// Attack type 1 subtracts the defense as already changed above. With defense 15,
				// 150 becomes 135.
				_damage -= defense;
			}

			float _delay = UnityEngine.Random.Range( 0.1f, 0.5f );
			// The random delay is taken out of the effect time, so the total duration stays
			// _affect.time.
			_affect_time -= _delay;
			yield return this.Wait( _delay );

			DamageForce( (int)_damage, _param.chara );

			if ( _affect.attack_interval <= 0f ) {
				yield return this.Wait( _affect_time );
			}
			else {
				float _attackTimer = 0f;
				float _timer = 0f;
				while ( _timer < _affect_time ) {
					// With a positive interval, damage repeats each interval until the effect time
					// has passed. These timers also stop while updates are paused.
					if ( _attackTimer >= _affect.attack_interval ) {
						_attackTimer = 0f;
						DamageForce( (int)_damage, _param.chara );
					}
					if ( SceneShooting.objectManager.updateFlag ) {
						_timer += Time.deltaTime;
						_attackTimer += Time.deltaTime;
					}
					yield return new WaitForEndOfFrame();
				}
			}
		}
		else {
			yield return this.Wait( _affect_time );
		}

		debuffFlag = false;
		defense += _save_defense;
		transform.localScale += _save_scale;
		ChangeBuffDebuff();
		isCharaAffectFlag[ _param.chara.index ] = false;
	}

	/// <summary>
	/// Hook for subclasses to show buffFlag or debuffFlag. The base version does nothing.
	/// </summary>
	protected virtual void ChangeBuffDebuff()
	{
		return;
	}
	#endregion class Skill

	#region class State
	/// <summary>
	/// ステート動作中
	/// </summary>
	public bool isStateBusy { get { return moveFlag || jumpFlag; } }

	/// <summary>
	/// ステート終了チェック
	/// </summary>
	public bool isStateEnd { get { return status == null; } }

	/// <summary>
	/// 指定位置に移動
	/// </summary>
	/// <param name="_arg1">to:Speed / to-time:Time</param>
	public void MovePosition( int _move_type, string _locate, float _arg1, string _arg2s, string _arg3s )
	{
		// Types 3, 5 and 6 add a random offset of up to ±_arg1 on X and Y, on X only, or on Y
		// only.
		Vector3 _vec = ( _move_type == 3 )
			? new Vector3( UnityEngine.Random.Range( -_arg1, _arg1 ), UnityEngine.Random.Range( -_arg1, _arg1 ), 0f )
			: ( _move_type == 5 )
			? new Vector3( UnityEngine.Random.Range( -_arg1, _arg1 ), 0f, 0f )
			: ( _move_type == 6 )
			? new Vector3( 0f, UnityEngine.Random.Range( -_arg1, _arg1 ), 0f )
			: Vector3.zero;
		// The target is a lane locate position plus this object's group offset, so the object
		// keeps its place relative to the group.
		moveTarget = SceneShooting.locateManager.GetLocate( _locate, lane_id, lane_ratio ).position + offset + _vec;

		float _dist = ( moveTarget - transform.localPosition ).magnitude;
		moveLaneFlag = false;
		Move( _move_type, _dist, _arg1, _arg2s, _arg3s );
	}

	/// <summary>
	/// 指定オブジェクトに移動
	/// </summary>
	/// <param name="_arg1">to:Speed / to-time:Time</param>
	public void MoveObject( int _move_type, int _instance_id, float _arg1, string _arg2s, string _arg3s )
	{
		Vector3 _vec = ( _move_type == 3 )
			? new Vector3( UnityEngine.Random.Range( -_arg1, _arg1 ), UnityEngine.Random.Range( -_arg1, _arg1 ), 0f )
			: ( _move_type == 5 )
			? new Vector3( UnityEngine.Random.Range( -_arg1, _arg1 ), 0f, 0f )
			: ( _move_type == 6 )
			? new Vector3( 0f, UnityEngine.Random.Range( -_arg1, _arg1 ), 0f )
			: Vector3.zero;
		moveTarget = SceneShooting.objectManager.GetInstance( _instance_id ).transform.position + _vec;

		float _dist = ( moveTarget - transform.localPosition ).magnitude;
		moveLaneFlag = false;
		Move( _move_type, _dist, _arg1, _arg2s, _arg3s );
	}
	/// <summary>
	/// 指定レーンに移動
	/// </summary>
	/// <param name="_arg1">to:Speed / to-time:Time</param>
	public void MoveLane( int _move_type, float _lane_ratio, float _arg1, string _arg2s, string _arg3s )
	{
		// A negative ratio means the opposite end: from 0.7 the target is 0, from 0.4 it is 1.
		// Types 3 and 5 and above add random jitter.
		moveLaneTarget = ( ( _lane_ratio >= 0 ) ? _lane_ratio : ( lane_ratio > 0.5f ) ? 0 : 1 ) + ( ( _move_type == 3 || _move_type >= 5 ) ? UnityEngine.Random.Range( -_arg1, _arg1 ) : 0f );
		float _dist = Mathf.Abs( moveLaneTarget - lane_ratio );
		moveLaneFlag = true;
		Move( _move_type, _dist, _arg1, _arg2s, _arg3s );
	}

	private void Move( int _move_type, float _dist, float _arg1, string _arg2s, string _arg3s )
	{
		// The string arguments are parsed only for types 3, 4 and 5 and above. Random types pick a
		// speed between arg2 and arg3.
		float _arg2 = ( _move_type == 3 || _move_type >= 5 )
			? UnityEngine.Random.Range( float.Parse( _arg2s ), float.Parse( _arg3s ) )
			: ( _move_type == 4 )
			? float.Parse( _arg2s )
			: 0f;

		// Type 1 sets the speed, and type 2 sets the time: a distance of 3 with _arg1 1.5 gives
		// speed 2 and time 1.5. Type 4 takes the time from _arg1 and the speed from arg2.
		moveSpeed = ( _move_type == 1 ) ? _arg1 : ( _move_type == 2 ) ? _dist / _arg1 : _arg2;
		moveTime = ( _move_type == 2 || _move_type == 4 ) ? _arg1 : _dist / moveSpeed;

		if ( moveLaneFlag )
		{
			moveLaneDirection = ( ( moveLaneTarget - lane_ratio ) > 0f ? 1 : -1 ) * moveSpeed;
			side = ( sideFlag ) ? ( moveLaneDirection > 0f ) ? 2 : 1 : side;
		}
		else
		{
			moveDirection = Vector3.Normalize( moveTarget - transform.localPosition ) * moveSpeed;
			side = ( sideFlag ) ? ( moveDirection.x > 0f ) ? 2 : 1 : side;
		}

		moveFlag = true;
		// The start flag makes UpdateStateMove fire f_OnTriggerStartMove on its next run.
		moveStartFlag = true;
	}

	/// <summary>
	/// 終了後のループスピード設定
	/// </summary>
	public void SetSpeed( float _speed )
	{
		// Takes effect every frame from now on, through UpdateStateMove.
		loopSpeed = new Vector3( _speed, 0, 0 );
	}

	/// <summary>
	/// ジャンプ
	/// </summary>
	public void Jump( float _speed, float _upGravity, float _downGravity )
	{
		jumpType = 0;
		// With a positive speed, the time is rise time plus fall time: speed 4, up gravity 8 and
		// down gravity 4 give 0.5 + 1 = 1.5 seconds. Otherwise _upGravity is used as the duration.
		jumpTime = ( _speed > 0f ) ? _speed / _upGravity + _speed / _downGravity : _upGravity;

		jumpTarget = transform.localPosition;
		jumpPosition = transform.localPosition;
		jumpSpeed = transform.TransformDirection( new Vector3( 0f, _speed, 0f ) );
		jumpUpGravity = transform.TransformDirection( new Vector3( 0f, _upGravity, 0f ) );
		jumpDownGravity = transform.TransformDirection( new Vector3( 0f, _downGravity, 0f ) );

		jumpUpFlag = ( _speed > 0f );
		// A jump with positive speed returns to where it started, because jumpTarget is the start
		// position.
		jumpTargetFlag = ( _speed > 0f );
		jumpFlag = true;
		jumpStartFlag = true;
	}

	public void JumpPosition( int _jump_type, float _speed, float _gravity, string _locate )
	{
		jumpTarget = SceneShooting.locateManager.GetLocate( _locate, lane_id, lane_ratio ).position + offset;
		jumpPosition = transform.localPosition;

		// ターゲットへどれだけのTIMEで到達させるか？
		float _time;
		float _v = -0.5f * _gravity; // 二次の係数
		float _w = _speed;  // 一次の係数
		// Solves −½g·t² + v·t − Δy = 0 for t, the time at which the path reaches the target
		// height.
		float _z = ( - ( jumpTarget.y - jumpPosition.y ) ); // 定数項
		float _d = _w * _w - 4f * _v * _z;
		// A negative discriminant means the target height cannot be reached. Its absolute value is
		// used and an error is logged.
		if ( _d < 0f ) {
			_d = Mathf.Abs( _d );
			Debug.LogError( "jump position gravity & speed parameter error" );
		}

		// With positive g and v, the first root is the later crossing, on the way down, and the
		// second is the earlier one, on the way up. With g 10, v 5 and Δy 0, the roots are 1 and
		// 0, and 0 falls back to distance ÷ speed.
		if ( _jump_type < 2 ) {
			_time = Mathf.Abs( ( -_w - Mathf.Sqrt( _d ) ) / ( 2f * _v ) );
		}
		else {
			_time = Mathf.Abs( ( -_w + Mathf.Sqrt( _d ) ) / ( 2f * _v ) );
		}

		// 到達時間が0以下の場合は距離と速度から算出
		if ( _time <= 0f ) {
			_time = ( jumpTarget - jumpPosition ).magnitude / _w;
			Debug.LogError( "jump position time 0 parameter error" );
		}

		side = ( sideFlag ) ? ( ( jumpTarget - jumpPosition ).x > 0f ) ? 2 : 1 : side;

		jumpType = _jump_type;
		jumpTime = _time;
		jumpUpGravity = new Vector3( 0f, _gravity, 0f );
		jumpDownGravity = new Vector3( 0f, _gravity, 0f );
		// Horizontal speed is set so the target is reached in jumpTime. The vertical part is
		// replaced by the launch speed.
		jumpSpeed = ( jumpTarget - jumpPosition ) / jumpTime; // 到達時間から速度を算出
		jumpSpeed.y = _speed;

		jumpUpFlag = true;
		jumpTargetFlag = true;
		jumpFlag = true;
		jumpStartFlag = true;
	}
	#endregion class State

	#region class TriggerControl
	public void ChangeCollision( int _flag )
	{
		// Flag 0 turns off damage but leaves physics detection on. Only a negative flag also stops
		// the rigidbody from detecting collisions.
		collisionFlag = ( _flag > 0 ) ? true : false;
		if ( rigidbody1 != null )
		{
			if ( _flag < 0 ) {
				rigidbody1.detectCollisions = false;
			}
			else {
				rigidbody1.detectCollisions = true;
			}
		}
	}

	public void ChangeStateMask( int _normal, int _hit, int _destroy )
	{
		defaultStateMask = ( _normal > 0 );
		hitStateMask = ( _hit > 0 );
		destroyStateMask = ( _destroy > 0 );
	}

	public void ChangeActive( int _flag )
	{
		activeFlag = ( _flag != 0 );
		if ( animator != null )
		{
			// The animator's GameObject is hidden or shown along with the flag.
			animator.gameObject.SetActive( activeFlag );
		}
	}

	public virtual void ChangeAnime( string _anime, int _flag, bool _loop = false )
	{
		if ( animator != null && animator.gameObject.activeInHierarchy ) {
			// Before start, or with a flag above 1, the clip restarts from its beginning. Flag 1
			// cross-fades into time 0, and flag 0 cross-fades with Unity's default offset.
			if ( _flag > 1 || !isStarted ) {
				// 同じアニメ指定でも最初から再生する
				animator.Play( _anime, -1, 0f );
			}
			else if ( _flag > 0 ) {
				animator.CrossFade( _anime, 0.12f, -1, 0f );
			}
			else {
				animator.CrossFade( _anime, 0.12f );
			}
		}
	}

	public void ChangeState( int _state_no )
	{
		stateNo = _state_no;
		stateIndex = 0;
		stateTimer = 0f;
		// State 0 clears the sequence, so isStateEnd becomes true at once.
		status = ( stateNo == 0 ) ? null : ShootingDB.f_GetStateArrayByNo( stateNo );
	}

	public void ChangeState( int _state_no1, int _state_no2, int _state_no3, int _state_no4, int _state_no5 )
	{
		// The int Range gives 0–9999, so each of the five states has a 20% chance. For example,
		// 4500 picks the third.
		int _state_no = UnityEngine.Random.Range( 0, 10000 );
		ChangeState(
			( _state_no < 2000 ) ? _state_no1
			: ( _state_no < 4000 ) ? _state_no2
			: ( _state_no < 6000 ) ? _state_no3
			: ( _state_no < 8000 ) ? _state_no4
			: _state_no5
		);
	}

	/// <summary>
	/// キャラ以外から与えられる自殺ダメージ
	/// (部位の移動ダメージ)
	/// </summary>
	///
	/// <param name="_flag">
	/// 0	親玉消去＆Goneエフェクト発動
	/// 1	親玉消去のみ
	/// 2	HIT
	/// </param>
	///
	/// <param name="_delay">HIT遅延</param>
	public void Suicide( int _flag = 0, float _delay = 0, ShootingChara _shootChara = null )
	{
		if ( _flag == 1 )
		{
			Delete();
		}
		else if ( _flag == 2 )
		{
			if ( !isDead && !isGone )
			{
				StartCoroutine( DeadForce( _delay, _shootChara ) );
			}
		}
		else
		{
			if ( !isDead && !isGone )
			{
				f_OnTriggerGone();
				// The gone flag is set only once. Update then counts goneTimer down and deletes
				// the object.
				isGone = true;
			}
		}
	}

	public void Explosion( float _radius, int _attack )
	{
		// Routes through the chain-kill path with no delay and no credited chara.
		Suicide( 2 );
	}

	public void ChangeLane( string _locate, float _lane_ratio )
	{
		lane_id = SceneShooting.locateManager.GetLaneID( _locate );
		lane_ratio = _lane_ratio;
		// Sets the world position directly, from the locate position plus the group offset.
		transform.position = SceneShooting.locateManager.GetLocate( _locate, lane_id, lane_ratio ).position + offset;
	}

	public void ChangeTexture( int _texture_no )
	{
		if ( textures == null || textures.Length <= 0 ) { return; }

		// Hides the current variant before showing the new one. The effect and sound getters
		// follow the new index from then on.
		textures[ textureIndex ].texture.SetActive( false );

		textureIndex = _texture_no;
		textures[ textureIndex ].texture.SetActive( true );
	}

	public void ChangeDrop( int _drop_id )
	{
		// A dead or gone object keeps its drop, so payout stays as it was.
		if ( isGone || isDead ) { return; }

		drop_id = _drop_id;
		drop = ShootingCtx.dropInfo[ _drop_id ];

		count = ( drop.drop_type == 3 ) ? ShootingCommonDB.f_GetCountArrayByID( drop.drop_value ) : null;

		// Rebuilds the target marker for the new drop.
		SetTargetModel();
	}

	public void ChangeRelative( int _instance_id, string _parts )
	{
		if ( parent != null )
		{
			// The old parent link is dropped first, so this object stops being part of its death
			// and delete cascade.
			parent.RemoveChildren( instance_id );
			parent = null;
		}

		if ( _instance_id > 0 )
		{
			var _parent = SceneShooting.objectManager.GetInstance( _instance_id );

			if ( _parent != null )
			{
				_parent.AddChildren( instance_id, this );

				if ( _parts != "None" )
				{
					// Searches all descendants, including inactive ones, and uses the first
					// transform whose name matches. If none matches, the object goes under the
					// parent's root.
					var _partList = _parent.transform.GetComponentsInChildren<Transform>( true );
					foreach ( var _part in _partList )
					{
						if ( _part.name == _parts )
						{
							transform.parent = _part;
							return;
						}
					}
				}

				transform.parent = _parent.transform;
				return;
			}
		}
		// With no valid instance id, or no such instance, the object returns to the shared space
		// root.
		transform.parent = SceneShooting.spaceInstance;
	}

	public void ChangeBarAngle( float _angle )
	{
		if ( barAngle != null )
		{
			if ( _angle < 360f )
			{
				// Angles below 360 are added to the current rotation, so repeated calls add up.
				barAngle.transform.localEulerAngles += new Vector3( _angle, 0f, 0f );
			}
			else
			{
				barAngle.gameObject.SetActive( false );
			}
		}
	}
	#endregion Class TriggerControl

	#region State Control
	protected virtual void UpdateState()
	{
		if ( status == null ) {
			return;
		}

		// Runs every command whose wait has ended. With times [0, 0.5, −1], the first two run in
		// the first frame, the third after 0.5 seconds, and the sequence ends once move and jump
		// finish.
		while ( stateIndex < status.Length )
		{
			if ( stateTimer > 0f ||
				( stateTimer <= -1f && isStateBusy ) ) {
				break;
			}

			var _state = status[ stateIndex ];
			stateTimer = _state.time;

			if ( sequence.ExecuteCommand(
				this,
				_state.time,
				_state.command,
				_state.arg1,
				_state.arg2,
				_state.arg3,
				_state.arg4,
				_state.arg5
			) ) {
				// A true result stops this frame's processing without advancing stateIndex or
				// counting down the timer.
				return;
			}
			stateIndex++;
		}

		if ( stateTimer > 0f ) {
			stateTimer -= Time.deltaTime;
		}
		if ( stateIndex >= status.Length ) {
			// Clearing status marks the sequence finished, which lets Update delete a dead object.
			if ( ( stateTimer <= 0f && stateTimer > -1f ) || ( stateTimer <= -1f && !isStateBusy ) ) {
				status = null;
			}
		}
	}

	protected virtual void UpdateStateMove()
	{
		transform.localPosition += loopSpeed * Time.deltaTime;

		if ( !moveFlag ) {
			return;
		}

		if ( moveStartFlag )
		{
			moveStartFlag = false;
			f_OnTriggerStartMove();
		}

		if ( moveLaneFlag )
		{
			lane_ratio += moveLaneDirection * Time.deltaTime;
			// A lane move recomputes position, rotation and scale from the lane locate at each new
			// ratio.
			var _trs = SceneShooting.locateManager.GetLocate( "lane" + lane_id, lane_id, lane_ratio );
			transform.localPosition = _trs.position + offset;
			transform.localEulerAngles = _trs.eulerAngles;
			transform.localScale = _trs.scale;
		}
		else
		{
			transform.localPosition += moveDirection * Time.deltaTime;
		}

		moveTime -= Time.deltaTime;
		// The move stops by time, not by reaching moveTarget, so it can end up to one frame's step
		// away from it.
		if ( moveTime <= 0f )
		{
			moveTime = 0f;
			moveFlag = false;
			f_OnTriggerEndMove();
		}
	}

	protected virtual void UpdateStateJump()
	{
		if ( !jumpFlag ) { return; }

		if ( jumpStartFlag )
		{
			jumpStartFlag = false;
			f_OnTriggerStartJump();
			// A jump of type above 0 also counts as a move for the move triggers, unless a real
			// move is already running.
			if ( !moveFlag && jumpType > 0 )
			{
				f_OnTriggerStartMove();
			}
		}

		if ( jumpUpFlag )
		{
			jumpSpeed -= jumpUpGravity * Time.deltaTime;
			// The gravity vectors point up and are taken off the velocity, so the apex is reached
			// when the velocity no longer points along them: the dot product has turned zero or
			// negative.
			if ( Vector3.Dot( jumpSpeed, jumpUpGravity ) <= 0f )
			{
				jumpUpFlag = false;
				f_OnTriggerJumpTop();
			}
		}
		else
		{
			jumpSpeed -= jumpDownGravity * Time.deltaTime;
		}

		var _save_position = jumpPosition;
		jumpPosition += jumpSpeed * Time.deltaTime;
		jumpTime -= Time.deltaTime;

		float _save_target_dist = ( jumpTarget - _save_position ).sqrMagnitude;
		float _current_target_dist = ( jumpTarget - jumpPosition ).sqrMagnitude;
		float _landing_dist = 0.09f;
		// Landing fires once, when a descending jump of type below 2 first comes within 0.3 units
		// (0.09 squared) of the target.
		if ( jumpTargetFlag && jumpType < 2 && !jumpUpFlag && _save_target_dist >= _landing_dist && _current_target_dist < _landing_dist )
		{
			f_OnTriggerJumpLanding();
		}

		// 同フレーム内でポジション計算しないようにする
		if ( jumpTime <= 0f && ( jumpType > 0 || !jumpUpFlag ) )
		{
			if ( jumpTargetFlag )
			{
				if ( jumpType > 0 || !moveFlag )
				{
					// Without a concurrent move, the object snaps to the target. Otherwise only
					// the jump's remaining change is added, so the move's progress is kept.
					transform.localPosition = jumpTarget;
				}
				else
				{
					transform.localPosition += jumpTarget - _save_position;
				}
			}
			jumpFlag = false;
			f_OnTriggerEndJump();
			if ( !moveFlag && jumpType > 0 )
			{
				f_OnTriggerEndMove();
			}
		}
		else
		{
			transform.localPosition += jumpSpeed * Time.deltaTime;
		}
	}
	#endregion State Control
}
