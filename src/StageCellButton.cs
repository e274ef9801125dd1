/*
 * Drives one stage button from the user's clear and star records. SetCellData must be called
 * first: it stores level and stage and picks the locked or unlocked look. OnEnable reads those
 * same fields to start a looping wobble on the next stage to play. A click on an unlocked cell
 * writes level and stage into GamePlayManager and loads scene 2. After a return from play,
 * DoPlayCheckAndStarAnimation reveals a newly earned check and star and clears GamePlayManager's
 * pending flags, so the reveal runs once.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.U2D;

public class StageCellButton : MonoBehaviour
{
    [SerializeField] private int level;
    [SerializeField] private int stage;
    [SerializeField] private bool unlock;
    [SerializeField] private bool clear;
    [SerializeField] private bool star;

    [SerializeField] private Text stageNumText;
    [SerializeField] private Image buttonBg;
    [SerializeField] private Image checkImage;
    [SerializeField] private Image starImage;

    [SerializeField] private SpriteAtlas UI;

    void OnEnable()
    {
        Random.InitState((int)System.DateTime.Now.Ticks);

        // 최대 레벨일경우 반짝반짝
        if (Singleton<UserDataManager>.Instance.IsInClearData(level, stage-1) && !Singleton<UserDataManager>.Instance.IsInClearData(level, stage))
        {            
            StartCoroutine(DoAnimationNextStage());
        }
    }

    /// <summary>
    /// Each cycle waits 0.4s and grows the number to 1.2x over 0.7s. It then rocks it to +15, -15,
    /// +15 and 0 degrees between 0.7s and 1.6s, and shrinks it back by 2.3s. Then it starts again,
    /// and it keeps repeating until the coroutine is stopped.
    /// </summary>
    IEnumerator DoAnimationNextStage()
    {
        yield return new WaitForSeconds(0.4f);
        stageNumText.transform.DOScale(1.2f, 0.7f).SetEase(Ease.Linear);
        stageNumText.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 15.0f), 0.15f).SetDelay(0.7f);
        stageNumText.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -15.0f), 0.3f).SetDelay(0.85f);
        stageNumText.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 15.0f), 0.3f).SetDelay(1.15f);
        stageNumText.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), 0.15f).SetDelay(1.45f);
        stageNumText.transform.DOScale(1.0f, 0.7f).SetDelay(1.6f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(2.3f);

        StartCoroutine(DoAnimationNextStage());
    }

    /// <summary>
    /// 셀 데이터 설정
    /// </summary>
    /// <param name="_level"></param>
    /// <param name="_stage"></param>
    public void SetCellData(int _level, int _stage)
    {
        level = _level;
        stage = _stage;

        // 해금 조건 확인 (이전 스테이지 클리어시 해금, 각 레벨 1 스테이지는 예외)
        if (stage != 1 && !Singleton<UserDataManager>.Instance.IsInClearData(level, stage - 1))
        {
            // 각 레벨별 이전 스테이지가 클리어 되지 않았으면 잠금 표시.
            buttonBg.sprite = UI.GetSprite("ui_stage_off");
            // Locked cells use color preset 3, while unlocked ones use the preset indexed by
            // level.
            stageNumText.color = SceneSingleton<StageSceneManager>.Instance.color_presets[3];
            stageNumText.text = string.Format("{0}", stage);
        }
        else
        {
            // 레벨별 체크 설정
            unlock = true;
            if (Singleton<UserDataManager>.Instance.IsInClearData(level, stage))
            {                
                // The check is held back only on a return from a game that just cleared this stage
                // with its check animation pending, so that DoPlayCheckAndStarAnimation can reveal
                // it instead. The star test below works the same way.
                if( !Singleton<GamePlayManager>.Instance.IsBackFromGame || !Singleton<GamePlayManager>.Instance.is_play_check || Singleton<GamePlayManager>.Instance.stage != stage)
                    checkImage.gameObject.SetActive(true);
            }

            if (Singleton<UserDataManager>.Instance.IsInStarData(level, stage))
            {  
                if( !Singleton<GamePlayManager>.Instance.IsBackFromGame || !Singleton<GamePlayManager>.Instance.is_play_star || Singleton<GamePlayManager>.Instance.stage != stage)
                    starImage.gameObject.SetActive(true);
            }

            // 해금 되었을 경우 
            string ui_res = string.Format("ui_stage_{0}", level);
            buttonBg.sprite = UI.GetSprite(ui_res);
            stageNumText.color = SceneSingleton<StageSceneManager>.Instance.color_presets[_level];
            stageNumText.text = string.Format("{0}", stage);
        }
    }

    /// <summary>
    /// 셀버튼 클릭시
    /// </summary>
    public void OnClickedStageCellButton()
    {
        // Locked cells ignore clicks, since unlock is set only in SetCellData's unlocked branch.
        if (!unlock) return;

        Singleton<GamePlayManager>.Instance.level = level;
        Singleton<GamePlayManager>.Instance.stage = stage;

        SceneSingleton<EventTrackingManager>.Instance.GameStart(level, stage);

        Singleton<SoundManager>.Instance.OnPlayBGMNow(1);

        // The selection is written to GamePlayManager before the single-mode load replaces this
        // scene.
        Singleton<SceneControlManager>.Instance.DoLoadScene( 2, LoadSceneMode.Single);
    }
    
    /// <summary>
    /// 체크,별 애니메이션
    /// </summary>
    /// <param name="effectTransform"></param>
    public void DoPlayCheckAndStarAnimation(Transform effectTransform)
    {
        float delay = 0.25f;

        if (Singleton<GamePlayManager>.Instance.is_play_check)
        {
            checkImage.gameObject.SetActive(true);
            // Both marks pop from 5x down to 1x with an InBack ease. The sound, the shake and the
            // flag reset fire only when the shrink ends.
            checkImage.transform.DOScale(Vector3.one * 5.0f, delay);
            checkImage.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(() =>
            {
                Singleton<SoundManager>.Instance.OnPlaySFX(0);
                this.gameObject.transform.DOShakePosition(0.25f, 10.0f, 20);
                Singleton<GamePlayManager>.Instance.is_play_check = false;
            });       
    
            // When a check plays, the star grows over 0.6s instead of 0.25s. It then lands at
            // 0.9s, after the check's shrink ends at 0.55s.
            delay = 0.6f;

        }

        if (Singleton<GamePlayManager>.Instance.is_play_star)
        {
            starImage.gameObject.SetActive(true);
            starImage.transform.DOScale(Vector3.one * 5.0f, delay).OnComplete(() => { starImage.gameObject.SetActive(true); });
            starImage.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(() =>
            {
                Singleton<SoundManager>.Instance.OnPlaySFX(0);
                this.gameObject.transform.DOShakePosition(0.25f, 10.0f, 20);
                Singleton<GamePlayManager>.Instance.is_play_star = false;
            });
        }
    }
}
