/*
 * Tweens the linked scroll view to this dot's page when clicked.
 */
using UnityEngine;

public class PageDotButton : MonoBehaviour {
	
	public int page;
	public PageScrollView scrollview;

	public void OnClickedPageDotButton() {
		scrollview.DoMovePageUseIdxWithTween(page);
	}

}
