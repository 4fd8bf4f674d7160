/*
 * Interface for components that can show a page chosen by an integer index.
 */
using UnityEngine.UI;

namespace UnityEngine.UI {
	public interface IPage {
		void ShowPage (int index);
	}
}
