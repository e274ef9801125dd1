/*
 * Shows a looping hand animation that teaches a drag. It removes itself when the game state
 * reaches Check, on a two-finger pinch, or when a drag longer than 100 pixels is released. Update
 * tracks a press, drag and release through dStatus using mouse input, and skips that tracking in
 * frames with two touches. Enabling the object fades its canvas group in, then loops a coroutine
 * that moves the hand up, down and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutoObject2 : MonoBehaviour
{
  [SerializeField] private ImageManager imageManager;
  [SerializeField] private RectTransform handObject;
  private EDragStatus dStatus;
  private Vector3 originPosition, touchedPosition;
  private bool successMove;

  private void Start()
  {
    imageManager = GameObject.Find("ImageManager").GetComponent<ImageManager>();
    successMove = false;
  }

  private void Update()
  {
    if (imageManager.c_GameState == EGameState.Check)
    {
      Destroy(gameObject);
    }

    if (Input.touchCount == 2)
    {
      OnPinchZoom();
      // Mouse tracking is skipped while two fingers are down.
      return;
    }

    // A new press is taken only when no press or drag is in progress.
    if (dStatus != EDragStatus.Touched && dStatus != EDragStatus.Pinched && dStatus != EDragStatus.Drag)
    {
      if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
      {
        OnTouchBegan();
      }
    }
    if (dStatus == EDragStatus.Touched || dStatus == EDragStatus.Drag)
    {
      // Dragging follows the left button only, while either button can start or end the press.
      if (Input.GetMouseButton(0))
      {
        OnDrag();
      }
    }
    if (dStatus == EDragStatus.Touched || dStatus == EDragStatus.Drag)
    {
      if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
      {
        OnTouchEnded();
      }
    }
  }

  void OnTouchBegan()
  {
    dStatus = EDragStatus.Touched;
    originPosition = touchedPosition = Input.mousePosition;
  }

  void OnDrag()
  {
    touchedPosition = Input.mousePosition;

    // Moving more than 100 pixels from the press point marks a drag: pressing at (0, 0) and moving
    // to (0, 120) gives 120 and switches to Drag. The origin then moves to the current point.
    if ((touchedPosition - originPosition).magnitude > 100f)
    {
      dStatus = EDragStatus.Drag;
      originPosition = touchedPosition;
      successMove = true;
    }
  }

  void OnTouchEnded()
  {
    touchedPosition = Input.mousePosition;

    // A release that never crossed the drag distance just ends the press and keeps the tutorial.
    if (dStatus == EDragStatus.Drag)
    {
      dStatus = EDragStatus.TouchEnded;
      if (successMove)
      {
        Destroy(gameObject);
      }
    }
    else
    {
      dStatus = EDragStatus.TouchEnded;
      return;
    }
  }

  void OnPinchZoom()
  {
    //  두 손가락으로 터치
    Touch pinchAction1 = Input.GetTouch(0);
    Touch pinchAction2 = Input.GetTouch(1);

    Vector2 prePosOneFinger = pinchAction1.position - pinchAction1.deltaPosition;
    Vector2 prePosOtherFinger = pinchAction2.position - pinchAction2.deltaPosition;

    float preTouchDeltaMag = (prePosOneFinger - prePosOtherFinger).magnitude;
    float touchDeltaMag = (pinchAction1.position - pinchAction2.position).magnitude;

    if (Mathf.Abs(preTouchDeltaMag - touchDeltaMag) > 0.0015f)
    {
      Destroy(gameObject);
    }
  }

  private void OnEnable()
  {
    GetComponent<CanvasGroup>().alpha = 0;
    GetComponent<CanvasGroup>().DOFade(1, 0.75f).OnComplete(() => { StartCoroutine(TutoAnimation()); });
  }

  IEnumerator TutoAnimation()
  {
    handObject.DOLocalMove(new Vector3(0, 200f, 0), 0.5f);
    yield return new WaitForSeconds(0.6f);
    handObject.DOLocalMove(new Vector3(0, -200f, 0), 1f);
    yield return new WaitForSeconds(1.1f);
    handObject.DOLocalMove(new Vector3(0, 0, 0), 0.5f);
    yield return new WaitForSeconds(0.5f);
    // One cycle waits about 2.2 seconds in total before restarting.
    StartCoroutine(TutoAnimation());
  }
}
