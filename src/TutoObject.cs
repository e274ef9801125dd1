/*
 * Shows a looping two-finger tutorial animation that removes itself once the game state reaches
 * Check or the player pinches. Enabling the object fades its canvas group in over 0.75 seconds. It
 * then starts a coroutine that moves two markers, flips two arrows and swaps the hand images,
 * restarting itself at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutoObject : MonoBehaviour
{
  [SerializeField] private ImageManager imageManager;
  [SerializeField] private RectTransform move1, move2, round1, round2;
  [SerializeField] private RectTransform arrow1, arrow2;
  [SerializeField] private GameObject[] hands;

  private void Start()
  {
    // Found by object name at start, so the scene needs an object named ImageManager carrying that
    // component.
    imageManager = GameObject.Find("ImageManager").GetComponent<ImageManager>();
  }

  private void Update()
  {
    if(imageManager.c_GameState == EGameState.Check)
    {
      Destroy(gameObject);
    }

    if (Input.touchCount == 2)
    {
      OnPinchZoom();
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

    // Any change in finger distance above 0.0015 between frames counts as a pinch. For example,
    // fingers 200 apart last frame and 210 apart now differ by 10, which removes the tutorial.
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
    move1.DOLocalMove(new Vector3(-58.5f, 148f, 0), 1f);
    move2.DOLocalMove(new Vector3(-58.5f, 148f, 0), 1.2f);
    yield return new WaitForSeconds(0.2f);
    // Both arrows turn 180 degrees twice per cycle, so each loop ends with them facing as they
    // began.
    arrow1.eulerAngles += new Vector3(0, 0, 180);
    arrow2.eulerAngles += new Vector3(0, 0, 180);
    hands[0].SetActive(true);
    hands[1].SetActive(false);
    yield return new WaitForSeconds(1.1f);
    move1.DOLocalMove(new Vector3(-106f, 109.5f, 0), 1f);
    move2.DOLocalMove(new Vector3(48f, 280f, 0), 1f);
    yield return new WaitForSeconds(0.3f);
    arrow1.eulerAngles += new Vector3(0, 0, 180);
    arrow2.eulerAngles += new Vector3(0, 0, 180);
    hands[0].SetActive(false);
    hands[1].SetActive(true);
    yield return new WaitForSeconds(1);
    // Restarts itself, so the cycle of about 2.6 seconds repeats until the object is destroyed.
    StartCoroutine(TutoAnimation());
  }
}
