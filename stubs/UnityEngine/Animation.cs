// Stand-in for UnityEngine's animation types (the engine cannot be had here): Animation,
// AnimationClip, Animator and the animator controllers, as plain state. Nothing is animated:
// Animation remembers the clip it plays (playing for the clip's length in scaled time), Animator
// keeps the parameters it is given and the state it was last sent to.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Settable here, as there is no curve data: the host gives its blank clips a length.
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Animation;
		readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float playStart;

		// The default clip, played by Play().
		public AnimationClip clip
		{
			get => m_Animation;
			set => m_Animation = value;
		}

		public bool isPlaying => playing != null && Time.time - playStart < playing.length;

		public void AddClip(AnimationClip clip, string newName) => states[newName] = clip;

		public bool Play() => clip != null && Begin(clip);

		public bool Play(string animation)
		{
			if (states.TryGetValue(animation, out AnimationClip c) && c != null) return Begin(c);
			Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return false;
		}

		public void Stop() => playing = null;

		bool Begin(AnimationClip c)
		{
			playing = c;
			playStart = Time.time;
			return true;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	// Replaces clips of the controller it wraps: this[original] gives the override, or the
	// original itself when there is none; setting null removes the override.
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController;

		public AnimatorOverrideController(RuntimeAnimatorController controller)
		{
			runtimeAnimatorController = controller;
		}

		public AnimationClip this[AnimationClip clip]
		{
			get => overrides.TryGetValue(clip, out AnimationClip c) ? c : clip;
			set
			{
				if (value == null) overrides.Remove(clip);
				else overrides[clip] = value;
			}
		}
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		public bool applyRootMotion;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string currentState;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => m_Controller;
			set => m_Controller = value;
		}

		#region Parameters
		public void SetFloat(string name, float value) => floats[name] = value;
		public void SetInteger(string name, int value) => ints[name] = value;
		public void SetBool(string name, bool value) => bools[name] = value;
		// A trigger stays set until a transition would consume it; there are no transitions here.
		public void SetTrigger(string name) => bools[name] = true;
		#endregion

		#region States
		public void Play(string stateName) => currentState = stateName;
		public void CrossFade(string stateName, float normalizedTransitionDuration) => currentState = stateName;
		#endregion
	}
}
