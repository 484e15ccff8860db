using System;
using System.Collections.Generic;
using System.IO;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Extra
{
	// Easing, splines, tweens, popups and the typewriter on the engine's stand-in.
	public class ExtraPlaybackTests
	{
		/// <summary>
		/// Used by ExtraDataTests as well; it resets the engine's static world and folders and
		/// turns console logging off.
		/// </summary>
		internal static void Fresh()
		{
			EngineHost.Reset(Path.Combine(Path.GetTempPath(), "game-tests-extra"));
			EngineHost.logToConsole = false;
		}

		[Fact]
		public void EasingCurvesRunFromZeroToOne()
		{
			foreach (Easing.Type t in Enum.GetValues(typeof(Easing.Type)))
			{
				// These three types are left out of the end-point check; every other type must map
				// 0 to 0 and 1 to 1 within two decimals.
				if (t == Easing.Type.Random || t == Easing.Type.Punch || t == Easing.Type.Sine) continue;
				Assert.Equal(0f, Easing.EasingFromType(0f, t), 2);
				Assert.Equal(1f, Easing.EasingFromType(1f, t), 2);
			}
			// Quadratic ease-in at 0.5: 0.5 × 0.5 = 0.25.
			Assert.Equal(0.25f, Easing.EasingFromType(0.5f, Easing.Type.EaseInQuad), 4);
			// EaseOutBack goes past 1 before it settles.
			Assert.True(Easing.EasingFromType(0.7f, Easing.Type.EaseOutBack) > 1f);
		}

		[Fact]
		public void SplinePlaysOnceToThePathEndAndReverseLoopWrapsInsideTheDuration()
		{
			Fresh();
			var go = new GameObject("Spline");
			var spline = go.AddComponent<PositionSpline>();
			spline.splineType = Spline.Type.Linear;
			spline.path = new List<Vector3> { Vector3.zero, new Vector3(1, 0, 0), new Vector3(3, 0, 0) };
			spline.duration = 0.5f;
			int finished = 0;
			spline.onFinished.AddListener(() => finished++);
			// One second is twice the duration of 0.5, so the play has ended at the last point and
			// onFinished has fired only once.
			EngineHost.RunSeconds(1f);
			Assert.Equal(new Vector3(3, 0, 0), go.transform.localPosition);
			Assert.Equal(1, finished);

			// Reverse looping wraps from 0 back to the end: duration 0.5 and -0.02 give 0.48.
			spline.Reverse(Spline.PlayStyle.Loop);
			// 40 steps of 1/30 s come to about 1.33 s, more than two loops, and playTime must stay
			// within [0, duration] on every frame.
			for (int i = 0; i < 40; i++)
			{
				EngineHost.Step();
				Assert.InRange(spline.playTime, 0f, spline.duration);
			}
		}

		[Fact]
		public void TweenerHoldsItsDelayPlaysToTheEndAndFiresOnFinished()
		{
			Fresh();
			var go = new GameObject("Fade");
			var image = go.AddComponent<Image>();
			var tween = AlphaTween.Begin(go, 0f, 1f, 0.3f, 0.1f);
			int finished = 0;
			tween.onFinished.AddListener(() => finished++);
			EngineHost.Step();
			// One step of 1/30 s is not yet past the delay, so alpha still holds the start value.
			Assert.Equal(0f, image.color.a);
			EngineHost.RunSeconds(1f);
			Assert.Equal(1f, image.color.a);
			Assert.Equal(1, finished);
			// Playing back to the start fires onFinished a second time.
			tween.Reverse();
			EngineHost.RunSeconds(1f);
			Assert.Equal(0f, image.color.a);
			Assert.Equal(2, finished);

			// No duration on an object that has no tween yet: the end value at once, the tween off.
			var at = new GameObject("AtOnce").AddComponent<Image>();
			Assert.False(AlphaTween.Begin(at.gameObject, 1f, 0.5f, 0f).enabled);
			ColorTween.Begin(at.gameObject, Color.white, new Color(1f, 0f, 0f, 0.5f), 0f);
			Assert.Equal(new Color(1f, 0f, 0f, 0.5f), at.color);
			// The gray level 0.25 replaces the color, and the alpha of 0.5 set by the ColorTween
			// stays.
			GrayscaleTween.Begin(at.gameObject, 1f, 0.25f, -1f);
			Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 0.5f), at.color);

			// YoYo (UIShootingBackground.Vibration) keeps running between from and to.
			var bar = new GameObject("Bar").AddComponent<SizeDeltaTween>();
			bar.from = new Vector2(720, 170);
			bar.to = new Vector2(720, 220);
			bar.duration = 0.2f;
			bar.playStyle = Tweener.PlayStyle.YoYo;
			bar.Play();
			// 30 steps are one second, five passes of 0.2 s each, and y must stay between the two
			// ends the whole time.
			for (int i = 0; i < 30; i++)
			{
				EngineHost.Step();
				Assert.InRange(bar.value.y, 170f, 220f);
			}
			Assert.Equal(Tweener.PlayStyle.YoYo, bar.playStyle);
		}

		[Fact]
		public void TweenAlphaUsesItsPreset()
		{
			Fresh();
			var tween = new GameObject("Alpha").AddComponent<TweenAlpha>();
			tween.target = tween.gameObject.AddComponent<Image>();
			tween.preset = ScriptableObject.CreateInstance<TweenAlphaPreset>();
			tween.preset.factors = new[] { new TweenAlpha.Factor { key = "Out", from = 1f, to = 0.2f } };
			// Lerp at 1 gives the factor's end value, 0.2.
			tween.Lerp(1f);
			Assert.Equal(0.2f, tween.target.color.a, 4);
			Assert.Equal(0, tween.Find("Out"));
		}

		[Fact]
		public void PopupOpensAndClosesAndACloseCutShortFiresNoStrayEvent()
		{
			Fresh();
			var popup = EngineHost.CreateObject("Popup", typeof(PopupWindow)).GetComponent<PopupWindow>();
			int opened = 0, closed = 0;
			popup.onOpened.AddListener(() => opened++);
			popup.onClosed.AddListener(() => closed++);
			popup.Open();
			// isOpen is already true before any frame runs.
			Assert.True(popup.isOpen);
			EngineHost.RunSeconds(1f);
			Assert.True(popup.isOpened && popup.active);
			Assert.Equal(1f, popup.scaleTween.transform.localScale.x, 4);
			popup.Close();
			EngineHost.RunSeconds(1f);
			Assert.True(popup.isClosed && !popup.active);
			popup.Open();
			EngineHost.Step();
			// Closing one frame after opening cuts the open short: no second onOpened, but
			// onClosed does fire, so the totals come to (1, 2).
			popup.Close();
			EngineHost.RunSeconds(1f);
			Assert.Equal((1, 2), (opened, closed));
			Assert.True(popup.isClosed);

			var backdrop = EngineHost.CreateObject("Backdrop", typeof(PopupBackdrop)).GetComponent<PopupBackdrop>();
			backdrop.tween.graphic = backdrop.tween.gameObject.AddComponent<Image>();
			opened = closed = 0;
			backdrop.onOpened.AddListener(() => opened++);
			backdrop.onClosed.AddListener(() => closed++);
			backdrop.Open();
			EngineHost.Step();
			backdrop.Close();
			EngineHost.RunSeconds(1f);
			// The backdrop's open is cut short too: no onOpened, one onClosed, and its tween is
			// back at 0.
			Assert.Equal((0, 1), (opened, closed));
			Assert.Equal(0f, backdrop.tween.value);
		}

		[Fact]
		public void TypeWriterWritesThenErasesFiringEachEventOnce()
		{
			Fresh();
			var writer = EngineHost.CreateObject("Writer", typeof(Text), typeof(TextTypeWriter)).GetComponent<TextTypeWriter>();
			// The Text is linked by hand, since adding the component does not link it.
			writer.text = writer.GetComponent<Text>();
			int written = 0, erased = 0;
			writer.onWritten.AddListener(() => written++);
			writer.onErased.AddListener(() => erased++);
			writer.Write("ab<w1>c<br>d");
			Assert.True(writer.isWrite);
			// Tags count as no typed characters: only a, b, c and d make up the 4.
			Assert.Equal(4, writer.typeCount);
			EngineHost.RunSeconds(2f);
			Assert.True(writer.isFinish);
			Assert.Equal(1, written);
			writer.Erase();
			// Erase fires no event at once; onErased comes only once the frames have erased the
			// text.
			Assert.Equal(0, erased);
			EngineHost.RunSeconds(2f);
			Assert.True(writer.isBlank);
			Assert.Equal(1, erased);
		}
	}
}
