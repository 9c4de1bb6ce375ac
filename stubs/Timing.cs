// Replacement for the MovementEffects Timing asset (coroutines over IEnumerator<float>), written
// from its callers: a coroutine yields the time to go on at (WaitForOneFrame: the next frame), or
// WaitUntilDone(handle). Each runs its first step at once, then on the engine's coroutines.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
	public class CoroutineHandle
	{
		public bool IsRunning = true;
	}

	public class Timing : MonoBehaviour
	{
		public const float WaitForOneFrame = float.NegativeInfinity;
		static Timing instance;
		static CoroutineHandle awaited;

		public static Timing Instance {
			get {
				if (instance == null)
					instance = new GameObject("Timing").AddComponent<Timing>();
				return instance;
			}
		}

		public float deltaTime { get { return Time.deltaTime; } }
		public static float DeltaTime { get { return Time.deltaTime; } }

		public static float WaitForSeconds(float seconds) { return Time.time + seconds; }

		public static float WaitUntilDone(CoroutineHandle handle)
		{
			awaited = handle;
			return float.NaN;
		}

		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
		{
			CoroutineHandle handle = new CoroutineHandle();
			Instance.StartCoroutine(Run(coroutine, handle));
			return handle;
		}

		static IEnumerator Run(IEnumerator<float> coroutine, CoroutineHandle handle)
		{
			while (coroutine.MoveNext()) {
				if (float.IsNaN(coroutine.Current)) {
					CoroutineHandle waitFor = awaited;
					while (waitFor.IsRunning)
						yield return null;
				} else if (coroutine.Current > Time.time) {
					yield return new UnityEngine.WaitForSeconds(coroutine.Current - Time.time);
				} else {
					yield return null;
				}
			}
			handle.IsRunning = false;
		}
	}
}
