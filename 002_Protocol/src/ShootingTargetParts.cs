/*
 * Drives a target model's visuals: the gauge shader value, leader marker, tint, numbered score
 * child, hit and death effects, and removal after death. Awake caches the Animator and renderers
 * and resets the gauge to full. Down plays the death animation, disables colliders and sets
 * deadFlag, and Update then counts deadTimer down and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootingTargetParts : MonoBehaviour
{
	public ShootingDB.TargetType		type;
	public ShootingDB.DropType			drop_type;
	public int							drop_value;
	public int							color;
	public Renderer						leaderParts;
	public Renderer						gaugeParts;

	public List<GameObject>				points					= new List<GameObject>();
	public string						deadAnimation			= "down1";
	public string						deadSE					= "None";
	public string						hitEffect;
	public string						deadEffect;
	public float						deadTimer				= 3;
	public Transform					effectParts;
	public Vector3						effectOffset;
	public bool							comboStateFlag			= true;
	public bool							sideFlag;
	public bool							downGlobalFlag			= true;

	private Animator					animator;
	public Renderer[]					targetRenderers;
	private GameObject					point;

	private float						gauge;
	private bool						deadFlag				= false;

	/// <summary>
	/// Indexed by the value passed to SetColor.
	/// </summary>
	private static Color32[]			_colors					=
	{
		new Color32( 255 , 255 , 255 , 255 ) /* white */ ,
		new Color32( 221 ,  85 ,  68 , 255 ) /* red */ ,
		new Color32(  51 , 136 , 204 , 255 ) /* blue */ ,
		new Color32( 238 , 187 ,  68 , 255 ) /* orange */ ,
		new Color32(  51 , 170 ,  34 , 255 ) /* green */ ,
		new Color32( 170 ,  85 , 204 , 255 ) /* purple */ ,
		new Color32( 255 , 136 ,  68 , 255 ) ,
		new Color32( 119 , 187 , 238 , 255 ) /* cyan */
	};

	public void SetGauge( float _gauge )
	{
		gauge = _gauge;

		if ( gaugeParts != null )
		{
			// Maps 0..1 onto the shader range 0.5..1: 0 gives 0.5 and 1 gives 1.
			_gauge = _gauge * 0.5f + 0.5f;
			gaugeParts.material.SetFloat( "_GaugeValue", _gauge );
		}
	}

	public void SetLeader( bool _isLeader )
	{
		if ( leaderParts != null )
		{
			leaderParts.gameObject.SetActive( _isLeader );
		}
	}

	public void SetColor( int _color )
	{
		color = _color;

		if ( gaugeParts != null )
		{
			gaugeParts.material.SetColor( "_TargetColor", _colors[ _color ] );
		}
	}

	public void InitializeScore( int _score )
	{
		if ( drop_type == ShootingDB.DropType.Count )
		{
			// Children in points are named with their integer score, and the first whose name
			// matches is shown. InitializeScore must run before ChangeScore, which hides this
			// stored point.
			GameObject	obj = points.Find( _o => int.Parse( _o.name ) == _score );

			point = obj;

			obj.SetActive( true );
		}
	}

	public void HitScore()
	{
		if ( drop_type == ShootingDB.DropType.Count && animator != null )
		{
			animator.Play( "damage" );
		}

		Transform	t = ( effectParts == null ? transform : effectParts );

		if ( hitEffect != null && hitEffect != string.Empty && hitEffect != "None" )
		{
			ShootingEffect.New( "Hit", hitEffect, t, effectOffset, 0, 0, 0 );
		}
	}

	public void ChangeScore( int _score )
	{
		if ( drop_type == ShootingDB.DropType.Count )
		{
			if ( _score > 0 )
			{
				// A score of 0 or less only hides the current point.
				GameObject	obj = points.Find( _o => int.Parse( _o.name ) == _score );

				point.SetActive( false );

				point = obj;

				obj.SetActive( true );
			}
			else
			{
				point.SetActive( false );
			}

			if ( animator != null )
			{
				animator.Play( "change" , -1, 0 );
			}
		}

		Transform	t = ( effectParts == null ? transform : effectParts );

		if ( hitEffect != null && hitEffect != string.Empty && hitEffect != "None" )
		{
			ShootingEffect.New( "Hit", hitEffect, t, effectOffset, 0, 0, 0 );
		}
	}

	public void Down( int _combo , string _sideString )
	{
		if ( animator != null )
		{
			if ( downGlobalFlag )
			{
				transform.parent = SceneShooting.spaceInstance;
			}

			// Without sideFlag the suffix is always "_front", so combo 2 plays "down2_front".
			_sideString = ( sideFlag ? _sideString : "_front" );

			if ( comboStateFlag )
			{
				animator.Play( "down" + _combo + _sideString );
			}
			else
			{
				animator.Play( deadAnimation + _sideString );
			}

			deadFlag = true;

			// Includes inactive children, so no collider can be hit during the death animation.
			Collider[] array = GetComponentsInChildren<Collider>( true );

			for ( int i = 0; i < array.Length; i ++ )
			{
				array[ i ].enabled = false;
			}
		}

		Transform	t = ( effectParts == null ? transform : effectParts );

		if ( deadEffect != null && deadEffect != string.Empty && deadEffect != "None" )
		{
			ShootingEffect.New( "Dead", deadEffect, t, effectOffset, _combo, color, 0 );
		}

		AudioManager.f_PlaySE(deadSE, t);
	}

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();

		targetRenderers = GetComponentsInChildren<Renderer>( true );

		deadFlag = false;

		gauge = 1f;

		if ( gaugeParts != null )
		{
			gaugeParts.material.SetFloat( "_GaugeValue", gauge );
		}
	}

	private void Update()
	{
		if ( deadFlag )
		{
			// With the default of 3, the object is destroyed about three seconds after Down.
			deadTimer -= Time.deltaTime;

			if ( deadTimer <= 0f )
			{
				Destroy( gameObject );
			}
		}
	}
}
