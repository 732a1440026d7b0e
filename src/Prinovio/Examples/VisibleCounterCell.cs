/*
 * A table cell that labels its row and shows how many times it has been told it became visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

namespace Prinovio.Examples
{
	public class VisibleCounterCell : TableViewCell
	{
		public Text m_rowNumberText;
		public Text m_visibleCountText;

		/// <summary>
		/// SetRowNumber never resets this, so the count keeps growing across every row this cell
		/// instance shows.
		/// </summary>
		private int m_numTimesBecameVisible;

		public void SetRowNumber(int rowNumber)
		{
			m_rowNumberText.text = "Row " + rowNumber.ToString ();
		}

		public void NotifyBecameVisible()
		{
			m_numTimesBecameVisible++;
			m_visibleCountText.text = "# rows this cell showed : " + m_numTimesBecameVisible.ToString ();
		}
	}
}
