/*
 * Drives the stage selection scene. On start it loads sound and option data if needed, shows each
 * difficulty's star progress and unlock state from UserDataManager, and opens on the difficulty
 * panel. Picking a difficulty hides that panel and builds, inside a PageScrollView, pages of up to
 * 25 stage cells plus one page dot per page. Going back hides the stage panel and has the scroll
 * view destroy that grid. When the player returns from gameplay, Start reopens the stage list of
 * the level just played, and the Escape key steps back through settings, the stage list and
 * finally quits.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StageSceneManager : SceneSingleton<StageSceneManager>
{
  [SerializeField] private GameObject levelSelectPanel;
  [SerializeField] private GameObject stageSelectPanel;
  [SerializeField] private GameObject settingPanel;
  [SerializeField] private GameObject backButton;
  [SerializeField] private GameObject settingButton;
  [SerializeField] private PageScrollView stageScrollView;
  [SerializeField] private GameObject stageGridPrefab;
  [SerializeField] private GameObject stageCellPrefab;
  [SerializeField] private GameObject pageDotPrefab;

  [SerializeField] private List<int> levelStageCountList = new List<int>();
  [SerializeField] private Text easyProgressText;
  [SerializeField] private Text normalProgressText;
  [SerializeField] private Text hardProgressText;
  [SerializeField] private GameObject normalObject;
  [SerializeField] private GameObject hardObject;
  [SerializeField] private GameObject normalLockImage;
  [SerializeField] private GameObject hardLockImage;
  [SerializeField] private Text normalCutLineText;
  [SerializeField] private Text hardCutLineText;

  public Color[] color_presets;

  /// <summary>
  /// Cells of the grid currently shown, in stage order; cleared and refilled each time a difficulty
  /// is opened.
  /// </summary>
  public List<StageCellButton> currentCellButtonList = new List<StageCellButton>();
  private bool isPlayAnimation = false;

  void Start()
  {
    // Each manager is loaded only while its isLoadEnd flag is still false, so re-entering the
    // scene does not reload it.
    if (!SoundManager.Instance.isLoadEnd)
    {
      SoundManager.Instance.LoadSoundData();
    }

    if (!OptionManager.Instance.isLoadEnd)
    {
      OptionManager.Instance.LoadOptionData();
    }

    // Runs before the panels are toggled, so isPlayAnimation is already set when the
    // return-from-game check below reads it.
    CheckLevelProgress();

    // The scene starts on the difficulty panel; the stage list is built only on demand.
    backButton.SetActive(false);
    levelSelectPanel.SetActive(true);
    stageSelectPanel.SetActive(false);

    // Scroll view setup runs before the return-from-game branch, which may immediately build a
    // grid inside it.
    stageScrollView.SetFirstSetting();

    //  게임에서 뒤로가기를 한 경우,
    if (GamePlayManager.Instance.IsBackFromGame == true && isPlayAnimation == false)
    {
      // Reopens the stage list for the difficulty the player came back from, skipping the
      // difficulty panel.
      OnClickedLevelSelectButton(GamePlayManager.Instance.level);
    }
  }

  void Update()
  {
    //  Android (Back Button)
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      // Escape closes the topmost layer first: settings, then the stage list, and quits only from
      // the difficulty panel.
      if (settingPanel.activeInHierarchy)
      {
        settingPanel.SetActive(false);
      }
      else if (stageSelectPanel.activeInHierarchy)
      {
        OnClickedBackButtonInStageSelect();
      }
      else
      {
        Application.Quit();
      }
    }
  }

  void CheckLevelProgress()
  {
    // This is the same list object UserDataManager holds, since MapCountList returns its field
    // directly.
    levelStageCountList = UserDataManager.Instance.MapCountList;

    // Indices 0, 1 and 2 are Easy, Normal and Hard; the property builds a fresh count list on each
    // read.
    List<int> starCountList = UserDataManager.Instance.levelStarCountList;
    easyProgressText.text = String.Format("<color=#9AD510>{0}</color> / {1}", starCountList[0], levelStageCountList[0]);
    normalProgressText.text = String.Format("<color=#31A2EA>{0}</color> / {1}", starCountList[1], levelStageCountList[1]);
    hardProgressText.text = String.Format("<color=#E36949>{0}</color> / {1}", starCountList[2], levelStageCountList[2]);

    //  잠금 해제에 필요한 스타 개수
    int totalStarCount = starCountList[0] + starCountList[1] + starCountList[2];
    int cutLine1 = 0;
    int cutLine2 = 0;
    // Both difficulties are first given their locked look, so only the checks below can reveal
    // them.
    normalObject.SetActive(false);
    hardObject.SetActive(false);
    normalLockImage.SetActive(true);
    hardLockImage.SetActive(true);

    normalCutLineText.text = String.Format("{0}", cutLine1);
    hardCutLineText.text = String.Format("{0}", cutLine2);

    // Stars from all three difficulties together are compared with the cut line shown in
    // normalCutLineText.
    if (totalStarCount >= cutLine1)
    {
      if (UserDataManager.Instance.NormalUnlock == false)
      {
        isPlayAnimation = true;
        UserDataManager.Instance.NormalUnlock = true;

        normalLockImage.GetComponent<CanvasGroup>().DOFade(0.0f, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
        {
          normalLockImage.SetActive(false);
        });
        normalObject.GetComponent<CanvasGroup>().alpha = 0.0f;
        normalObject.SetActive(true);
        normalObject.GetComponent<CanvasGroup>().DOFade(1.0f, 0.7f).SetEase(Ease.Linear);
      }
      else
      {
        normalObject.SetActive(true);
        normalLockImage.SetActive(false);
      }
    }

    // Hard is checked on its own against cutLine2, not only after Normal opens.
    if (totalStarCount >= cutLine2)
    {
      if (UserDataManager.Instance.HardUnlock == false)
      {
        isPlayAnimation = true;
        UserDataManager.Instance.HardUnlock = true;

        hardLockImage.GetComponent<CanvasGroup>().DOFade(0.0f, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
        {
          hardLockImage.SetActive(false);
        });
        hardObject.GetComponent<CanvasGroup>().alpha = 0.0f;
        hardObject.SetActive(true);
        hardObject.GetComponent<CanvasGroup>().DOFade(1.0f, 0.7f).SetEase(Ease.Linear);
      }
      else
      {
        hardObject.SetActive(true);
        hardLockImage.SetActive(false);
      }
    }
  }

  //  레벨별 스테이지 구성 
  void CreateLevelStageSelect(int _level)
  {
    Transform contentTransform;
    contentTransform = stageScrollView.content.transform;

    // Only cell references are dropped here; the old page objects are removed by
    // DoDestroyGridObject when leaving the grid.
    currentCellButtonList.Clear();

    //  페이지 갯수 (페이지별 25개까지 생성)
    int pageCount = levelStageCountList[_level] / 25;
    // Rounds the page count up: 60 stages give 60 / 25 = 2 full pages plus a remainder of 10, so 3
    // pages, while 50 stages give exactly 2.
    if (levelStageCountList[_level] % 25 != 0)
    {
      pageCount++;
    }

    //  페이지 수만큼 그리드 생성
    for (int i = 0; i < pageCount; i++)
    {
      // Each new grid is appended under the scroll content, so its index in pageList matches i.
      stageScrollView.pageList.Add(Instantiate(stageGridPrefab, contentTransform).gameObject);

      // Each dot stores its page index and the scroll view it belongs to.
      PageDotButton pageDot = Instantiate(pageDotPrefab, stageScrollView.pageDotGrid.transform).GetComponent<PageDotButton>();
      pageDot.page = i;
      pageDot.scrollview = stageScrollView;
      stageScrollView.pageDotList.Add(pageDot.gameObject);
    }

    //  스테이지 갯수만큼 셀 생성
    for (int stage = 0; stage < levelStageCountList[_level]; stage++)
    {
      // Integer division picks the page: stage index 52 goes to page 2 and is labelled as stage 53
      // below.
      int page = stage / 25;
      StageCellButton cellButton = Instantiate(stageCellPrefab, stageScrollView.pageList[page].transform).GetComponent<StageCellButton>();
      currentCellButtonList.Add(cellButton);

      // Cell stage numbers start at 1, while the loop index starts at 0.
      cellButton.SetCellData(_level, stage + 1);
    }

    // Called only after every page and cell exists.
    stageScrollView.OnCreateCompleteGridAndCell(_level);

    stageSelectPanel.SetActive(true);
  }

  public void OnClickedLevelSelectButton(int level)
  {
    levelSelectPanel.SetActive(false);
    backButton.SetActive(true);

    CreateLevelStageSelect(level);
  }

  public void OnClickedBackButtonInStageSelect()
  {
    backButton.SetActive(false);
    levelSelectPanel.SetActive(true);
    stageSelectPanel.SetActive(false);

    // CreateLevelStageSelect only appends to the scroll view's page and dot lists, so this
    // teardown has to run before another difficulty is opened.
    stageScrollView.DoDestroyGridObject();
  }

  public void OnClickedSettingButton()
  {
    settingPanel.SetActive(true);
  }

  public void OnClickedBackButtonInSettingPanel()
  {
    settingPanel.SetActive(false);
  }
}
