/*
 * Runs the title scene. Start sets up the AppsFlyer SDK, loads sound and option data if not yet
 * loaded, hides the start button and makes the "touch to start" text transparent. The
 * IntroTitleAnimation coroutine pops in the title letters one after another, each with a sound and
 * a shake of the title. It ends by pulsing the prompt text forever, enabling the start button and
 * starting the landing music. The start button loads map count data and then the landing scene,
 * and Escape quits the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class IntroManager : MonoBehaviour
{
    [SerializeField]
    private GameObject startButton;
    [SerializeField]
    private Text touchtostart;

    [SerializeField]
    private GameObject perfectsize;

    [SerializeField]
    private GameObject s;
    [SerializeField]
    private GameObject i;
    [SerializeField]
    private GameObject z;
    [SerializeField]
    private GameObject eSize;
    [SerializeField]
    private GameObject e;

    /// <summary>
    /// Original colour of the prompt text, kept so the loop can fade back to full opacity.
    /// </summary>
    private Color32 target_color;

    void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");

        AppsFlyer.setAppID("YOUR_APP_ID");

        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");

        if (Singleton<SoundManager>.Instance.isLoadEnd == false)
        {
            Singleton<SoundManager>.Instance.LoadSoundData();
        }
        if (Singleton<OptionManager>.Instance.isLoadEnd == false)
        {
            Singleton<OptionManager>.Instance.LoadOptionData();
        }

        startButton.SetActive(false);

        target_color = touchtostart.color;
        // Same colour with zero alpha, so DOColor in IntroTitleAnimation fades the text in from
        // invisible.
        touchtostart.color = new Color32(target_color.r, target_color.g, target_color.b, 0);
        StartCoroutine(IntroTitleAnimation());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void OnClickedStartButton()
    {
        Singleton<UserDataManager>.Instance.LoadMapCountData();
        SceneManager.LoadScene(Define.EScene.LANDING, LoadSceneMode.Single);
    }

    private IEnumerator IntroTitleAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        perfectsize.GetComponent<Image>().DOFade(1.0f, 0.8f);
        yield return new WaitForSeconds(0.8f);

        s.SetActive(true);
        s.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.3f);
        Singleton<SoundManager>.Instance.OnPlaySFX(0);
        perfectsize.transform.DOShakePosition(0.1f, 30.0f, 5, 90, false, true);
        i.SetActive(true);
        i.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.3f);
        Singleton<SoundManager>.Instance.OnPlaySFX(0);
        perfectsize.transform.DOShakePosition(0.1f, 30.0f, 5, 90, false, true);
        z.SetActive(true);
        z.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.3f);
        Singleton<SoundManager>.Instance.OnPlaySFX(0);
        perfectsize.transform.DOShakePosition(0.1f, 30.0f, 5, 90, false, true);
        eSize.SetActive(true);
        eSize.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.3f);
        Singleton<SoundManager>.Instance.OnPlaySFX(0);
        perfectsize.transform.DOShakePosition(0.1f, 30.0f, 5, 90, false, true);
        yield return new WaitForSeconds(0.1f);
        // The last element turns and scales with an elastic ease after the other letters have
        // landed.
        e.transform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.InOutElastic);
        e.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutElastic);
        yield return new WaitForSeconds(0.5f);

        // Loops forever (-1) in Yoyo mode, so the prompt fades between transparent and its
        // original colour.
        touchtostart.DOColor(target_color, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        startButton.SetActive(true);
        Singleton<SoundManager>.Instance.OnPlayBGM(Define.EBGM.LANDING);
    }
}
