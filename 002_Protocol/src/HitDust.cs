using UnityEngine;

public class HitDust : MonoBehaviour {

	// 表示量ファジー
	private ParticleSystem o_particlePaper = null;
	// フラッシュエフェクト
	private ParticleSystem o_particleFlashEffect = null;
	// パーティクル粒
	public float m_emissionAllLife = 0;
	public float m_emissionLifeCount = 0;

	private HitDust(){
	}

	void Awake(){
		
	}

	// Use this for initialization
	void Start () {
		f_init();
	}
	
	// Update is called once per frame
	void Update () {
		// m_emissionAllLife drops by m_emissionLifeCount each frame, not by time, so the burst
		// length depends on frame rate: 0.5 minus 0.05 per frame goes below zero on the eleventh
		// frame.
		if( m_emissionAllLife >= 0.0f ){
			m_emissionAllLife -= m_emissionLifeCount;
		}else{
			// Once below zero the counter stays there, so Stop is called again on every later
			// frame; the object itself is never destroyed here.
			f_hitDustStop();
		}
	}

	/// <summary>
	/// Both children must exist under these exact names, or Find returns null and GetComponent
	/// throws before the burst starts.
	/// </summary>
	private void f_init(){
		// 紙ファストのパーティクルオブジェクト生成
		o_particlePaper = transform.Find( "ParticlePaper" ).GetComponent<ParticleSystem>();
		// 紙ファストの閃光エフェクトの生成
		o_particleFlashEffect = transform.Find( "ParticleFlashEffect" ).GetComponent<ParticleSystem>();
		// 放出パーティクル量を指定
		m_emissionAllLife = 0.5f;
		// パーティクルを放出する粒
		m_emissionLifeCount = 0.05f;

		f_hitDustStart();
	}

	// 紙ファストのパーティクルを描画開始する処理
	private void f_hitDustStart(){
		// フラッシュを描画
		o_particleFlashEffect.Play();
		// 紙ファストを描画
		o_particlePaper.Play();
	}

	// 紙ファストのパーティクルを描画終了する処理。
	private void f_hitDustStop(){
		// フラッシュエフェクト描画正処理
		o_particleFlashEffect.Stop();
		// 紙ファスト描画正処理
		o_particlePaper.Stop();
	}
}
