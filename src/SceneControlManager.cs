/*
 * Starts loading a scene by build index asynchronously, replacing open scenes unless Additive is
 * passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneControlManager : Singleton<SceneControlManager> {

	[SerializeField]
	private Scene stageScene;

	public void DoLoadScene (int sceneNum, LoadSceneMode lsm = LoadSceneMode.Single) {
		SceneManager.LoadSceneAsync(sceneNum, lsm);
	}
}
