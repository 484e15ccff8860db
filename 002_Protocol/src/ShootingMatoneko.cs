/*
 * Turns the base class's lifecycle callbacks into animator states suffixed with sideString.
 * ChangeBuffDebuff applies buffFlag and debuffFlag to every BuffDebuff entry by toggling a model,
 * swapping a renderer's material and spawning effects. moveAnimation gates only the walk start and
 * end handlers. On death the object also gets a random tilt and stretch before a combo-numbered
 * down clip plays.
 */
using UnityEngine;

public class ShootingMatoneko : ShootingObject
{
	//--------------------------------------------------
	// バフデバフ情報
	//　Rendererは、同一レンダラーにデバフを掛ける時に利用
	[System.Serializable]
	public class BuffDebuff
	{
		/// <summary>
		/// "None" suppresses the buff effect; any other string is passed to ShootingEffect.New as
		/// the effect name.
		/// </summary>
		public string		buffEffect		=	"None";
		public GameObject	buffModel;

		public string		debuffEffect	=	"DebuffSmoke";
		/// <summary>
		/// When null, this entry gets neither a material swap nor a debuff effect.
		/// </summary>
		public Renderer		renderer;
		public Material		nomalMaterial;
		public Material		debuffMaterial;

		public Transform	effectTarget;	// エフェクトを発生させる起点
		public Vector3		effectOffset;
	}
	public BuffDebuff[]	buffDebuff;

	// 移動アニメーションを行うか
	public bool			moveAnimation	=	true;

	//----------------------------------------------
	// 出現時の処理
	protected override void	f_OnTriggerStart()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.Play("born_B" + sideString, -1, 0);
		}
	}

	// 移動後する時の処理
	protected override void	f_OnTriggerStartMove()
	{
		if (animator != null && moveAnimation && animator.gameObject.activeInHierarchy)
		{
			animator.CrossFade	("walk" + sideString, 0.12f);
			// End of move only resets walk to 0 and plays no clip directly.
			animator.SetInteger("walk", 1);
		}
	}
	// 移動終了時の処理
	protected override void	f_OnTriggerEndMove()
	{
		if (animator != null && moveAnimation && animator.gameObject.activeInHierarchy)
		{
			animator.SetInteger("walk", 0);
		}
	}

	// 被弾時の処理
	protected override void	f_OnTriggerHit(bool _targetHit)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.Play	("damage" + sideString, -1, 0);
		}
	}
	// ヒット時の処理
	protected override void	f_OnTriggerDead	(int _combo)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			// ちょっと角度と大きさを変更する
			var euler		=	transform.localEulerAngles;
			var scale		=	transform.localScale;

			// Offsets are added to the current local values, e.g. a scale.y of 1.0 ends between
			// 1.0 and 1.2.
			euler.z			+=	UnityEngine.Random.Range(-20.0f, 20.0f);
			scale.y			+=	UnityEngine.Random.Range(0.0f, 0.2f);

			transform.localEulerAngles	=	euler;
			transform.localScale		=	scale;

			// Combo 2 plays "down2" followed by sideString.
			animator.Play	("down" + _combo + sideString, -1, 0);
		}
	}
	// 立ち去る時の処理
	protected override void	f_OnTriggerGone()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.Play	("gone" + sideString);
		}
	}

	// アニメーションチェンジ：アニメーション名に向きの文字列を付けて再生
	public override void	ChangeAnime(string _anime, int _flag, bool _loop = false)
	{
		// Callers pass the bare animation name and sideString is appended here.
		base.ChangeAnime(_anime + sideString, _flag, _loop);
	}


	//---------------------
	// バフデバフ状態の変更
	protected override void	ChangeBuffDebuff()
	{
		foreach (var param in buffDebuff)
		{
			if (param.buffModel != null)
			{
				// The buff effect spawns only when the model is switched on, not off.
				param.buffModel.SetActive	(buffFlag);

				// 特有のエフェクトが設定されていれば再生
				if (buffFlag && param.buffEffect != "None")
				{
					ShootingEffect.New("Buff", param.buffEffect, param.effectTarget, param.effectOffset, 0, 0, 0);
				}
			}

			// もし、変更対象のレンダラーが設定されていれば、デバフの色合いを変更
			if (param.renderer != null)
			{
				param.renderer.material = debuffFlag ? param.debuffMaterial : param.nomalMaterial;

				// 特有のエフェクトが設定されていれば再生
				if (debuffFlag && param.debuffEffect != "None")
				{
					// This effect spawns on each call while debuffFlag is true, independent of the
					// buff branch.
					ShootingEffect.New("Debuff", param.debuffEffect, param.effectTarget, param.effectOffset, 0, 0, 0);
				}
			}
		}
	}

}
