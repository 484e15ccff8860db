using UnityEngine;
using System.Collections.Generic;
using System;

namespace Extra.UI
{
	public class iTweener: MonoBehaviour
	{
		[System.Serializable]
		public class Hash
		{
			public string key;
			[SerializeField]
			public object value;
		}

		public enum Function
		{
			MoveTo,
			RotateTo,
			ScaleTo,
			ShakePosition,
			ShakeRotation,
			ShakeScale,
			LookTo,
			ValueTo,
		}

		public GameObject target;
		public List<Hash>				table = new List<Hash>();
		public iTween.EaseType			easyType;

		private bool m_pause;
		
		public bool pause { 
			get { return m_pause; } 
			set { if(value) Pause(); else Resume(); }
		}

		void Awake()
		{

		}

		public void Pause()
		{
			// iTween.Pause(target) pauses only the tweens on this component's target,
			// not every iTween in the scene. m_pause tracks this component's request.
			m_pause = true; iTween.Pause(target);
		}

		public void Resume()
		{
			m_pause = false; iTween.Resume(target);
		}
	}
}
