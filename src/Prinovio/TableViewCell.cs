/*
 * A base cell component whose reuse identifier defaults to its runtime class name.
 */
using UnityEngine;

namespace Prinovio
{
	public class TableViewCell : MonoBehaviour
	{
		public virtual string reuseIdentifier {
			get { return GetType().Name; }
		}
	}
}
