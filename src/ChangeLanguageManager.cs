/*
 * Switches the localization language and refreshes every translated text on screen. At start it
 * follows the device language, and during play the release of a single key picks one of a fixed
 * set of languages. ChangeLanguage maps the SystemLanguage to a culture code and hands it to
 * LanguageManager. It then tells each TranslationByKey to fetch its string again.
 */
using UnityEngine;
using SmartLocalization;

public class ChangeLanguageManager : MonoBehaviour {


	// Use this for initialization
	void Start () {
		// A device language with no mapping falls back to English in ChangeToTwoLetters.
		ChangeLanguage(Application.systemLanguage);
	}

	// Update is called once per frame
	void Update () {
		// Each key is tested on its own, so if two mapped keys are released in the same frame,
		// both changes apply and the later one in this list wins.
		if(Input.GetKeyUp(KeyCode.N)){
			ChangeLanguage(SystemLanguage.English);
		}
		if(Input.GetKeyUp(KeyCode.J)){
			ChangeLanguage(SystemLanguage.Japanese);
		}
		if(Input.GetKeyUp(KeyCode.K)){
			ChangeLanguage(SystemLanguage.Korean);
		}
		if(Input.GetKeyUp(KeyCode.C)){
			ChangeLanguage(SystemLanguage.Chinese);
		}
		if(Input.GetKeyUp(KeyCode.F)){
			ChangeLanguage(SystemLanguage.French);
		}
		if(Input.GetKeyUp(KeyCode.I)){
			ChangeLanguage(SystemLanguage.Italian);
		}
		if(Input.GetKeyUp(KeyCode.G)){
			ChangeLanguage(SystemLanguage.German);
		}
		if(Input.GetKeyUp(KeyCode.D)){
			ChangeLanguage(SystemLanguage.Dutch);
		}
		if(Input.GetKeyUp(KeyCode.R)){
			ChangeLanguage(SystemLanguage.Russian);
		}
		if(Input.GetKeyUp(KeyCode.P)){
			ChangeLanguage(SystemLanguage.Portuguese);
		}
		if(Input.GetKeyUp(KeyCode.S)){
			ChangeLanguage(SystemLanguage.Spanish);
		}
		if(Input.GetKeyUp(KeyCode.T)){
			ChangeLanguage(SystemLanguage.Turkish);
		}
	}

	public void ChangeLanguage(SystemLanguage l){
		LanguageManager.Instance.ChangeLanguage(ChangeToTwoLetters(l));
		// The reload has to follow the language change, so that GetTextValue reads from the new
		// language.
		ReloadTextInGame();
	}


	
	/// <summary>
	/// Polish and Arabic are mapped even though no key selects them, and Chinese maps to "zh-CHS".
	/// Any other language leaves the string empty, which becomes "en".
	/// </summary>
	private string ChangeToTwoLetters(SystemLanguage l){
		string str = string.Empty;
		switch(l){
			case SystemLanguage.Dutch	 	:	str = "nl";		break;
			case SystemLanguage.English	 	:   str = "en"; 	break;
			case SystemLanguage.French	 	:	str = "fr"; 	break;
			case SystemLanguage.German	 	:	str = "de"; 	break;
			case SystemLanguage.Chinese		:	str = "zh-CHS"; break;
			case SystemLanguage.Italian	 	:	str = "it"; 	break;
			case SystemLanguage.Japanese	:	str = "ja"; 	break;
			case SystemLanguage.Korean	 	:	str = "ko"; 	break;
			case SystemLanguage.Polish	 	:	str = "pl"; 	break;
			case SystemLanguage.Portuguese	:	str = "pt"; 	break;
			case SystemLanguage.Russian	 	:	str = "ru"; 	break;
			case SystemLanguage.Spanish	 	:	str = "es"; 	break;
			case SystemLanguage.Turkish	 	:	str = "tr"; 	break;
			case SystemLanguage.Arabic	 	:	str = "ar"; 	break;
		}
		if(str == string.Empty){
			str = "en";
		}
		return str;
	}

	private void ReloadTextInGame(){
		// FindObjectsOfType returns only active objects, so inactive texts are skipped here.
		TranslationByKey[] tab = FindObjectsOfType(typeof(TranslationByKey)) as TranslationByKey[];
		foreach(TranslationByKey t in tab){
			t.ReloadString();
		}
	}

}
