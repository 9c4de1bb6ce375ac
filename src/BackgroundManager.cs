/*
 * Swaps the sprite on this object's SpriteRenderer, either randomly from one of two sprite sets or
 * to a given sprite. Before each swap it keeps the previous sprite, so Restore can go back one
 * step. Awake registers the instance and picks a first background.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	SpriteRenderer sr;
	public Sprite[] backgrounds;
	public Sprite[] backgroundsTrip;
	Sprite lastBackground;

	public static BackgroundManager Instance {
		get;
		private set;
	}

	int lastBack = -1;
	int lastTrip = -1;
	
	// Use this for initialization
	void Awake () {
		Instance = this;
		
		sr = GetComponent<SpriteRenderer>();
		Change();
	}

	public void Change()
	{
		lastBackground = sr.sprite;
		int index = lastBack;
		// Rerolls until the index differs from the last one, unless the set has a single sprite;
		// lastBack starts at -1, so the first pick accepts any index.
		do {index = Random.Range(0, backgrounds.Length);}while(index == lastBack && backgrounds.Length > 1);
		lastBack = index;
		sr.sprite = backgrounds[lastBack];
	}

	public void Change(Sprite sprite)
	{
		lastBackground = sr.sprite;
		sr.sprite = sprite;
	}

	public void ChangeTrip()
	{
		lastBackground = sr.sprite;
		int index = lastTrip;
		do {index = Random.Range(0, backgroundsTrip.Length);}while(index == lastTrip && backgroundsTrip.Length > 1);
		lastTrip = index;
		sr.sprite = backgroundsTrip[lastTrip];
	}

	public void Restore()
	{
		// Only one step is kept, so calling Restore twice does not go back further.
		sr.sprite = lastBackground;
	}
}
