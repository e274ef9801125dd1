/*
 * Keeps the attached Text showing the localized string for key, filling it once on Start and again
 * on each language-change notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour {

	[SerializeField] private string key;

	private Text my_Text;

	void Start () {
		SceneSingleton<NotificationCenter>.Instance.AddObserver(NotificationSetLocalizationData, Message.Change_Language_Option);
		my_Text = GetComponent<Text>();
		SetLocalizationData();
	}

	private void SetLocalizationData() {
		string data = Singleton<OptionManager>.Instance.GetValueInLocalizationData(key);
		// Without a Text component the lookup still runs, but nothing is shown.
		if (my_Text != null) my_Text.text = data;
	}

	private void NotificationSetLocalizationData(Notification noti) {
		SetLocalizationData();
	}

}
