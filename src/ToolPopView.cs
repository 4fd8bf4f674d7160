/*
 * Popup view whose success check returns false unless a subclass overrides it.
 */
using UnityEngine;

public  class ToolPopView : PopView {

	public virtual bool isSuccess() {
		return false;
	}
}
