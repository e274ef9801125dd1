/*
 * Runs one round of a size-matching puzzle: a target sprite is shown at a random scale (and, at
 * higher difficulty, a random position and angle), then hidden while the player resizes a copy by
 * dragging or pinching. SetGame prepares a round and starts the StartGame countdown coroutine,
 * which switches the state to Play. The submit button moves to Check, scores the size ratio with
 * DoCalculatePercent, saves clear and star progress, and runs the SubmitProgress animation. From
 * Check the player can retry, possibly after an ad whose finish notification restarts the round,
 * or move to the next stage. c_GameState gates input and buttons across these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

public class ImageManager : MonoBehaviour
{
    /// <summary>
    /// Ready during the countdown, Play while the player may resize and submit, Check after
    /// submission; the retry and next buttons and the confetti loop act only in Check.
    /// </summary>
    public EGameState c_GameState;
    [SerializeField]
    private SpriteAtlas UI_atlas;

            
    /// <summary>
    /// Counts down from settingCountdownValue by one per second inside StartGame.
    /// </summary>
    private float countdownValue;
    /// <summary>
    /// Set by SetGame for HARD; when true the target gets a random offset that SubmitProgress later
    /// animates back to the centre.
    /// </summary>
    private bool isPositionMode;
    /// <summary>
    /// Set by SetGame for NORMAL and HARD; when true the target gets a random angle that
    /// SubmitProgress later turns back to zero.
    /// </summary>
    private bool isRotateMode;
    private float c_AccuracyValue;
    /// <summary>
    /// Set by the retry button so the tutorial prefab is not created again on a replayed first
    /// stage.
    /// </summary>
    private bool isRetry;
    /// <summary>
    /// True when the main camera aspect is exactly 0.75; it shrinks the UI in Start and lowers the
    /// random size range in SetGame.
    /// </summary>
    private bool isPad;

    /// <summary>
    /// Overwritten by SetGame from the difficulty level, so the inspector value only matters before
    /// the first SetGame.
    /// </summary>
    [SerializeField]
    public float settingCountdownValue = 3.0f;

    [SerializeField]
    private Text countdownText;
    [SerializeField]
    private Text accuracyText;

    [SerializeField]
    private SpriteRenderer originalSprite;
    [SerializeField]
    private SpriteRenderer dotLineSprite;
    [SerializeField]
    private SpriteRenderer playerSprite;

    [SerializeField]
    private Image backgrounGridSprite;

    [SerializeField]
    private Button submitButton;
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private GameObject resultButtons;
    [SerializeField]
    private GameObject nextButtons;

    [SerializeField]
    private GameObject accuracySlider;
    [SerializeField]
    private Image checkImage;
    [SerializeField]
    private Image starImage;
    [SerializeField]
    private Text adjustInfoText;
    [SerializeField]
    private Text accuracyInfoText;

    [SerializeField]
    private GameObject confettiPrefab;

    [SerializeField]
    private GameObject tutoObjectPrefab;

    [SerializeField]
    private float StandardSize = 400.0f;
    /// <summary>
    /// Indexed 0 to 5 below: 0 to 2 are the starting colours of the target, dot line and player
    /// sprites, 4 fills the target on submit, 5 tints the dot line while it grows, 3 tints it once
    /// the slider drops below perfectCut.
    /// </summary>
    [SerializeField]
    private Color[] StartColor = new Color[3];

    /// <summary>
    /// Scores at or above this count as a clear; scores strictly above perfectCut also earn a star.
    /// </summary>
    private float successCut = 90.0f;
    private float perfectCut = 99.0f;

    void Start()
    {
        // Subscribes to the ad-finished message so a retry that shows an ad can restart the round
        // when the ad ends; OnDestroy removes this observer.
        NotificationCenter sceneNotificationCenter = SceneSingleton<NotificationCenter>.Instance;
            if (sceneNotificationCenter != null)
                sceneNotificationCenter.AddObserver(new NotificationCenter.Observer(On_AdsManager_Ads_WatchFinished), Message.AdsManager_Ads_WatchFinished);

        Debug.Log(UnityEngine.Camera.main.aspect == 0.75f);

        // An exact 3:4 aspect shrinks the slider, countdown, submit and result buttons to 70% and
        // shifts them so they fit that screen.
        if (UnityEngine.Camera.main.aspect == 0.75f)
        {
            isPad = true;
            accuracySlider.transform.localScale = Vector3.one * 0.7f;
            accuracySlider.transform.localPosition += new Vector3(0f, 123f, 0);
            countdownText.transform.localScale = Vector3.one * 0.7f;
            countdownText.transform.localPosition += new Vector3(0f, 64f, 0);

            submitButton.transform.localScale = Vector3.one * 0.7f;
            submitButton.transform.localPosition += new Vector3(0, -70, 0);
            resultButtons.transform.localScale = Vector3.one * 0.7f;
            resultButtons.transform.localPosition += new Vector3(0, -70, 0);
        }


        // Sound and option data are loaded only if no earlier scene has loaded them.
        if (Singleton<SoundManager>.Instance.isLoadEnd == false)
        {
            Singleton<SoundManager>.Instance.LoadSoundData();
        }
        if (Singleton<OptionManager>.Instance.isLoadEnd == false)
        {
            Singleton<OptionManager>.Instance.LoadOptionData();
        }
        // Seeds Unity's generator from the clock so each launch draws different sizes, positions
        // and angles.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        SetGame();
    }

    private void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(On_AdsManager_Ads_WatchFinished));

    }

    private bool IsOverUI()
    {
        //터치가 UI부분에 눌리면 true, 아니면 false 리턴
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Drag state shared by Update and the touch handlers; a new touch is only accepted when it is
    /// not Touched, Pinched or Drag.
    /// </summary>
    private EDragStatus dStatus;

    /// <summary>
    /// Screen position of the last applied drag step; OnDrag moves it forward each frame so each
    /// step uses only that frame's movement.
    /// </summary>
    private Vector3 originPosition;
    private Vector3 touchedPosition;

    /// <summary>
    /// Two fingers go to pinch zoom; otherwise the mouse or single-touch events run in the order
    /// begin, drag, end within one frame, each guarded by dStatus.
    /// </summary>
    void Update()
    {
        if (Input.touchCount == 2)
        {
            OnPinchZoom();
        }
        else
        {
            if ((dStatus != EDragStatus.Touched) && (dStatus != EDragStatus.Pinched) && (dStatus != EDragStatus.Drag))
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    if(IsOverUI() == false)
                        OnTouchBegan();
                }
            }

            if ((dStatus == EDragStatus.Touched) || (dStatus == EDragStatus.Drag))
            {
                if (Input.GetMouseButton(0))
                {
                    OnDrag();
                }
            }

            if ((dStatus == EDragStatus.Touched) || (dStatus == EDragStatus.Drag))
            {
                if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                {
                    OnTouchEnded();
                }
            }
        }
    }

    private void OnPinchZoom()
    {
        if (c_GameState != EGameState.Play)
        {
            return;
        }

        if (submitButton.gameObject.activeInHierarchy == false)
        {
            submitButton.gameObject.SetActive(true);
        }

        Touch firstTouch = Input.GetTouch(0);
        Touch SecondTouch = Input.GetTouch(1);

        // Subtracting deltaPosition rebuilds each finger's position from the previous frame, so
        // the change in finger spacing can be measured.
        Vector2 prevTouch_1 = firstTouch.position - firstTouch.deltaPosition;
        Vector2 prevTouch_2 = SecondTouch.position - SecondTouch.deltaPosition;

        float prevTouchDeltaPosition = (prevTouch_1 - prevTouch_2).magnitude;
        float touchDeltaPosition = (firstTouch.position - SecondTouch.position).magnitude;

        // Positive when the fingers move together. Spreading them 40 pixels gives -40, and the
        // scale grows by 40 / 200 = 0.2 on both axes.
        float zoomModifier = prevTouchDeltaPosition - touchDeltaPosition;

        Vector3 zoomLocalscale = playerSprite.transform.localScale - new Vector3(zoomModifier / 200.0f,
                                                     zoomModifier / 200.0f, 0);

        // A shrink past zero is clamped to zero scale instead of flipping the sprite.
        if (zoomLocalscale.x <= 0)
        {
            zoomLocalscale = Vector3.zero;
        }
        playerSprite.transform.localScale = zoomLocalscale;
    }

    private void OnTouchBegan()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            Debug.Log("something is hit!!" + hit.collider.gameObject.name);
        }
        
        // Records the start point; OnDrag compares later positions against it.
        dStatus = EDragStatus.Touched;

        originPosition = touchedPosition = Input.mousePosition;
    }

    private void OnDrag()
    {
        touchedPosition = Input.mousePosition;

        Vector3 directionOfDrag = touchedPosition - originPosition;

        // Movement under 20 pixels is ignored until a drag has begun, so a tap does not resize.
        // Once in Drag, every frame's movement applies.
        if ((directionOfDrag.magnitude > 20.0f) || (dStatus == EDragStatus.Drag))
        {
            // Outside Play the state never becomes Drag, so each frame of such a drag returns
            // here.
            if (c_GameState != EGameState.Play)
            {
                return;
            }

            if (submitButton.gameObject.activeInHierarchy == false)
            {
                submitButton.gameObject.SetActive(true);
            }

            dStatus = EDragStatus.Drag;
            originPosition = touchedPosition;

            // Screen y grows upward, so dragging up 100 pixels gives -100, and the scale grows by
            // 100 / 200 = 0.5.
            float dragValue = directionOfDrag.y * -1.0f;

            Vector3 dragY = playerSprite.transform.localScale - new Vector3(dragValue / 200.0f,
                                                                        dragValue / 200.0f, 0);
            if (dragY.x <= 0)
            {
                dragY = Vector3.zero;
            }
            playerSprite.transform.localScale = dragY;
        }
    }
    
    private void OnTouchEnded()
    {
        touchedPosition = Input.mousePosition;

        dStatus = EDragStatus.TouchEnded;
    }

    /// <summary>
    /// Returns how close b is to a as a whole percent from 0 to 100, with overshoot and undershoot
    /// penalised alike. a = 4, b = 3 gives 0.75, so 75. a = 2, b = 2.5 gives 1.25, reflected to
    /// 0.75, so 75. A ratio of 2.5 reflects to -0.5, which falls under 0.01 and becomes 0.
    /// </summary>
    private float DoCalculatePercent(float a, float b)
    {
        float percentValue = b / a;

        if (percentValue > 1.0f)
        {
            percentValue = 1.0f + (1.0f - percentValue);
        }

        if (percentValue < 0.01f)
        {
            percentValue = 0.0f;
        }
        // CeilToInt rounds up, so any value above 99 becomes 100. A score then only passes the
        // strict perfectCut test at 100.
        percentValue = Mathf.CeilToInt( percentValue * 100.0f);
        return percentValue;
    }


    /// <summary>
    /// Resets the state to Ready, reads level and stage from GamePlayManager, and picks the
    /// difficulty flags and target transform. It hides the player and result UI, then hands over to
    /// the StartGame coroutine.
    /// </summary>
    public void SetGame()
    {
        c_GameState = EGameState.Ready;
        backButton.SetActive(true);

        string levelValueString = Singleton<GamePlayManager>.Instance.LevelStr;
        // Stage numbers are stored from 1 while sprite files are numbered from 0, hence the minus
        // one.
        int stageValue = Singleton<GamePlayManager>.Instance.stage - 1;

        // Higher levels get a shorter countdown; HARD then adds half a second.
        settingCountdownValue = 3 - Singleton<GamePlayManager>.Instance.level;
        switch (Singleton<GamePlayManager>.Instance.level)
        {
            case (int)Define.EDifficultyLevel.EASY:
                perfectCut = 99.0f;
                break;
            case (int)Define.EDifficultyLevel.NORMAL:
                perfectCut = 99.0f;
                isRotateMode = true;
                backgrounGridSprite.sprite = UI_atlas.GetSprite("grid02");
                break;
            case (int)Define.EDifficultyLevel.HARD:
                settingCountdownValue += 0.5f;
                perfectCut = 99.0f;
                isRotateMode = true;
                isPositionMode = true;
                backgrounGridSprite.gameObject.SetActive(false);
                break;
        }

        // Places the star marker at perfectCut along a slider centred on its origin. With a
        // 600-unit-wide slider and a perfectCut of 99, it sits at 300 × (1.98 − 1) = 294 right of
        // centre.
        float percentBarSliderValue = accuracySlider.GetComponent<RectTransform>().sizeDelta.x / 2.0f *
                                    ((2.0f * perfectCut) / 100.0f - 1.0f);
        starImage.rectTransform.localPosition = new Vector3(percentBarSliderValue,
            starImage.rectTransform.localPosition.y, starImage.rectTransform.localPosition.z);

        // Builds resource paths such as "SVG/<level>/<level>_<n>" for the filled shape and
        // "SVG/<level>/<level>_Dot_<n>" for its dotted outline.
        string spriteFullPathValue = string.Format("SVG/{0}/{1}_{2}", levelValueString, levelValueString, stageValue);
        string dotSpriteFullPathValue = string.Format("SVG/{0}/{1}_Dot_{2}", levelValueString, levelValueString, stageValue);

        Sprite spriteValue = Resources.Load<Sprite>(spriteFullPathValue);
        Sprite dotSpriteValue = Resources.Load<Sprite>(dotSpriteFullPathValue);

        originalSprite.sprite = spriteValue;
        dotLineSprite.sprite = dotSpriteValue;
        playerSprite.sprite = spriteValue;

        // Player drawn above the target until submission, when the sorting order may be swapped.
        originalSprite.sortingOrder = 5;
        playerSprite.sortingOrder = 10;

        originalSprite.material.color = StartColor[0];
        dotLineSprite.material.color = StartColor[1];
        playerSprite.material.color = StartColor[2];

        Debug.Log(originalSprite.size);


        // 랜덤 사이즈 지정
        float randomSizeMax = 5.0f;
        // Scales the vertical position range in position mode.
        float positionYScale = 0.9f;
        if (isPad == true)
        {
            randomSizeMax = 3f;
            positionYScale = 0.9f;
        }

        // In rotate mode the range is replaced below, so the 3:4 screen limit only affects EASY.
        float randomSizeValue = UnityEngine.Random.Range(1.0f, randomSizeMax);

        if (isRotateMode == true)
        {
            if (isPositionMode == true)
            {
                randomSizeValue = UnityEngine.Random.Range(1.0f, 3.5f);
            }
            else
            {
                randomSizeValue = UnityEngine.Random.Range(1.0f, 4.0f);
            }
        }
        // Rounds the scale to one decimal place, so 2.37 becomes 2.4.
        randomSizeValue = Mathf.Round(randomSizeValue * 10.0f) * 0.1f;
        // The first EASY stage always uses scale 4 so the tutorial round is the same each time.
        if ((Singleton<GamePlayManager>.Instance.level == (int)Define.EDifficultyLevel.EASY) &&
            ((Singleton<GamePlayManager>.Instance.stage - 1) == 0))
        {
            randomSizeValue = 4.0f;
        }
        originalSprite.transform.localScale = Vector3.one * randomSizeValue;
        dotLineSprite.transform.localScale = Vector3.one * randomSizeValue;

        // 위치 무작위 지정
        if (isPositionMode == true)
        {
            // For scales of 2 or more, the x range shrinks as the scale grows. With size (1, 2)
            // and scale 2.5, x ranges over ±4 / 1.5 ≈ ±2.67 and y over ±3.6.
            Vector2 spriteSize = originalSprite.size * 2.0f;
            if (randomSizeValue >= 2.0f)
            {
                float largerSpriteSide = spriteSize.x > spriteSize.y ? spriteSize.x : spriteSize.y;
                spriteSize = new Vector2(largerSpriteSide / (randomSizeValue * 0.6f), spriteSize.y * positionYScale);
            }

            float randomXPos = UnityEngine.Random.Range(-spriteSize.x, spriteSize.x);
            float randomYPos = UnityEngine.Random.Range(-spriteSize.y, spriteSize.y);

            originalSprite.transform.localPosition = new Vector3(randomXPos, randomYPos, 0f);
        }

        // 각도 무작위 설정
        if (isRotateMode == true)
        {
            float randomDegree = 45.0f;
            // An angle between 45 and 315 degrees keeps the target at least 45 degrees away from
            // upright in either direction.
            float randomRotateValue = UnityEngine.Random.Range(randomDegree, 360.0f - randomDegree);

            originalSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, randomRotateValue);
        }

        // Only the target is visible during the countdown; the player sprite, dot line and buttons
        // appear later.
        originalSprite.gameObject.SetActive(true);
        dotLineSprite.gameObject.SetActive(false);
        playerSprite.gameObject.SetActive(false);
        submitButton.gameObject.SetActive(false);
        resultButtons.SetActive(false);

        ChangeProgressimageText(0.0f);
        accuracySlider.SetActive(false);

        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Shows one number per second, then hides the target (except on the first EASY stage, where it
    /// stays as a guide). It gives the player sprite its own random start scale and switches to
    /// Play last, so input is ignored until then.
    /// </summary>
    private IEnumerator StartGame()
    {
        countdownValue = settingCountdownValue;
        countdownText.text = countdownValue.ToString();
        countdownText.gameObject.SetActive(true);

        // A start of 2.5 shows 2, 1 and 0 before the value drops below zero, so three ticks play
        // either way.
        while (countdownValue > 0.0f)
        {
            countdownText.text = string.Format("{0}", (int)countdownValue);
            Singleton<SoundManager>.Instance.OnPlaySFX(5);
            yield return new WaitForSeconds(1.0f);
            countdownValue--;
        }

        Singleton<SoundManager>.Instance.OnPlaySFX(6);
        countdownText.gameObject.SetActive(false);

        if((Singleton<GamePlayManager>.Instance.level == (int)Define.EDifficultyLevel.EASY) &&
            ((Singleton<GamePlayManager>.Instance.stage -1 )== 0))
        {
            if(isRetry == false)
                GameObject.Instantiate(tutoObjectPrefab, GameObject.Find("Canvas").transform);
        }

        // Waits one frame before showing the submit button and player sprite.
        yield return null;
        submitButton.gameObject.SetActive(true);
        if ((Singleton<GamePlayManager>.Instance.level != (int)Define.EDifficultyLevel.EASY) ||
            ((Singleton<GamePlayManager>.Instance.stage - 1) != 0))
        {
            originalSprite.gameObject.SetActive(false);
        }

        // Random start scale for the player sprite; on the first EASY stage it is fixed at 2, half
        // the target's fixed 4.
        float randomSizeValue = UnityEngine.Random.Range(0.25f, 5.0f);
        if ((Singleton<GamePlayManager>.Instance.level == (int)Define.EDifficultyLevel.EASY) &&
            ((Singleton<GamePlayManager>.Instance.stage - 1) == 0))
        {
            randomSizeValue = 2.0f;
        }

        playerSprite.transform.localScale = Vector3.one * randomSizeValue;
        playerSprite.gameObject.SetActive(true);

        accuracyText.text = string.Format("{0}%", 0);
        accuracySlider.GetComponent<Slider>().value = 0f;
        accuracySlider.GetComponent<CanvasGroup>().alpha = 0.35f;
        adjustInfoText.gameObject.SetActive(true);
        accuracySlider.SetActive(true);

        c_GameState = EGameState.Play;
    }

    // 결과 확인하기 버튼
    public void OnClickedSubmitButton()
    {
        // Ignores presses outside Play, so a second press during the result animation does
        // nothing.
        if (c_GameState != EGameState.Play)
        {
            return;
        }
        c_GameState = EGameState.Check;
        // Scoring and saving happen before any animation, using the scales as they were at
        // submission.
        CheckAndSaveResult();
        adjustInfoText.gameObject.SetActive(false);
        backButton.SetActive(false);
        submitButton.gameObject.SetActive(false);

        // 크기 비교 후 레이어 순서 조정
        if (originalSprite.transform.localScale.x < playerSprite.transform.localScale.x)
        {
            originalSprite.sortingOrder = 10;
            playerSprite.sortingOrder = 5;
        }

        // 원본 이미지 칼라 채우기
        originalSprite.material.color = StartColor[4];
        originalSprite.gameObject.SetActive(true);

        StartCoroutine(SubmitProgress());
    }

    /// <summary>
    /// Scores the player scale against the target scale and reports success, perfect or failure to
    /// event tracking. The first-clear and first-star flags are set by checking the saved data
    /// before SaveClearData or SaveStarData writes to it.
    /// </summary>
    private void CheckAndSaveResult()
    {
        float valueForStar = DoCalculatePercent(originalSprite.transform.localScale.x, playerSprite.transform.localScale.x);

        if (valueForStar >= successCut)
        {
            SceneSingleton<EventTrackingManager>.Instance.GameSuccess(Singleton<GamePlayManager>.Instance.level, Singleton<GamePlayManager>.Instance.stage - 1);

            if (Singleton<UserDataManager>.Instance.IsInClearData(
                Singleton<GamePlayManager>.Instance.level,
                Singleton<GamePlayManager>.Instance.stage
                ) == false)
            {
                Singleton<GamePlayManager>.Instance.is_play_check = true;
            }
            Singleton<UserDataManager>.Instance.SaveClearData();
            if (valueForStar > perfectCut)
            {
                SceneSingleton<EventTrackingManager>.Instance.GamePerfect(Singleton<GamePlayManager>.Instance.level, Singleton<GamePlayManager>.Instance.stage - 1);
                if (Singleton<UserDataManager>.Instance.IsInStarData(
                    Singleton<GamePlayManager>.Instance.level,
                    Singleton<GamePlayManager>.Instance.stage
                    ) == false)
                {
                    Singleton<GamePlayManager>.Instance.is_play_star = true;
                }
                Singleton<UserDataManager>.Instance.SaveStarData();
            }
        }
        else
        {
            SceneSingleton<EventTrackingManager>.Instance.GameFail(Singleton<GamePlayManager>.Instance.level, Singleton<GamePlayManager>.Instance.stage - 1);
        }
    }

    /// <summary>
    /// Fades in the slider, then moves and unrotates the target back to the centre where it
    /// applies. It grows the dot line to the player's size while the slider runs to 100. It then
    /// shrinks or grows the dot line to the target's size while the slider settles on the real
    /// score, and finally plays the result feedback.
    /// </summary>
    private IEnumerator SubmitProgress()
    {
        accuracySlider.GetComponent<CanvasGroup>().DOFade(1.0f, 0.7f);
        // 1단계 Slider 채우기
        yield return new WaitForSeconds(0.7f);

        // 2단계 위치 이동
        if (isPositionMode == true)
        {
            originalSprite.transform.DOLocalMove(Vector3.zero, 0.7f);
            yield return new WaitForSeconds(0.7f);
        }

        if (isRotateMode == true)
        {
            originalSprite.transform.DOLocalRotate(Vector3.zero, 0.7f);
            yield return new WaitForSeconds(0.7f);
        }


        // 3단계 크기 일치
        dotLineSprite.material.color = StartColor[5];
        dotLineSprite.transform.localScale = Vector3.zero;
        dotLineSprite.gameObject.SetActive(true);
        bool isSizing = true;
        dotLineSprite.transform.DOScale(playerSprite.transform.localScale, 1.0f);

        // The tween's OnComplete clears isSizing, and the loop below polls the slider each frame
        // until then.
        accuracySlider.GetComponent<Slider>().DOValue(100.0f, 1.0f).OnComplete(delegate ()
        {
            isSizing = false;
        });

        while (isSizing == true)
        {
            float progress_Percent = accuracySlider.GetComponent<Slider>().value;
            // Rounds up to one decimal place, so 42.31 becomes 42.4. The text shows only the whole
            // part.
            progress_Percent = Mathf.Ceil(progress_Percent * 10f) * 0.1f;
            ChangeProgressimageText(progress_Percent);
            accuracyText.text = string.Format("{0:}%", (int)progress_Percent);
            Singleton<SoundManager>.Instance.OnPlaySFXinNosound(4);
            yield return null;
        }


        // 잠시 일시정지 후 4단계로 이동
        yield return new WaitForSeconds(0.3f);

        isSizing = true;
        dotLineSprite.transform.DOScale(originalSprite.transform.localScale, 1.0f);
        // Recomputes the same score as CheckAndSaveResult, from unchanged scales.
        float progress_Percent_End = DoCalculatePercent(originalSprite.transform.localScale.x, playerSprite.transform.localScale.x);
        accuracySlider.GetComponent<Slider>().DOValue(progress_Percent_End, 1.0f).OnComplete(delegate ()
        {
            isSizing = false;
        });

        while (isSizing == true)
        {
            float progress_Percent = accuracySlider.GetComponent<Slider>().value;
            // The slider falls from 100 toward the score, so the dot line changes colour as soon
            // as it passes below perfectCut.
            if (progress_Percent < perfectCut)
            {
                dotLineSprite.material.color = StartColor[3];
            }
            ChangeProgressimageText(progress_Percent);
            accuracyText.text = string.Format("{0}%", (int)progress_Percent);
            Singleton<SoundManager>.Instance.OnPlaySFXinNosound(4);
            yield return null;
        }

        // Applies the icons for the exact final score, since the last polled frame can stop before
        // the tween's end value.
        ChangeProgressimageText(progress_Percent_End);

        // Captures the result screen for the share button before the result sounds and confetti.
        SceneSingleton<NativeShareManager>.Instance.MakeScreenshot();

        if (progress_Percent_End > perfectCut)
        {
            Singleton<SoundManager>.Instance.OnPlaySFX(3);
            accuracyInfoText.text = Singleton<OptionManager>.Instance.GetValueInLocalizationData("amazing");
            Singleton<OptionManager>.Instance.DoVibeDevice();
        }
        else if (progress_Percent_End >= successCut)
        {
            Singleton<SoundManager>.Instance.OnPlaySFX(2);
            accuracyInfoText.text = Singleton<OptionManager>.Instance.GetValueInLocalizationData("wow");
        }
        else if (progress_Percent_End < successCut)
        {
            Singleton<SoundManager>.Instance.OnPlaySFX(7);
        }

        // Confetti starts only after the frame has finished rendering.
        yield return new WaitForEndOfFrame();
        if (progress_Percent_End > perfectCut)
        {
            StartCoroutine(CreateConfettiEffect());
        }

        resultButtons.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the check and star icons for three tiers: above perfectCut, at least successCut, and
    /// below. The info text is cleared only in the lowest tier.
    /// </summary>
    private void ChangeProgressimageText(float accuracy)
    {
        if (accuracy > perfectCut)
        {
            checkImage.sprite = UI_atlas.GetSprite("icon_check02");
            starImage.sprite = UI_atlas.GetSprite("icon_star");
        }
        else if (accuracy >= successCut)
        {
            checkImage.sprite = UI_atlas.GetSprite("icon_check02");
            starImage.sprite = UI_atlas.GetSprite("icon_star 1");
        }
        else
        {
            checkImage.sprite = UI_atlas.GetSprite("icon_check");
            starImage.sprite = UI_atlas.GetSprite("icon_star 1");
            accuracyInfoText.text = "";
        }
    }

    /// <summary>
    /// Spawns one confetti burst at a random spot, then restarts itself after 0.75 to 1.25 seconds
    /// for as long as the state stays Check. With an orthographic size of 5, x falls in ±1.65 and y
    /// between −3 and 4.25.
    /// </summary>
    private IEnumerator CreateConfettiEffect()
    {
        float orthographicSizeValue = Camera.main.orthographicSize;
        float randomX = UnityEngine.Random.Range(-orthographicSizeValue * 0.33f, orthographicSizeValue * 0.33f);
        float randomY = UnityEngine.Random.Range(-orthographicSizeValue * 0.6f, orthographicSizeValue * 0.85f);

        GameObjectPool.Instantiate(confettiPrefab, new Vector3(randomX, randomY, 0), new Quaternion(0, 0, 0, 0));
        float randomIntervalTime = UnityEngine.Random.Range(0.75f, 1.25f);

        yield return new WaitForSeconds(randomIntervalTime);
        if (c_GameState == EGameState.Check)
        {
            StartCoroutine(CreateConfettiEffect());
        }
    }

    // 다시하기 버튼
    public void OnClickedResetButton()
    {
        if (c_GameState != EGameState.Check)
        {
            return;
        }

        // Ignored outside Check. If an ad is ready it is shown and the round restarts from
        // On_AdsManager_Ads_WatchFinished. Otherwise the ad is requested and the round restarts at
        // once.
        SceneSingleton<EventTrackingManager>.Instance.GameRetry(Singleton<GamePlayManager>.Instance.level, Singleton<GamePlayManager>.Instance.stage - 1);
        isRetry = true;
        if (AdsManager.Instance.IsReady("GameStart"))
            AdsManager.Instance.ShowAds("GameStart");
        else
        {
            AdsManager.Instance.LoadAd("GameStart");
            SetGame();
        }
    }

    // 다음 단계 버튼
    public void OnClickedNextButton()
    {
        if (c_GameState != EGameState.Check)
        {
            return;
        }

        // Because the current stage's sprite uses stage − 1, looking up the current stage number
        // checks whether the next sprite exists. For example, stage 3 plays file _2 and this looks
        // for _3.
        string nextlevelValueString = Singleton<GamePlayManager>.Instance.LevelStr;
        int nextstageValue = Singleton<GamePlayManager>.Instance.stage;

        string spriteFullPathValue = string.Format("SVG/{0}/{1}_{2}", nextlevelValueString, nextlevelValueString, nextstageValue);
        Sprite spriteValue = Resources.Load<Sprite>(spriteFullPathValue);
        if (spriteValue == null)
        {
            // No further sprite at this level, so control leaves the game screen.
            SceneSingleton<GameSceneManager>.Instance.OnClickedBackButtonInGame();
        }
        else
        {
            Singleton<GamePlayManager>.Instance.stage = Singleton<GamePlayManager>.Instance.stage + 1;
            SetGame();
        }
    }

    public void OnClickedShareButton()
    {
        SceneSingleton<NativeShareManager>.Instance.ShareScreenshotWithText("#PerfectSize");
    }
    
    
    /// <summary>
    /// Reads result, zoneId and watchCountDict from the notification; only the "GameStart" zone
    /// restarts the round, whatever the watch result.
    /// </summary>
    private void On_AdsManager_Ads_WatchFinished(Notification notification)
    {
       
        EAdsResult result = (EAdsResult) notification.userInfo["result"];
        string zoneId = (string) notification.userInfo["zoneId"];
        Dictionary<string, int> watchCountDict = (Dictionary<string, int>) notification.userInfo["watchCountDict"];
        if (!zoneId.Equals("GameStart"))
            return;
        this.SetGame();       
    }
}
