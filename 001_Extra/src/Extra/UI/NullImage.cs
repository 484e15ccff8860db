/*
 * A UI Graphic that draws nothing unless display is set. It stays a Graphic, so with raycastTarget
 * on it can still take pointer input over its rect. When display is true, the base class draws its
 * rect as usual.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	public class NullImage : MaskableGraphic
	{
		//======================================================================
		//============================================================Serialized Field
		public bool        display;

		//======================================================================
		//============================================================Event Method
		protected override void OnPopulateMesh(VertexHelper _helper)
		{
			if ( display )
			{
				base.OnPopulateMesh(_helper);
			}
			else
			{
				_helper.Clear();
			}
		}
	}
}
