// Stand-in for DOTween's transform punch shortcuts (the plugin cannot be had here): a punch
// oscillates the local position or scale around where it was, decaying to nothing, and puts the
// transform back exactly there at the end. Tweens advance with scaled time (Time.deltaTime) in the
// Update of a hidden runner object kept across scene loads.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>A running punch. A new punch of the same kind on the same transform takes over the
	/// running one and keeps its rest value.</summary>
	public class Tweener
	{
		internal Transform target;
		internal bool scale;
		internal Vector3 rest, punch;
		internal float duration, elapsed, elasticity;
		internal int vibrato;

		internal void Apply(Vector3 value)
		{
			if (scale)
				target.localScale = value;
			else
				target.localPosition = value;
		}

		/// <summary>Advances by dt; false once done (the transform is then back at rest).</summary>
		internal bool Step(float dt)
		{
			elapsed += dt;
			if (elapsed >= duration)
			{
				Apply(rest);
				return false;
			}
			float p = elapsed / duration;
			// vibrato half-swings toward punch, then back past rest scaled by elasticity
			float wave = Mathf.Sin(Mathf.PI * vibrato * p);
			if (wave < 0f)
				wave *= elasticity;
			Apply(rest + punch * (wave * (1f - p)));
			return true;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return TweenRunner.Punch(target, false, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return TweenRunner.Punch(target, true, punch, duration, vibrato, elasticity);
		}
	}

	internal class TweenRunner : MonoBehaviour
	{
		static TweenRunner runner;

		readonly List<Tweener> tweens = new List<Tweener>();

		internal static Tweener Punch(Transform target, bool scale, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			if (runner == null)
			{
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<TweenRunner>();
			}
			var t = new Tweener
			{
				target = target, scale = scale, punch = punch, duration = duration,
				vibrato = vibrato, elasticity = elasticity,
				rest = scale ? target.localScale : target.localPosition
			};
			int running = runner.tweens.FindIndex(o => o.target == target && o.scale == scale);
			if (running >= 0)
			{
				t.rest = runner.tweens[running].rest;
				runner.tweens.RemoveAt(running);
			}
			runner.tweens.Add(t);
			return t;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			// a target destroyed mid-punch is dropped
			tweens.RemoveAll(t => t.target == null || !t.Step(dt));
		}
	}
}
