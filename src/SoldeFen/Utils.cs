namespace SoldeFen {
	public static class Utils {

		/// <summary>
		/// Shuffles the array in place (Fisher-Yates).
		/// </summary>
		public static void RandomizeBuiltinArray<T>(this T[] array)
		{
			for (int i = array.Length - 1; i > 0; --i) {
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = array[i];
				array[i] = array[j];
				array[j] = temp;
			}
		}
	}
}
