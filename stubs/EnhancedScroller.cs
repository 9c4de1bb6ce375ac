// Replacement for the EnhancedScroller asset, written from its callers: ReloadData recycles the
// cells, then asks the delegate for the count, sizes and cell views and lays them out top down.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		internal EnhancedScrollerCellView prefab;
	}

	public class EnhancedScroller : MonoBehaviour
	{
		readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();
		readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();

		public IEnhancedScrollerDelegate Delegate { get; set; }

		public void ReloadData()
		{
			foreach (EnhancedScrollerCellView cell in cells) {
				cell.gameObject.SetActive(false);
				recycled.Add(cell);
			}
			cells.Clear();
			if (Delegate == null)
				return;
			float y = 0f;
			// Every cell is made and placed here, unlike EnhancedScroller, which makes only the
			// cells in view and recycles the others while the list scrolls.
			for (int i = 0, count = Delegate.GetNumberOfCells(this); i < count; i++) {
				float size = Delegate.GetCellViewSize(this, i);
				EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
				cell.transform.SetParent(transform, false);
				((RectTransform)cell.transform).anchoredPosition = new Vector2(0f, -y);
				cell.gameObject.SetActive(true);
				cells.Add(cell);
				y += size;
			}
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView prefab)
		{
			EnhancedScrollerCellView cell = recycled.Find(c => c.prefab == prefab);
			if (cell != null) {
				recycled.Remove(cell);
				return cell;
			}
			cell = Instantiate(prefab, transform);
			cell.prefab = prefab;
			return cell;
		}
	}
}
