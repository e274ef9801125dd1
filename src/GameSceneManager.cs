/*
 * Returns from a game to the landing scene, switching to the landing music, on Escape or the
 * in-game back button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager : SceneSingleton<GameSceneManager> 
{
    // Update is called once per frame
    void Update()
    {
        // On Android, Unity reports the hardware back button as KeyCode.Escape, so this covers it
        // too.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickedBackButtonInGame();
        }
    }

    public void OnClickedBackButtonInGame()
    {
        Singleton<GamePlayManager>.Instance.IsBackFromGame = true;
        Singleton<SceneControlManager>.Instance.DoLoadScene(Define.EScene.LANDING,LoadSceneMode.Single);
        Singleton<SoundManager>.Instance.OnPlayBGMNow(Define.EBGM.LANDING);
    }
}
