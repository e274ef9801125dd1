/*
 * Drives the options screen: toggle sprites mirror the SFX, BGM and VIBE flags in OptionManager,
 * and a scroll list gets one LanguageCellButton per language. Each toggle flips its flag through
 * the property, which also applies and saves it, then redraws the sprites. ReSettingButtons is the
 * callback a cell uses after a language change to redraw every cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class OptionPanel : MonoBehaviour {

	[SerializeField] private SpriteAtlas UI;

	[SerializeField] private Image sfx_Image;
	[SerializeField] private Image bgm_Image;
	[SerializeField] private Image vibe_Image;

	[SerializeField] private string language;
	[SerializeField] private ScrollRect languageScrollView;
	[SerializeField] private GameObject languageButtonPrefab;
	[SerializeField] private List<LanguageCellButton> buttonList = new List<LanguageCellButton>();

	private Dictionary<string, Dictionary<string, string>> localizationDict = new Dictionary<string, Dictionary<string, string>>();

	void Start () {
		
		SetData ();

		CreateLanguageButton();
	}

	public void SetData() {
        sfx_Image.sprite = UI.GetSprite(Singleton<OptionManager>.Instance.SFX ? "bt_sfx" : "bt_sfx_off");
        bgm_Image.sprite = UI.GetSprite(Singleton<OptionManager>.Instance.BGM ? "bt_bgm" : "bt_bgm_off");
        vibe_Image.sprite = UI.GetSprite(Singleton<OptionManager>.Instance.VIBE ? "bt_vibe" : "bt_vibe_off");
        language = Singleton<OptionManager>.Instance.language;
	}

	public void OnClickedSFXButton() {
		Singleton<OptionManager>.Instance.SFX = !Singleton<OptionManager>.Instance.SFX;
		SetData();
	}
	public void OnClickedBGMButton() {
		Singleton<OptionManager>.Instance.BGM = !Singleton<OptionManager>.Instance.BGM;
		SetData();
	}
	public void OnClickedVIBEButton() {
		Singleton<OptionManager>.Instance.VIBE = !Singleton<OptionManager>.Instance.VIBE;
		SetData();
	}

	private void CreateLanguageButton() {
		List<string> data = Singleton<OptionManager>.Instance.languageList;
		// Starts at 1, so the first entry of languageList gets no button.
		for (int i=1;i < data.Count;i++) {
			GameObject languageCellButtonClone = Instantiate(languageButtonPrefab, languageScrollView.content.transform);
			LanguageCellButton cellButton = languageCellButtonClone.GetComponent<LanguageCellButton>();
			cellButton.languageValue = data[i];
			// Set before SetData so the cell can reach ReSettingButtons when clicked; buttonList
			// keeps each cell for that redraw.
			cellButton.c_optionpanel = this;
            cellButton.SetData();
			buttonList.Add(cellButton);
		}
	}

	public void ReSettingButtons() {
		foreach (LanguageCellButton button in buttonList) {
			button.SetData();
		}
	}
}
