using UnityEngine;

namespace SoldeFen {
	public class BasePopup<T> : SSingleton<T> where T : BasePopup<T> {

		protected System.Action OnOK;
		protected System.Action OnCancel;

		public bool Visible {
			get {
				return gameObject.activeSelf;
			}
		}

		protected virtual void Awake()
		{
			// Sets the instance before hiding, so later calls can still find this inactive popup.
			_instance = this as T;
			gameObject.SetActive(false);
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			gameObject.SetActive(false);
		}

		public virtual void OnBtnOK()
		{
			// Taken and cleared first so it runs at most once.
			System.Action action = OnOK;
			OnOK = null;

			if (action != null)
				action();

			Close();
		}

		public virtual void OnBtnCancel()
		{
			Close();
		}
	}
}
