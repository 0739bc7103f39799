using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Small extensions used all over the game: null-safe event raising, timed calls on
    /// MonoBehaviours, random picks, and the vector, float and transform helpers of the movement
    /// code.
    /// </summary>
    public static class ExtensionMethods
    {
        #region Actions
        public static void Trigger(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void Trigger<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void Trigger<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }
        #endregion

        #region Timed calls
        /// <summary>
        /// One pending call; its coroutine is known once StartCoroutine returns.
        /// </summary>
        class PendingInvoke
        {
            public Action method;
            public Coroutine coroutine;
        }

        // Per MonoBehaviour, its pending calls.
        static readonly ConditionalWeakTable<MonoBehaviour, List<PendingInvoke>> pendingInvokes =
            new ConditionalWeakTable<MonoBehaviour, List<PendingInvoke>>();

        /// <summary>
        /// Calls method after this many seconds of scaled time, as a coroutine of this behaviour (so
        /// deactivating its GameObject drops the call). Each call schedules one more call.
        /// </summary>
        public static void InvokeMethod(this MonoBehaviour behaviour, Action method, float seconds)
        {
            List<PendingInvoke> pending = pendingInvokes.GetOrCreateValue(behaviour);
            var invoke = new PendingInvoke { method = method };
            pending.Add(invoke);
            invoke.coroutine = behaviour.StartCoroutine(InvokeCO(invoke, seconds, pending));
        }

        static IEnumerator InvokeCO(PendingInvoke invoke, float seconds, List<PendingInvoke> pending)
        {
            yield return new WaitForSeconds(seconds);
            pending.Remove(invoke);
            invoke.method();
        }

        /// <summary>
        /// Drops every pending InvokeMethod call of this method (same method on the same target) on
        /// this behaviour.
        /// </summary>
        public static void CancelInvokeMethod(this MonoBehaviour behaviour, Action method)
        {
            List<PendingInvoke> pending = pendingInvokes.GetOrCreateValue(behaviour);
            foreach (PendingInvoke invoke in pending.FindAll(i => i.method == method))
            {
                behaviour.StopCoroutine(invoke.coroutine);
                pending.Remove(invoke);
            }
        }

        /// <summary>
        /// Calls method after the given milliseconds, or at once when the delay is off.
        /// </summary>
        public static void Delay(this MonoBehaviour behaviour, ToggledFloat milliseconds, Action method)
        {
            if (milliseconds.Off)
            {
                method();
                return;
            }
            behaviour.InvokeMethod(method, milliseconds.Value / 1000f);
        }
        #endregion

        #region Objects
        /// <summary>
        /// A copy of this component's GameObject, under the same parent, as it is now (active or
        /// not).
        /// </summary>
        public static T DuplicateInstance<T>(this T original) where T : Component
        {
            return UnityEngine.Object.Instantiate(original, original.transform.parent);
        }
        #endregion

        #region Random picks
        public static T ChooseOneRandomly<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Picks an entry with a chance of its weight over the sum of all weights; entries weighing
        /// 0 are never picked. The weights must not all be 0.
        /// </summary>
        public static T ChooseOneWeighted<T>(this IList<T> list, float[] weights)
        {
            float sum = 0f;
            for (int i = 0; i < list.Count; i++)
            {
                sum += weights[i];
            }

            float roll = UnityEngine.Random.value * sum;
            int chosen = -1;
            float cumulative = 0f;
            for (int i = 0; i < list.Count; i++)
            {
                if (weights[i] <= 0f)
                {
                    continue;
                }
                chosen = i;
                cumulative += weights[i];
                if (roll < cumulative)
                {
                    break;
                }
            }
            return list[chosen];
        }
        #endregion

        #region Vectors and floats
        public static Vector2 ClampMagnitude(this Vector2 vector, float maxLength)
        {
            return Vector2.ClampMagnitude(vector, maxLength);
        }

        /// <summary>
        /// True when the two vectors point the same way (an angle under 90 degrees).
        /// </summary>
        public static bool DirectionsAligned(this Vector2 vector, Vector2 other)
        {
            return Vector2.Dot(vector, other) > 0f;
        }

        /// <summary>
        /// True when the vector is shorter than the given length.
        /// </summary>
        public static bool LowerThan(this Vector2 vector, float length)
        {
            return vector.sqrMagnitude < length * length;
        }

        /// <summary>
        /// Keeps the value within -maxMagnitude..maxMagnitude.
        /// </summary>
        public static float ClampMagnitude(this float value, float maxMagnitude)
        {
            return Mathf.Clamp(value, -maxMagnitude, maxMagnitude);
        }

        /// <summary>
        /// Limits the value on the negative side only: it goes no lower than -maxMagnitude.
        /// </summary>
        public static float ClampMangitudeMin(this float value, float maxMagnitude)
        {
            return Mathf.Max(value, -maxMagnitude);
        }

        /// <summary>
        /// Limits the value on the positive side only: it goes no higher than maxMagnitude.
        /// </summary>
        public static float ClampMangitudeMax(this float value, float maxMagnitude)
        {
            return Mathf.Min(value, maxMagnitude);
        }

        public static float Abs(this float value)
        {
            return Mathf.Abs(value);
        }
        #endregion

        #region Transforms
        public static void SetX(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            position.x = x;
            transform.position = position;
        }

        public static void SetY(this Transform transform, float y)
        {
            Vector3 position = transform.position;
            position.y = y;
            transform.position = position;
        }

        /// <summary>
        /// Like TransformPoint, but with the transform's world position and rotation only: scale
        /// is left out.
        /// </summary>
        public static Vector3 TransformPointUnscaled(this Transform transform, Vector3 point)
        {
            return transform.position + transform.rotation * point;
        }

        /// <summary>
        /// The inverse of TransformPointUnscaled.
        /// </summary>
        public static Vector3 InverseTransformPointUnscaled(this Transform transform, Vector3 point)
        {
            return Quaternion.Inverse(transform.rotation) * (point - transform.position);
        }
        #endregion
    }
}
