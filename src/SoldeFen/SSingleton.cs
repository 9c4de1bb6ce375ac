using UnityEngine;

namespace SoldeFen {
	public class SSingleton<T> : MonoBehaviour where T : MonoBehaviour {

		protected static T _instance;

		/// <summary>
		/// The object in the scene, or a new one on its own GameObject when there is none.
		/// </summary>
		public static T Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<T>();
					if (_instance == null) {
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return _instance;
			}
		}
	}
}
