/*
 * In Awake, sets the attached Text to one of four inspector strings chosen by the system language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSwitcher : MonoBehaviour 
{
	[SerializeField]
	private string english;
	[SerializeField]
	private string french;
	[SerializeField]
	private string portuguese;
	[SerializeField]
	private string chinese;

	void Awake()
	{
		Text LanSwitch = this.GetComponent<Text>();
		// All three Chinese values share one string, and any other language gets the english
		// string.
		switch(Application.systemLanguage)
		{
		case SystemLanguage.French:
			LanSwitch.text = french;
			break;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			LanSwitch.text = chinese;
			break;
		case SystemLanguage.Portuguese:
			LanSwitch.text = portuguese;
			break;
		default:
			LanSwitch.text = english;
			break;
		}
	}
}
