/*
 * Helpers for swapping animation clips on a Unity Animator at runtime by wrapping its controller
 * in an AnimatorOverrideController, without nesting override controllers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.anim
{
    public abstract class AnimUtils
    {
        protected AnimUtils()
        {
        }

        /// <summary>
        /// Follows runtimeAnimatorController through any chain of override controllers to the first
        /// one that is not an override, the base state machine.
        /// </summary>
        public static RuntimeAnimatorController getEffectiveController(Animator animator)
        {
            RuntimeAnimatorController ac = animator.runtimeAnimatorController;
            AnimatorOverrideController aoc = ac as AnimatorOverrideController;
            while (aoc != null)
            {
                ac = aoc.runtimeAnimatorController;
                aoc = ac as AnimatorOverrideController;
            }
            return ac;
        }

        public static void overrideAnimationClip(Animator animator, string name, AnimationClip clip)
        {
            // The new override sits directly on the base controller, and the pairs from the
            // animator's current override are copied in first, so earlier replacements survive and
            // aoc[name] adds or replaces only that clip.
            AnimatorOverrideController aoc = new AnimatorOverrideController();
            AnimatorOverrideController current = animator.runtimeAnimatorController as AnimatorOverrideController;
            aoc.runtimeAnimatorController = getEffectiveController(animator);
            if (current != null)
            {
                List<KeyValuePair<AnimationClip, AnimationClip>> overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
                current.GetOverrides(overrides);
                aoc.ApplyOverrides(overrides);
            }
            aoc[name] = clip;
            animator.runtimeAnimatorController = aoc;
        }
    }
}
