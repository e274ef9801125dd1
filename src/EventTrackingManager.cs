using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

/// <summary>
/// Sends play events to Facebook App Events. Each carries "stage" as difficulty and stage, for
/// example "Hard_3" for HARD, stage 3.
/// </summary>
public class EventTrackingManager : SceneSingleton<EventTrackingManager>
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void Awake()
    {
        // FB.Init runs only if nothing has initialized the SDK yet; otherwise only the activation
        // is logged.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(this.InitCallback);
        }
    }

    /// <summary>
    /// Logs the activation only once init succeeds; on failure it just logs.
    /// </summary>
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// 게임 시작
    /// </summary>
    /// <param name="level"></param>
    /// <param name="stage"></param>
    public void GameStart(int level, int stage)
    {
        // Every event logs value 1. The event name strings identify the event in reports, so
        // renaming one starts a separate event.
        string levelString = string.Format("{0}_{1}", LevelToString(level), stage);

        FB.LogAppEvent ("Game Start", 1f, new Dictionary<string, object>() { { "stage", levelString } });
    }

    /// <summary>
    /// 게임 실패
    /// </summary>
    /// <param name="level"></param>
    /// <param name="stage"></param>
    public void GameFail(int level, int stage)
    {
        string levelString = string.Format("{0}_{1}", LevelToString(level), stage);

        FB.LogAppEvent ("Game Fail", 1f, new Dictionary<string, object>() { { "stage", levelString } });
    }

    /// <summary>
    /// 게임 클리어 성공
    /// </summary>
    /// <param name="level"></param>
    /// <param name="stage"></param>
    public void GameSuccess(int level, int stage)
    {
        string levelString = string.Format("{0}_{1}", LevelToString(level), stage);

        FB.LogAppEvent ("Game Success", 1f, new Dictionary<string, object>() { { "stage", levelString } });
    }

    /// <summary>
    /// 게임 클리어 퍼펙트 달성
    /// </summary>
    /// <param name="level"></param>
    /// <param name="stage"></param>
    public void GamePerfect(int level, int stage)
    {
        string levelString = string.Format("{0}_{1}", LevelToString(level), stage);

        FB.LogAppEvent ("Game Perfect", 1f, new Dictionary<string, object>() { { "stage", levelString } });

    }

    /// <summary>
    /// 게임도중 Retry버튼 클릭 or 게임 클리어 실패 후 Retry버튼 클릭
    /// </summary>
    /// <param name="level"></param>
    /// <param name="stage"></param>
    public void GameRetry(int level, int stage)
    {
        string levelString = string.Format("{0}_{1}", LevelToString(level), stage);

        FB.LogAppEvent ("Retry Button", 1f, new Dictionary<string, object>() { { "stage", levelString } });
    }

    /// <summary>
    /// Unknown levels report as "Easy". A new difficulty needs a case here and in
    /// GamePlayManager.LevelStr.
    /// </summary>
    private string LevelToString(int _level)
    {
        string str = "Easy";

        switch (_level)
        {
            case (int)Define.EDifficultyLevel.EASY:
                str = "Easy";
                break;
            case (int)Define.EDifficultyLevel.NORMAL:
                str = "Normal";
                break;
            case (int)Define.EDifficultyLevel.HARD:
                str = "Hard";
                break;
        }

        return str;
    }
}
