/*
 * Keeps the attached UI Text showing the string for localizedKey in the current language. Start
 * caches the Text, subscribes to the manager's change event and fills the text once. Each later
 * language change refreshes it, and OnDestroy unsubscribes only while a manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour 
	{
		private Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";

		private void Start()
		{
			textObject = GetComponent<Text>();
			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}
		
		private void OnDestroy()
		{
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}

		private void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
