/*
 * Runs a horizontal paged scroll whose content is laid out by a GridLayoutGroup, with page n
 * resting at x = -n × (pageSize + spacing). SetFirstSetting must run first to cache the content,
 * the drag threshold and the cell sizes. Every move, whether dragged, tweened or instant, ends in
 * OnCompleteMovePage, which derives page_Idx from the content position again and recolours the
 * dots. OnCreateCompleteGridAndCell picks the opening page, with 25 stages to a page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PageScrollView : MonoBehaviour, IEndDragHandler {

	[SerializeField]
    private float ori_X;

    [SerializeField]
    private float pageSize;
    private int current_Level; 

	[SerializeField]
	private float spacing;
	
	public int page_Idx;
	
	private float minMove;
	public GameObject content;
	public GameObject pageDotGrid;
	public Transform effectParentTransform;

	private bool isMoving;

	public List<GameObject> pageList = new List<GameObject>();
	public List<GameObject> pageDotList = new List<GameObject>();

	public void SetFirstSetting() {
		// A drag must cover a fifth of the screen width to turn the page, e.g. 216 on a 1080-wide
		// screen.
		minMove = Screen.width / 5f;
		content = GetComponent<ScrollRect>().content.gameObject;
		ori_X = content.gameObject.transform.localPosition.x;
		pageSize = content.GetComponent<GridLayoutGroup>().cellSize.x;
		spacing = content.GetComponent<GridLayoutGroup>().spacing.x;
		page_Idx = (int)(ori_X / pageSize);
	}

	/// <summary>
	/// Drags are ignored while a tween runs. isMoving is cleared only in OnCompleteMovePage.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {

		if (isMoving) return;
		isMoving = true;
		float xValue = ori_X - content.transform.localPosition.x;
		// With ori_X -640, pageSize 600 and spacing 40, dragging content to -900 gives xValue 260;
		// that passes 216 and, unless page 1 is the last, tweens to -1280.
		if (Mathf.Abs(xValue) >= minMove && (xValue < 0 ? page_Idx > 0 : page_Idx < pageList.Count - 1)) {
			float moveValue;
			// Content dragged right of its rest point moves one page plus spacing right (the
			// previous page); otherwise it moves one page left. A shorter drag, or one past the
			// first or last page, snaps back.
			if (xValue < 0) {
				moveValue = ori_X + pageSize + spacing;
			} else {
				moveValue = ori_X - pageSize - spacing;
			}
			content.transform.DOLocalMoveX(moveValue, 0.3f).OnComplete(() => OnCompleteMovePage());
		} else {
			content.transform.DOLocalMoveX(ori_X, 0.3f).OnComplete(() => OnCompleteMovePage());
		}
	}

	public void OnCreateCompleteGridAndCell(int level) {

		current_Level = level;
		// Recoloured while IsBackFromGame is still set, so the stage animation plays here; the
		// later move recolours with the flag cleared and does not repeat it.
		DoChangePageDotColor(page_Idx);

        if (Singleton<GamePlayManager>.Instance.IsBackFromGame) {
            Singleton<GamePlayManager>.Instance.IsBackFromGame = false;

			if (Singleton<GamePlayManager>.Instance.is_play_check || Singleton<GamePlayManager>.Instance.is_play_star) {
				// Stages map to pages by (stage - 1) / 25: stage 25 is on page 0, stage 26 on page
				// 1.
				DoMovePageUseIdx((Singleton<GamePlayManager>.Instance.stage - 1) / 25);
			} else {
				if (Singleton<UserDataManager>.Instance.IsInClearData(current_Level, Singleton<GamePlayManager>.Instance.stage)) {
					// A cleared stage opens the next stage's page instead: cleared stage 25 gives
					// 25 / 25, page 1.
					DoMovePageUseIdx((Singleton<GamePlayManager>.Instance.stage) / 25);
				} else {
					DoMovePageUseIdx((Singleton<GamePlayManager>.Instance.stage - 1) / 25);
				}
			}
        } else {
            DoMovePageUseIdx(0);
        }
	}

	public void DoDestroyGridObject() {
		foreach (GameObject page in pageList) {
			GameObjectPool.Destroy(page);
		}
		foreach (GameObject pageDot in pageDotList) {
			GameObjectPool.Destroy(pageDot);
		}
		// Lists are emptied after pooling so the next build starts with no stale pages or dots.
		pageList.Clear();
		pageDotList.Clear();
	}

	/// <summary>
	/// The page comes from position: x = -1280 with pageSize 600 and spacing 40 gives 1280/640, page 2.
	/// </summary>
	private void OnCompleteMovePage() {
		ori_X = content.transform.localPosition.x;
		page_Idx = Mathf.Abs((int)(ori_X / (pageSize + spacing)));
		DoChangePageDotColor(page_Idx);
		isMoving = false;
	}

	private void DoChangePageDotColor(int idx) {
		for (int i=0;i < pageDotList.Count;i++) {
			if (idx == i) {
				pageDotList[i].GetComponent<Image>().color = SceneSingleton<StageSceneManager>.Instance.color_presets[current_Level + 4];
			} else {
				pageDotList[i].GetComponent<Image>().color = SceneSingleton<StageSceneManager>.Instance.color_presets[3];
			}
		}
		if (Singleton<GamePlayManager>.Instance.IsBackFromGame) {
			if (Singleton<GamePlayManager>.Instance.stage == 0) return;
			if (Singleton<GamePlayManager>.Instance.level != current_Level) return;
			// Runs only when returning from a stage of this level; the cell list is indexed by
			// stage - 1.
			SceneSingleton<StageSceneManager>.Instance.currentCellButtonList[Singleton<GamePlayManager>.Instance.stage - 1].DoPlayCheckAndStarAnimation(effectParentTransform);
		}
	}

	public void DoMovePageUseIdx(int page) {
        float moveValue = pageSize * page + page * spacing;
        content.transform.localPosition = new Vector3(-moveValue, content.transform.localPosition.y, content.transform.localPosition.z);
        OnCompleteMovePage();
	}
    public void DoMovePageUseIdxWithTween(int page) {
        // isMoving blocks drags until the tween's OnCompleteMovePage clears it.
        isMoving = true;
        float moveValue = pageSize * page + page * spacing;
        content.transform.DOLocalMoveX(-moveValue, 0.3f).OnComplete(() => OnCompleteMovePage());
	}
}
