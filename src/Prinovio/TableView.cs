/*
 * Lays out the data source's rows as cells stacked downward, one after another. ReloadData first
 * puts every shown cell into the reuse pool and only then asks for each row's cell. So a data
 * source that calls GetReusableCell inside GetCellForRowInTableView gets back cells from the
 * previous reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Prinovio
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView(TableView tableView);
		float GetHeightForRowInTableView(TableView tableView, int row);
		TableViewCell GetCellForRowInTableView(TableView tableView, int row);
	}

	/// <summary>
	/// A vertical list of the data source's cells, stacked by their heights in the scroll view's
	/// content. Cells taken off by a reload wait, inactive, to be reused.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class TableView : MonoBehaviour
	{
		public ITableViewDataSource dataSource;

		private List<TableViewCell> m_visibleCells = new List<TableViewCell>();
		private List<TableViewCell> m_reusableCells = new List<TableViewCell>();

		public void ReloadData()
		{
			foreach (TableViewCell cell in m_visibleCells)
			{
				cell.gameObject.SetActive(false);
				m_reusableCells.Add(cell);
			}
			m_visibleCells.Clear();

			RectTransform content = GetComponent<ScrollRect>().content;
			int rows = dataSource.GetNumberOfRowsForTableView(this);
			float top = 0;
			for (int row = 0; row < rows; row++)
			{
				float height = dataSource.GetHeightForRowInTableView(this, row);
				TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
				cell.transform.SetParent(content, false);
				// Each cell sits at minus the summed heights of the rows above it. For example,
				// heights of 80 and 80 put row 2 at y = -160.
				cell.transform.localPosition = new Vector3(0, -top, 0);
				cell.gameObject.SetActive(true);
				m_visibleCells.Add(cell);
				top += height;
			}
		}

		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			TableViewCell cell = m_reusableCells.Find(c => c.reuseIdentifier == reuseIdentifier);
			if (cell != null)
			{
				// The found cell leaves the pool, so the same cell cannot be handed out twice. No
				// match gives null.
				m_reusableCells.Remove(cell);
			}
			return cell;
		}
	}
}
