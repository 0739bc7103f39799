/*
 * Swaps placeholder animation clips for character-specific ones through an
 * AnimatorOverrideController. SetCharacter must run first, since the lookup methods read the
 * config it stores.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
public class AnimationSwitcher {
	AnimatorOverrideController overrideController;
	CharacterConfig cCfg;

	public AnimationSwitcher(AnimatorOverrideController overrideController) {
		this.overrideController = overrideController;
	}

	public void SetCharacter(CharacterConfig cCfg) {
		this.cCfg = cCfg;
		// Each mapping needs at least one custom clip, because index 0 is read unconditionally.
		foreach (AnimationMapping mapping in cCfg.animMappingList.list) {
			// Set first customAnim as default - this will be changed randomly before playing
			overrideController[mapping.dummyAnim] = mapping.customAnims[0];
		}
	}

	public AnimationClip GetAnimationClip(AnimationClip dummyAnim) {
		var mapping = cCfg.animMappingList.GetMapping(dummyAnim.name);
		if (mapping == null) {
			// With no mapping by that name, the placeholder clip itself is returned.
			return dummyAnim;
		}
		return mapping.customAnims.ChooseOneRandomly();
	}

	public float GetAnimationOverrideSpeed(AnimationClip dummyAnim) {
		var mapping = cCfg.animMappingList.GetMapping(dummyAnim.name);
		if (mapping == null) {
			// 0 means no override is mapped for this clip.
			return 0f;
		}
		return mapping.speedOverride;
	}
}
}
