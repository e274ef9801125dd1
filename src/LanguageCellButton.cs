/*
 * Shows one language in the options list and applies it when tapped. SetData highlights the cell
 * only when its languageValue equals the language held by OptionManager. A click stores and saves
 * that language, has the owning OptionPanel redraw every cell, and posts the language-change
 * notification so Localization labels refresh.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class LanguageCellButton : MonoBehaviour {

	[SerializeField] private SpriteAtlas UI;

	[SerializeField] private Image backgroundImage;
	[SerializeField] private Image checkImage;
	[SerializeField] private Text setLanguageText;
	[SerializeField] private Text oriLanguageText;

	public OptionPanel c_optionpanel;
	public string languageValue;

	public void SetData () {

		setLanguageText.text = Singleton<OptionManager>.Instance.GetValueInLocalizationData(languageValue);
		// Key and column are both languageValue, so this label reads the language's own row from
		// its own column.
		oriLanguageText.text = Singleton<OptionManager>.Instance.GetValueInputLanguage(languageValue, languageValue);

		if (Singleton<OptionManager>.Instance.language != languageValue) {
			backgroundImage.sprite = UI.GetSprite("bt_language_off");
			checkImage.gameObject.SetActive(false);
			setLanguageText.color = Color.gray;
			oriLanguageText.color = Color.gray;
		} else {
			backgroundImage.sprite = UI.GetSprite("bt_language");
			checkImage.gameObject.SetActive(true);
			setLanguageText.color = Color.white;
			oriLanguageText.color = Color.white;
		}
	}

	public void OnClickedLanguageCellButton() {
		Singleton<OptionManager>.Instance.language = languageValue;
		Singleton<OptionManager>.Instance.SaveOptionData();
		c_optionpanel.ReSettingButtons();

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Change_Language_Option);

		SetData();
	}

}
