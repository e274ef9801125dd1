/*
 * Keeps the player's cleared stages, starred stages and difficulty unlock flags. Each set is
 * loaded from a named file on Awake and written back through Utility.saveList. Cleared and starred
 * stages are stored as strings made of a difficulty name, ';' and a stage number, and the
 * per-difficulty counts are rebuilt by scanning those strings on every read. The number of stages
 * per difficulty comes from the resources folders and is loaded the first time MapCountList is
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataManager : Singleton<UserDataManager>
{
  //  스테이지 클리어 데이터 (난이도, 레벨)
  private string clearDataFileName = "ClearStageData";
  //  스타 획득 데이터 (난이도, 레벨)
  private string starDataFileName = "StarStageData";
  //  난이도 잠금 해제 데이터
  private string unlockDataFileName = "UnlockLevelData";

  //  스테이지 클리어 데이터
  [SerializeField] private List<string> clearDataList = new List<string>();
  //  스타 획득 데이터
  [SerializeField] private List<string> starDataList = new List<string>();
  //  난이도별 전체 레벨 개수 데이터
  [SerializeField] private List<int> mapCountList = new List<int>();
  
  //  스테이지 클리어한 난이도별 갯수 구하기 (0 : Easy, 1 : Normal, 2 : Hard)
  public List<int> levelClearCountList
  {
    get
    {
      List<int> returnList = new List<int>();
      int easyCount = 0, normalCount = 0, hardCount = 0;

      // Each entry counts toward at most one difficulty, tested in the order Easy, Normal, Hard;
      // for example, "Normal;3" adds 1 to index 1.
      foreach (string clearData in clearDataList)
      {
        if (clearData.Contains("Easy"))
        {
          easyCount++;
        }
        else if (clearData.Contains("Normal"))
        {
          normalCount++;
        }
        else if (clearData.Contains("Hard"))
        {
          hardCount++;
        }
      }

      returnList.Add(easyCount);
      returnList.Add(normalCount);
      returnList.Add(hardCount);

      return returnList;
    }
  }
  //  스타 획득한 난이도별 갯수 구하기 (0 : Easy, 1 : Normal, 2 : Hard)
  public List<int> levelStarCountList
  {
    get
    {
      List<int> returnList = new List<int>();
      int easyCount = 0, normalCount = 0, hardCount = 0;

      // Same scan as levelClearCountList, run over the starred entries.
      foreach (string starData in starDataList)
      {
        if (starData.Contains("Easy"))
        {
          easyCount++;
        }
        else if (starData.Contains("Normal"))
        {
          normalCount++;
        }
        else if (starData.Contains("Hard"))
        {
          hardCount++;
        }
      }

      returnList.Add(easyCount);
      returnList.Add(normalCount);
      returnList.Add(hardCount);

      return returnList;
    }
  }

  private bool normalUnlock, hardUnlock;
  public bool NormalUnlock
  {
    get { return true; }
    // Setting either flag immediately rewrites both flags to the unlock file.
    set { normalUnlock = value; SaveUnlockData(); }
  }
  public bool HardUnlock
  {
    get { return true; }
    set { hardUnlock = value; SaveUnlockData(); }
  }

  //  난이도별 전체 레벨 개수 구하기
  public List<int> MapCountList
  {
    get
    {
      // Loaded lazily; LoadMapCountData appends, so it is triggered only while the list is still
      // empty.
      if (mapCountList.Count == 0)
      {
        LoadMapCountData();
      }

      return mapCountList;
    }
  }

  private void Awake()
  {
    LoadClearData();
    LoadStarData();
    LoadUnlockData();
  }

  //  Clear Data Save & Load
  public void LoadClearData()
  {
    clearDataList = Utility.loadList<string>(clearDataFileName);
  }

  public void SaveClearData()
  {
    // The key pairs GamePlayManager's current level string with its stage and is added only once,
    // so replaying a stage does not raise the counts.
    string clearLevel = string.Format("{0};{1}", GamePlayManager.Instance.LevelStr, GamePlayManager.Instance.stage);
    if (clearDataList.Contains(clearLevel) == false)
    {
      clearDataList.Add(clearLevel);
    }

    // The whole list is written on each call, even when nothing was added.
    Utility.saveList(clearDataFileName, clearDataList);
  }

  public bool IsInClearData(int level, int stage)
  {
    string checkLevelData = "Easy";
    // An unmatched level keeps the bare "Easy" value, which has no ';' and so equals no key built
    // by SaveClearData.
    switch (level)
    {
      case (int)Define.EDifficultyLevel.EASY:
        checkLevelData = string.Format("{0};{1}", "Easy", stage);
        break;
      case (int)Define.EDifficultyLevel.NORMAL:
        checkLevelData = string.Format("{0};{1}", "Normal", stage);
        break;
      case (int)Define.EDifficultyLevel.HARD:
        checkLevelData = string.Format("{0};{1}", "Hard", stage);
        break;
    }

    return clearDataList.Contains(checkLevelData);
  }

  //  Star Data Save & Load
  public void LoadStarData()
  {
    starDataList = Utility.loadList<string>(starDataFileName);
  }

  public void SaveStarData()
  {
    string clearLevel = string.Format("{0};{1}", GamePlayManager.Instance.LevelStr, GamePlayManager.Instance.stage);
    if (starDataList.Contains(clearLevel) == false)
    {
      starDataList.Add(clearLevel);
    }

    Utility.saveList(starDataFileName, starDataList);
  }

  public bool IsInStarData(int level, int stage)
  {
    string checkLevelData = "Easy";
    switch (level)
    {
      case (int)Define.EDifficultyLevel.EASY:
        checkLevelData = string.Format("{0};{1}", "Easy", stage);
        break;
      case (int)Define.EDifficultyLevel.NORMAL:
        checkLevelData = string.Format("{0};{1}", "Normal", stage);
        break;
      case (int)Define.EDifficultyLevel.HARD:
        checkLevelData = string.Format("{0};{1}", "Hard", stage);
        break;
    }

    return starDataList.Contains(checkLevelData);
  }

  //  Lock Data Save & Load
  public void LoadUnlockData()
  {
    List<bool> unLockDataList = Utility.loadList<bool>(unlockDataFileName);

    // An empty file gives both flags false; a single value sets only normalUnlock and leaves
    // hardUnlock as it was.
    if (unLockDataList.Count == 0)
    {
      normalUnlock = false;
      hardUnlock = false;
    }
    else if (unLockDataList.Count == 1)
    {
      normalUnlock = unLockDataList[0];
    }
    else
    {
      normalUnlock = unLockDataList[0];
      hardUnlock = unLockDataList[1];
    }
  }

  public void SaveUnlockData()
  {
    List<bool> unLockDataList = new List<bool>();
    // Index 0 holds Normal and index 1 holds Hard, the order LoadUnlockData reads back.
    unLockDataList.Add(normalUnlock);
    unLockDataList.Add(hardUnlock);

    Utility.saveList(unlockDataFileName, unLockDataList);
  }

  //  Map Data Load
  public void LoadMapCountData()
  {
    // Takes the asset type from one known file, so LoadAll counts only resources of that type.
    Type resourceType = Resources.Load("SVG/Easy/Easy_0").GetType();
    // Integer division halves each count and rounds down: 9 matching assets give 4.
    int easyLength = (Resources.LoadAll("SVG/Easy", resourceType).Length / 2);
    int normalLength = (Resources.LoadAll("SVG/Normal", resourceType).Length / 2);
    int hardLength = (Resources.LoadAll("SVG/Hard", resourceType).Length / 2);

    mapCountList.Add(easyLength);
    mapCountList.Add(normalLength);
    mapCountList.Add(hardLength);
  }
}
