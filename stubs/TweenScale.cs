// Replacement for the TweenScale tween component, written from its caller: Reset puts its object
// at the start scale, Play scales it to the end scale over a short time.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one * 1.5f;
	public Vector3 to = Vector3.one;
	public float duration = 0.3f;
	float time = -1f;

	public void Reset()
	{
		time = -1f;
		transform.localScale = from;
	}

	public void Play() { time = 0f; }

	void Update()
	{
		if (time < 0f)
			return;
		time += Time.deltaTime;
		transform.localScale = Vector3.Lerp(from, to, time / duration);
		if (time >= duration)
			time = -1f;
	}
}
