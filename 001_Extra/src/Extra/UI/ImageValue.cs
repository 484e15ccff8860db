/*
 * Renders an integer as a row of digit Images, one digit per slot, with an optional sign and comma
 * Images. SetValue clamps the input to [minValue, maxValue] and writes digits from the ones place
 * upward, starting at images[0]. It then puts a sign in the next slot and lights commas by digit
 * count. Finally it can resize this RectTransform and lay the active slots out in a row. images[0]
 * anchors the whole call: if it is missing nothing changes, and its size sets the height and the
 * starting position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	public class ImageValue : MonoBehaviour
	{
		//======================================================================
		//============================================================Enum Type
		public enum Align
		{
			None,
			Right,
			Center,
			Left
		}

		//======================================================================
		//============================================================Serialized Field
		public int                 minValue       = 0;
		public int                 maxValue       = 999;
		public bool                showPlus;
		public bool                showPlusMinus;
		public bool                showComma;
		public bool                zeroSuppress   = true;
		public Align               align;
		public bool                setSizeDelta;
		public float               spacing;
		/// <summary>
		/// Digit slots in place-value order: index 0 is the ones place, index 1 the tens, and so
		/// on. The count caps how many digits and signs can show.
		/// </summary>
		public List<Image>         images         = new List<Image>() { null };
		/// <summary>
		/// Comma i sits above digit index 3*(i+1) and is only turned on when showComma is set.
		/// </summary>
		public List<Image>         commas         = new List<Image>();
		/// <summary>
		/// Indexed by digit value, 0 to 9.
		/// </summary>
		public Sprite[]            spriteNumbers  = new Sprite[10];
		public Sprite              spriteMinus;
		public Sprite              spritePlus;
		public Sprite              spritePlusMinus;

		[SerializeField]
		private int      m_value;

		//======================================================================
		//============================================================Properties
		public int value
		{
			get { return m_value; }
			set { SetValue(value); }
		}

		/// <summary>
		/// The last input to SetValue before clamping. For example, 1500 with maxValue 999 leaves
		/// rawValue 1500 and value 999.
		/// </summary>
		public int rawValue { get; private set; }

		//======================================================================
		//============================================================Event Method
		public void Reset()
		{
		}

		void Start()
		{
		}

		//============================================================
		public void SetValue(int _value)
		{
			if ( images.Count == 0 || images[0] == null )
			{
				return;
			}

			rawValue = _value;

			if ( _value < minValue )
			{
				_value = minValue;
			}
			if ( _value > maxValue )
			{
				_value = maxValue;
			}
			m_value = _value;

			bool isMinus = false;

			if ( _value < 0 )
			{
				_value = -_value;
				isMinus = true;
			}

			// Every slot and comma is hidden first, so only the ones lit in this call stay
			// visible.
			for ( int i = 0; i < images.Count; i++ )
			{
				if ( images[i] != null )
				{
					images[i].gameObject.SetActive(false);
				}
			}
			for ( int i = 0; i < commas.Count; i++ )
			{
				if ( commas[i] != null )
				{
					commas[i].gameObject.SetActive(false);
				}
			}

			int count = 0;


			// The do-while writes at least one digit, so 0 shows as a single 0. For example, 305
			// writes 5, 0, 3 into slots 0 to 2. Digits beyond images.Count are dropped: 1234 in 3
			// slots shows 234.
			do
			{
				if ( images[count] != null )
				{
					images[count].gameObject.SetActive(true);
					images[count].sprite = spriteNumbers[_value % 10];
				}

				count++;
				_value /= 10;
				// With zeroSuppress on, stops after the highest nonzero digit. With it off, every
				// slot is filled and leading zeros show, e.g. 42 in 4 slots gives 0042.
				if ( zeroSuppress && _value == 0 )
				{
					break;
				}
			} while ( count < images.Count );

			int digitCount = count;

			// The sign test uses the clamped value, so at most one of the three sprites applies.
			// The sign goes in the slot after the last digit. If every slot already holds a digit,
			// count stays the same and the sign replaces the highest digit. For example, -5 with 3
			// slots shows 5 in slot 0 and the minus in slot 1.
			if ( isMinus || (showPlus && value > 0) || (showPlusMinus && value == 0) )
			{
				if ( count < images.Count )
				{
					count++;
				}
				if ( images[count - 1] != null )
				{
					images[count - 1].gameObject.SetActive(true);
					if ( isMinus )
					{
						images[count - 1].sprite = spriteMinus;
					}
					if ( showPlus && value > 0 )
					{
						images[count - 1].sprite = spritePlus;
					}
					if ( showPlusMinus && value == 0 )
					{
						images[count - 1].sprite = spritePlusMinus;
					}
				}
			}

			if ( showComma )
			{
				for ( int i = 0; i < commas.Count; i++ )
				{
					// Comma i shows once more than 3*(i+1) digits are in use, e.g. 1234 uses 4
					// digits and lights comma 0. A sign slot does not count toward this.
					if ( commas[i] != null && (3 + i * 3) < digitCount )
					{
						commas[i].gameObject.SetActive(true);
					}
				}
			}

			// The width covers the count active slots plus one gap between each pair. For example,
			// three 20-wide slots with spacing 2 give 64. A null slot adds no width but still adds
			// a gap.
			float full_width   = spacing * (count - 1);
			float height       = ((RectTransform)images[0].transform).rect.height;

			for ( var i = 0; i < count; i++ )
			{
				if ( images[i] != null )
				{
					full_width += ((RectTransform)images[i].transform).rect.width;
				}
			}

			if ( setSizeDelta )
			{
				((RectTransform)transform).sizeDelta = new Vector2(full_width, height);
			}

			var x = 0.0f;

			switch ( align )
			{
			case Align.None:
				break;

			case Align.Right:
				// Slot 0's centre sits half its width left of the origin, so the number's right
				// edge lines up with the origin. Each later slot moves left by the previous slot's
				// width plus spacing. With 20-wide slots and spacing 2, x is -10, -32, -54.
				x = -((RectTransform)images[0].transform).rect.width * 0.5f;

				for ( var i = 0; i < count; i++ )
				{
					var lpos = images[i].transform.localPosition;
					lpos.x = x;
					images[i].transform.localPosition = lpos;
					x -= ((RectTransform)images[i].transform).rect.width + spacing;
				}
				break;

			case Align.Center:
				// Slot 0 starts at half of full_width minus half its own width, so the row is
				// centred on the origin. For example, full_width 64 and width 20 give 22, 0, -22.
				x = full_width * 0.5f - ((RectTransform)images[0].transform).rect.width * 0.5f;

				for ( var i = 0; i < count; i++ )
				{
					var lpos = images[i].transform.localPosition;
					lpos.x = x;
					images[i].transform.localPosition = lpos;
					x -= ((RectTransform)images[i].transform).rect.width + spacing;
				}
				break;

			case Align.Left:
				// Slot 0 starts at full_width minus half its width, so the highest slot's left
				// edge lands on the origin. For example, 64 and 20 give 54, 32, 10.
				x = full_width - ((RectTransform)images[0].transform).rect.width * 0.5f;

				for ( var i = 0; i < count; i++ )
				{
					var lpos = images[i].transform.localPosition;
					lpos.x = x;
					images[i].transform.localPosition = lpos;
					x -= ((RectTransform)images[i].transform).rect.width + spacing;
				}
				break;
			}
		}
	}
}
