/*
 * Animates a UI Text so its characters appear one after another and later disappear, by rewriting
 * each character's quad as a mesh effect. Write, Erase, Finish and Blank all go through
 * PlayInternal, which rebuilds the Letter list when the text changed, picks writeParam or
 * eraseParam and sets the shared timer. Update advances the timer by timeScale, clamps it to
 * duration and switches status at either end. Each Letter reads the owner's status, timer and
 * param to compute its alpha and scale, which ModifyMesh applies whenever the vertices are marked
 * dirty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	[RequireComponent( typeof( Text ) )]
	public class TextTypeWriter : BaseMeshEffect
	{
		/// <summary>
		/// One displayed character: waitIndex orders its start time, and meshIndex is its index in
		/// the text string, from which ModifyMesh reads vertices meshIndex*4 to meshIndex*4+3.
		/// </summary>
		public class Letter
		{
			TextTypeWriter ctx;

			public int waitIndex;
			public int meshIndex;

			public Letter( TextTypeWriter _ctx, int _waitIndex, int _meshIndex )
			{
				ctx = _ctx;

				waitIndex = _waitIndex;
				meshIndex = _meshIndex;
			}

			/// <summary>
			/// Start time on the shared timer; with typeSpeed 0.1 and waitIndex 3 it is 0.3
			/// seconds.
			/// </summary>
			float delay
			{
				get { return ctx.param.typeSpeed * waitIndex; }
			}

			/// <summary>
			/// Length of one letter's own fade or scale, whichever is longer.
			/// </summary>
			float duration
			{
				get { return Mathf.Max( ctx.param.alphaSpeed, ctx.param.scaleSpeed ); }
			}

			/// <summary>
			/// During Write opacity rises from 0 at delay to 1 after alphaSpeed seconds, and during
			/// Erase it falls the same way. For delay 0.3, alphaSpeed 0.5 and timer 0.55 the value
			/// is 0.5, returned as byte 127. With alphaSpeed 0 it is an instant step.
			/// </summary>
			public byte alpha
			{
				get
				{
					float alpha = 0;

					switch ( ctx.status )
					{
					case Status.Blank:
						alpha = 0;
						break;
					case Status.Write:
						if ( ctx.param.alphaSpeed > 0 )
						{
							alpha = Mathf.Clamp01( ( ctx.timer - delay ) / ctx.param.alphaSpeed );
						}
						else
						{
							alpha = ctx.timer < delay ? 0 : 1;
						}
						break;
					case Status.Finish:
						alpha = 1;
						break;
					case Status.Erase:
						if ( ctx.param.alphaSpeed > 0 )
						{
							alpha = 1 - Mathf.Clamp01( ( ctx.timer - delay ) / ctx.param.alphaSpeed );
						}
						else
						{
							// With no fade time the letter stays visible until its whole slot,
							// delay plus duration, has passed.
							alpha = ctx.timer < delay + duration ? 1 : 0;
						}
						break;
					}

					return (byte)(255 * alpha);
				}
			}

			/// <summary>
			/// Size factor that pulls the quad toward its centre. Write eases the 0..1 progress,
			/// raises it to scalePower, then maps it from scaleFrom up to 1. Erase mirrors this
			/// from 1 down to scaleFrom.
			/// </summary>
			public float scale
			{
				get
				{
					float scale = 0;

					switch ( ctx.status )
					{
					case Status.Blank:
						scale = 0;
						break;
					case Status.Write:
						if ( ctx.param.scaleSpeed > 0 )
						{
							scale = Mathf.Clamp01( ( ctx.timer - delay ) / ctx.param.scaleSpeed );
							scale = Easing.EasingFromType( scale, ctx.param.scaleEasing );
							scale = Mathf.Pow( scale, ctx.param.scalePower );
							scale = ctx.param.scaleFrom + scale * ( 1 - ctx.param.scaleFrom );
						}
						else
						{
							// Returned directly, so the instant step gets no easing or power.
							return ctx.timer < delay ? 0 : 1;
						}
						break;
					case Status.Finish:
						scale = 1;
						break;
					case Status.Erase:
						if ( ctx.param.scaleSpeed > 0 )
						{
							scale = Mathf.Clamp01( ( ctx.timer - delay ) / ctx.param.scaleSpeed );
							scale = 1 - Easing.EasingFromType( scale, ctx.param.scaleEasing );
							scale = Mathf.Pow( scale, ctx.param.scalePower );
							scale = 1 + scale * ( ctx.param.scaleFrom - 1 );
						}
						else
						{
							return ctx.timer < delay + duration ? 1 : 0;
						}
						break;
					}

					return scale;
				}
			}
		}

		/// <summary>
		/// Timing for one direction: typeSpeed is the gap between letter starts, alphaSpeed and
		/// scaleSpeed are each letter's fade and scale times, and scaleFrom is the size a letter
		/// grows from or shrinks to.
		/// </summary>
		[System.Serializable]
		public class Param
		{
			public float scaleFrom;
			public float typeSpeed = 0.1f;
			public float alphaSpeed = 0.5f;
			public float scaleSpeed = 0.5f;
			public Easing.Type scaleEasing = Easing.Type.Linear;
			public float scalePower = 1;
		}

		[System.Serializable]
		public class WrittenEvent : UnityEvent {}
		[System.Serializable]
		public class ErasedEvent : UnityEvent {}

		public enum Status
		{
			Blank,
			Write,
			Finish,
			Erase
		}

		public Text text;
		public bool writeOnStart = false;
		public bool pause;
		public Button skipButton;
		public float timeScale = 1.0f;
		/// <summary>
		/// Starts at Finish, which draws every letter at full alpha and scale.
		/// </summary>
		public Status status = Status.Finish;
		public WrittenEvent onWritten = new WrittenEvent();
		public ErasedEvent onErased = new ErasedEvent();
		public Param writeParam;
		public Param eraseParam;

		/// <summary>
		/// Shared clock read by every Letter, kept between 0 and duration by Update.
		/// </summary>
		float timer;

		List< Letter > letters = new List< Letter >();

		/// <summary>
		/// Text the letter list was last built from; PlayInternal compares against it so the list
		/// is rebuilt only on change.
		/// </summary>
		string cachedText = string.Empty;

		/// <summary>
		/// Settings in effect, switched between writeParam and eraseParam by PlayInternal and
		/// Initialize.
		/// </summary>
		Param param;

		public bool isBusy
		{
			get { return isWrite || isErase; }
		}
		public bool isBlank
		{
			get { return status == Status.Blank; }
		}
		public bool isWrite
		{
			get { return status == Status.Write; }
		}
		public bool isFinish
		{
			get { return status == Status.Finish; }
		}
		public bool isErase
		{
			get { return status == Status.Erase; }
		}
		public bool isReverse
		{
			get { return timeScale < 0; }
		}
		public int typeCount
		{
			get { return letters.Count; }
		}
		public float typeDuration
		{
			get { return duration; }
		}

		/// <summary>
		/// The last letter's start plus one letter's fade or scale, because waitIndex only grows
		/// along the list. For five letters with waitIndex 0..4, typeSpeed 0.1 and both speeds 0.5,
		/// it is 0.9 seconds. With no letters it is zero.
		/// </summary>
		float duration
		{
			get
			{
				if ( letters.Count > 0 )
				{
					return param.typeSpeed * letters[letters.Count - 1].waitIndex + Mathf.Max( param.alphaSpeed, param.scaleSpeed );
				}
				return 0.0f;
			}
		}

		/// <summary>
		/// Runs when the Text rebuilds its mesh; outside play mode it leaves the mesh untouched, so
		/// the editor shows plain text.
		/// </summary>
		public override void ModifyMesh( VertexHelper _helper )
		{
			if ( !IsActive() || !Application.isPlaying )
			{
				return;
			}

			for ( int i = 0; i < letters.Count; ++i )
			{
				Letter letter = letters[ i ];

				UIVertex[] vertex = new UIVertex[ 4 ];
				for ( int j = 0; j < 4; ++j )
				{
					_helper.PopulateUIVertex( ref vertex[j], letter.meshIndex * 4 + j );
				}

				// Centre of the quad, the point each corner moves toward when scale is below 1.
				Vector3 pos = (vertex[0].position + vertex[1].position + vertex[2].position + vertex[3].position) * 0.25f;

				byte a = letter.alpha;
				float s = letter.scale;
				for ( int j = 0; j < 4; ++j )
				{
					// LerpUnclamped lets a scale above 1, as with scaleFrom greater than 1,
					// enlarge the quad instead of capping it.
					vertex[j].position = Vector3.LerpUnclamped( pos, vertex[j].position, s );
					vertex[j].color.a = a;
					_helper.SetUIVertex( vertex[j], letter.meshIndex * 4 + j );
				}
			}
		}

		/// <summary>
		/// Resets to an empty Text in Blank with the erase settings and the skip button hidden.
		/// </summary>
		public void Initialize()
		{
			cachedText = text.text = string.Empty;
			letters.Clear();

			status = Status.Blank;

			param = eraseParam;
			timer = 0;

			if ( skipButton != null )
			{
				skipButton.gameObject.SetActive( false );
			}
		}

		public void Write( string _text )
		{
			// Markup is expanded first so MakeLetterList sees the wait characters it produces.
			text.text = ExtendRichText( _text );
			PlayInternal( Status.Write );
		}

		public void Write()
		{
			PlayInternal( Status.Write );
		}

		public void Erase()
		{
			PlayInternal( Status.Erase );
		}

		public void Finish()
		{
			PlayInternal( Status.Finish );
		}

		public void Blank()
		{
			PlayInternal( Status.Blank );
		}

		/// <summary>
		/// A negative timeScale makes Update run the timer back toward 0; Forward and Toggle change
		/// the sign the same way while keeping its size.
		/// </summary>
		public void Reverse()
		{
			if ( !enabled )
			{
				return;
			}

			if ( timeScale > 0 )
			{
				timeScale *= -1;
			}
		}

		public void Forward()
		{
			if ( !enabled )
			{
				return;
			}

			if ( timeScale < 0 )
			{
				timeScale *= -1;
			}
		}

		public void Toggle()
		{
			if ( !enabled )
			{
				return;
			}

			timeScale *= -1;
		}

		public void Refresh()
		{
			text.SetVerticesDirty();
		}

		/// <summary>
		/// Turns shorthand tags into what Text and MakeLetterList understand: &lt;br&gt; becomes a
		/// newline, &lt;w1&gt; and &lt;w2&gt; become one and two backspace characters read as
		/// pauses, &lt;w3&gt; to &lt;w9&gt; are removed, and &lt;red&gt; becomes a color tag.
		/// </summary>
		string ExtendRichText( string _text )
		{
			_text = _text.Replace( "<br>", "\n" );
			_text = _text.Replace( "<w1>", "\b" );
			_text = _text.Replace( "<w2>", "\b\b" );
			_text = _text.Replace( "<w3>", string.Empty );
			_text = _text.Replace( "<w4>", string.Empty );
			_text = _text.Replace( "<w5>", string.Empty );
			_text = _text.Replace( "<w6>", string.Empty );
			_text = _text.Replace( "<w7>", string.Empty );
			_text = _text.Replace( "<w8>", string.Empty );
			_text = _text.Replace( "<w9>", string.Empty );
			_text = _text.Replace( "<red>", "<color=#da0f00>" );
			_text = _text.Replace( "</red>", "</color>" );
			return _text;
		}

		/// <summary>
		/// Builds one Letter per displayed character, skipping everything from &lt; to &gt; as a
		/// rich-text tag and skipping newlines; each backspace adds 2 to the running wait index.
		/// For "a\bb", a gets waitIndex 0 and b gets 3.
		/// </summary>
		void MakeLetterList( string _text )
		{
			letters.Clear();

			bool tag = false;
			int k = 0;
			for ( int i = 0; i < _text.Length; ++i )
			{
				if ( !tag )
				{
					if ( _text[i] == '<' )
					{
						tag = true;
					}
					else if ( _text[i] == '\b' )
					{
						k += 2;
					}
					else if ( _text[i] == '\n' )
					{
						// skip
					}
					else
					{
						letters.Add( new Letter( this, k++, i ) );
					}
				}
				else
				{
					if ( _text[i] == '>' )
					{
						tag = false;
					}
				}
			}
		}

		/// <summary>
		/// Shared entry for every state change; ignored while the component is disabled.
		/// </summary>
		void PlayInternal( Status _status )
		{
			if ( !enabled )
			{
				return;
			}

			// Replaying unchanged text keeps the existing list.
			if ( cachedText != text.text )
			{
				cachedText = text.text;
				MakeLetterList( cachedText );
			}

			status = _status;
			switch ( status )
			{
			case Status.Blank:
				param = eraseParam;
				timer = 0;

				if ( skipButton != null )
				{
					skipButton.gameObject.SetActive( false );
				}
				break;
			case Status.Write:
				param = writeParam;
				// Reverse play starts at the end so the timer can run down to 0.
				timer = letters.Count > 0 ? isReverse ? duration : 0 : 0;

				if ( skipButton != null )
				{
					skipButton.gameObject.SetActive( true );
				}
				break;
			case Status.Finish:
				param = writeParam;
				// Jumping the timer to the end shows every letter fully at once; onWritten fires
				// here because Update does nothing in Finish.
				timer = duration;

				if ( skipButton != null )
				{
					skipButton.gameObject.SetActive( false );
				}

				onWritten.Invoke();
				break;
			case Status.Erase:
				param = eraseParam;
				timer = letters.Count > 0 ? isReverse ? duration : 0 : 0;

				if ( skipButton != null )
				{
					skipButton.gameObject.SetActive( false );
				}
				break;
			}

			// Marks the mesh dirty so ModifyMesh reapplies alpha and scale for the new state.
			text.SetVerticesDirty();
		}

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			if ( writeOnStart )
			{
				Write();
			}
		}

		void Update()
		{
			if ( pause )
			{
				return;
			}

			// Clamping makes the exact comparisons with duration and 0 below reachable; with no
			// letters duration is 0, so a Write or Erase ends on its first frame.
			timer = Mathf.Clamp( timer + Time.deltaTime * timeScale, 0, duration );

			switch ( status )
			{
			case Status.Blank:
				break;
			case Status.Write:
				// The timer reached the end while running forward, so writing is complete.
				if ( timer == duration )
				{
					status = Status.Finish;

					if ( skipButton != null )
					{
						skipButton.gameObject.SetActive( false );
					}

					onWritten.Invoke();
				}
				else if ( timer == 0 )
				{
					// The timer ran back to 0 in reverse, leaving the text empty; onWritten fires
					// at this end as well.
					status = Status.Blank;

					if ( skipButton != null )
					{
						skipButton.gameObject.SetActive( false );
					}

					onWritten.Invoke();
				}

				// Redraw every frame while animating so the letters follow the timer.
				text.SetVerticesDirty();
				break;
			case Status.Finish:
				break;
			case Status.Erase:
				// For Erase the ends swap meaning: reaching duration leaves Blank, running back to
				// 0 restores Finish, and onErased fires at both.
				if ( timer == duration )
				{
					status = Status.Blank;

					if ( skipButton != null )
					{
						skipButton.gameObject.SetActive( false );
					}

					onErased.Invoke();
				}
				else if ( timer == 0 )
				{
					status = Status.Finish;

					if ( skipButton != null )
					{
						skipButton.gameObject.SetActive( false );
					}

					onErased.Invoke();
				}

				text.SetVerticesDirty();
				break;
			}
		}
	}
}
