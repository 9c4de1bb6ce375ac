/*
 * Shows the first tutorial's slides once. The panel is visible only until Tutorials[0] is set,
 * which happens when Next steps past the last sprite.
 */
using UnityEngine;

using UnityEngine.UI;
using SoldeFen;

namespace fenteZo.Pizza
{
	public class TutorialPanel : SSingleton<TutorialPanel> 
	{
		public Sprite[] tutorials;
		public Image img;

		private int current;

		void Awake() 
		{
			_instance = this;
			transform.localPosition = Vector3.zero;
		}

		void Start() 
		{
			gameObject.SetActive(!UserData.Current.Tutorials [0]);
		}

		public void OnBtnNext()
		{
			if (++current >= tutorials.Length) {
				UserData.Current.Tutorials [0] = true;
				gameObject.SetActive(false);
			}
			else {
				img.overrideSprite = tutorials [current];
			}
		}

		public void OnBtnPrev()
		{
			// On the first slide, Prev only clamps the index and leaves the image unchanged.
			if (--current < 0) {
				current = 0;
			}
			else {
				img.overrideSprite = tutorials [current];
			}
		}

	}

}
