// Stand-in for DOTween (DG.Tweening), the tween library: only the members that the game calls.
// A tween runs on the engine's frames in scaled time, after its delay, then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public enum Ease { Linear, OutSine }

	public delegate void TweenCallback();

	public class Tween
	{
		internal Func<Action<float>> begin;
		internal float duration;
		private Action<float> apply;
		private float delay, elapsed;
		private Ease ease;
		private TweenCallback onComplete;

		public Tween SetAutoKill()
		{
			return this;
		}

		public Tween SetAutoKill(bool autoKillOnCompletion)
		{
			// A finished tween is dropped either way: nothing here plays one again.
			return this;
		}

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tween SetDelay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public Tween OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>
		/// Moves the tween on by the frame's time; true once it has completed.
		/// </summary>
		internal bool Step(float deltaTime)
		{
			if (delay > 0f) {
				delay -= deltaTime;
				return false;
			}
			if (apply == null) {
				apply = begin();
			}
			elapsed += deltaTime;
			float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
			apply(ease == Ease.OutSine ? Mathf.Sin(t * Mathf.PI / 2f) : t);
			if (t < 1f) {
				return false;
			}
			if (onComplete != null) {
				onComplete();
			}
			return true;
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			DOTween.logBehaviour = logBehaviour ?? LogBehaviour.ErrorsOnly;
		}

		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray()) {
				if (tween.Step(deltaTime)) {
					tweens.Remove(tween);
				}
			}
		}

		/// <summary>
		/// A tween from the value at its start, read once its delay is over.
		/// </summary>
		internal static Tween To(float duration, Func<Action<float>> begin)
		{
			Tween tween = new Tween { duration = duration, begin = begin };
			tweens.Add(tween);
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(duration, () => { Vector3 from = target.localPosition; return t => target.localPosition = Vector3.Lerp(from, endValue, t); });
		}

		public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(duration, () => { Vector3 from = target.localScale; return t => target.localScale = Vector3.Lerp(from, endValue, t); });
		}

		public static Tween DOColor(this tk2dBaseSprite target, Color endValue, float duration)
		{
			return DOTween.To(duration, () => { Color from = target.color; return t => target.color = Color.Lerp(from, endValue, t); });
		}
	}
}
