/*
 * Holds the sound, vibration and language settings and the localization table read from a CSV
 * resource. Setting SFX or BGM mutes the matching SoundManager source and, like VIBE, saves at
 * once. LoadOptionData restores the same four values in the order SaveOptionData writes them.
 * Lookups fall back to an empty string when a key or a language column is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionManager : Singleton<OptionManager> {

	public bool isLoadEnd;

	private Dictionary<string, Dictionary<string, object>> localizationDataDict = new Dictionary<string, Dictionary<string, object>>();
	public List<string> languageList = new List<string>();
	private List<string> optionList = new List<string>();

	public bool sfx_onoff = true;
	public bool bgm_onoff = true;
	public bool vibe_onoff = true;

	public string language = "Korean";

	private string optionFilePath = "OptionFile";
	private string localizationPath = "CSV/Localization";

	public bool SFX {
		get {return sfx_onoff;}
		set {
			sfx_onoff = value;
			Singleton<SoundManager>.Instance.sfxSource.mute = !sfx_onoff;
			SaveOptionData();
		}
	}
	public bool BGM {
		get {return bgm_onoff;}
		set {
			bgm_onoff = value;
			Singleton<SoundManager>.Instance.bgmSource.mute = !bgm_onoff;
			SaveOptionData();
		}
	}
	public bool VIBE {
		get {return vibe_onoff;}
		set {
			vibe_onoff = value;
			SaveOptionData();
		}
	}

	void Awake () {
		LoadLocalizationData();
		Debug.Log(Application.systemLanguage.ToString());
	}

	public void SaveOptionData() {
		optionList.Clear();
		optionList.Add(string.Format("{0}", sfx_onoff));
		optionList.Add(string.Format("{0}", bgm_onoff));
		optionList.Add(string.Format("{0}", vibe_onoff));
		// The file is positional: sfx, bgm, vibe and language sit at indexes 0 to 3.
		optionList.Add(language);
		Utility.saveList<string>(optionFilePath, optionList);
	}

	public void LoadOptionData() {
		optionList.Clear();
		optionList = Utility.loadList<string>(optionFilePath);
		// An empty list writes the current defaults back out instead of reading indexes.
		if (optionList.Count == 0) {
			SaveOptionData();
			isLoadEnd = true;
			return;
		}
		// A value that fails to parse leaves the flag false, because TryParse always sets its out
		// argument.
		bool.TryParse(optionList[0], out sfx_onoff);
		bool.TryParse(optionList[1], out bgm_onoff);
		bool.TryParse(optionList[2], out vibe_onoff);
		language = optionList[3];

		Singleton<SoundManager>.Instance.sfxSource.mute = !sfx_onoff;
		Singleton<SoundManager>.Instance.bgmSource.mute = !bgm_onoff;
		isLoadEnd = true;
	}

	
	public void LoadLocalizationData() {
		List<Dictionary<string,object>> dataList = CSVReader.Read(localizationPath);

		for (int i=0;i < dataList.Count; i++) {
			string key = (string)dataList[i]["key"];
			// Each row is stored under its key column; Dictionary.Add throws if two rows share a
			// key.
			localizationDataDict.Add(key, dataList[i]);
		}
		// languageList takes the first row's column names; OptionPanel skips entry 0 when building
		// buttons.
		foreach (string key in dataList[0].Keys) {
			languageList.Add(key);
		}
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Change_Language_Option);
	}

	public string GetValueInLocalizationData(string key) {
		if (localizationDataDict.ContainsKey(key)) {
			if (localizationDataDict[key].ContainsKey(language)) {
				return (string)localizationDataDict[key][language];
			} else {
				return "";
			}
		} else {
			return "";
		}
	}
	public string GetValueInputLanguage(string key, string _language) {
		if (localizationDataDict.ContainsKey(key)) {
			if (localizationDataDict[key].ContainsKey(_language)) {
				return (string)localizationDataDict[key][_language];
			} else {
				return "";
			}
		} else {
			return "";
		}
	}

	public void DoVibeDevice() {
        if (vibe_onoff) {
            Handheld.Vibrate();
        }
    }

}
