using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Attaches and maintains localized text for this object's Text component.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start. OnChangeLanguage writes through it, so the handler must not run
        /// before Start has run.
        /// </summary>
        private Text textObject;

        /// <summary>
        /// This object's Localized Key.
        /// </summary>
        public string localizedKey = "INSERT_KEY_HERE";

        // Use this for initialization
        void Start()
        {
            // Get a reference to this object's Text component
            textObject = GetComponent<Text>();

            // Get an instance of the Language Manager Singleton
            LanguageManager languageManager = LanguageManager.Instance;

            // Register a language change function to this language manager instance
            languageManager.OnChangeLanguage += OnChangeLanguage;

            // Manually invoke language change event for the first instance of the language manager.
            // This is for first time initialization, so it uses the current language when reloading a scene.
            OnChangeLanguage(languageManager);
        }

        /// <summary>
        /// The HasInstance guard avoids touching Instance while the scene unloads. Unsubscribing
        /// stops the manager from calling back into a destroyed component.
        /// </summary>
        void OnDestroy()
        {
            // When app closes, the LanguageManager is null when the scene unloads causing an error.
            if (LanguageManager.HasInstance)
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        /// <summary>
        /// Delegate function that's attached to the Language Manager language changed event callback.
        /// </summary>
        /// <param name="languageManager"></param>
        void OnChangeLanguage(LanguageManager languageManager)
        {
            // Reads the singleton rather than the argument. When called from Start, both refer to
            // the same manager.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
