/*
 * Shows the localized string for key on a UI Text on the same GameObject, or on a TextMesh if
 * there is no Text. ReloadString refreshes it after a language change.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class TranslationByKey : MonoBehaviour {
	public string key = "TouchToStart";
	private Text _text;
	private TextMesh _textMesh;


	// Use this for initialization
	void Start () {
		_text = GetComponent<Text>();
		_textMesh = GetComponent<TextMesh>();
		if(_text != null){
			_text.text = LanguageManager.Instance.GetTextValue(key);
		}else if(_textMesh != null){
			_textMesh.text = LanguageManager.Instance.GetTextValue(key);
		}
	}

	/// <summary>
	/// Relies on the components cached in Start; before Start has run both are null, and nothing
	/// changes.
	/// </summary>
	public void ReloadString(){
		if(_text != null){
			_text.text = LanguageManager.Instance.GetTextValue(key);
		}else if(_textMesh != null){
			_textMesh.text = LanguageManager.Instance.GetTextValue(key);
		}
	}
}
