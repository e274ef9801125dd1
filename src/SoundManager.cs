/*
 * Plays sound effects and music from clips loaded out of Resources/Sound, with callers choosing
 * clips by index into the sfx and bgm lists. LoadSoundData must run before any play call; it
 * creates missing AudioSources and sorts clips by whether their names contain sfx or bgm, so a
 * name with both lands in both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SoundManager : Singleton<SoundManager> {

	[SerializeField]
	private List<AudioClip> sfxClips = new List<AudioClip>();
	[SerializeField]
	private List<AudioClip> bgmClips = new List<AudioClip>();

	public AudioSource sfxSource;
	public AudioSource bgmSource;

	public bool isLoadEnd;

	public void LoadSoundData() {

		if (sfxSource == null) {
			sfxSource = this.gameObject.AddComponent<AudioSource>();
		}
		if (bgmSource == null) {
			bgmSource = this.gameObject.AddComponent<AudioSource>();
			bgmSource.loop = true;
		}

		sfxClips.Clear();
		bgmClips.Clear();

		AudioClip[] clips = Resources.LoadAll<AudioClip>("Sound");

		for (int i=0;i < clips.Length;i++) {
			if (clips[i].name.Contains("sfx")) {
				sfxClips.Add(clips[i]);
			}
			if (clips[i].name.Contains("bgm")) {
				bgmClips.Add(clips[i]);
			}
		}

		isLoadEnd = true;
	}

	void Update () {
		// Each left mouse press plays sfx entry 1.
		if (Input.GetMouseButtonDown(0)) {
			Singleton<SoundManager>.Instance.OnPlaySFX(1);
		}
	}

	public void OnPlaySFX(int _idx) {
		sfxSource.PlayOneShot(sfxClips[_idx]);
	}

	public void OnPlaySFXinNosound(int _idx) {
		if (!sfxSource.isPlaying) {
			sfxSource.PlayOneShot(sfxClips[_idx]);
		}
	}

	public void OnPlayBGMNow(int idx) {
		bgmSource.volume = 0;
		bgmSource.clip = bgmClips[idx];
		bgmSource.Play();
		bgmSource.DOFade(0.3f, 1f);
	}

	public void OnPlayBGM(int _idx) {
		// Requesting the clip already assigned does nothing; otherwise a playing track fades out
		// over one second before the new one fades in to 0.3.
		if (bgmSource.clip == bgmClips[_idx]) return;
		StartCoroutine(PlayBGMCoroutine(_idx));
	}
	private IEnumerator PlayBGMCoroutine(int idx) {
		float stopTime = 0;
		if (bgmSource.isPlaying) {
			bgmSource.DOFade(0, 1);
			stopTime = 1;
		}
		yield return new WaitForSeconds(stopTime);
		bgmSource.clip = bgmClips[idx];
		bgmSource.volume = 0;
		bgmSource.Play();
		bgmSource.DOFade(0.3f, 1f);
	}
}
