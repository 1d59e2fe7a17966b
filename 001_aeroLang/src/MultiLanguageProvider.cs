/*
 * Lazily created singleton holding the translation tree and the current UI culture. Initialize
 * must be called exactly once with an IContextProvider before GetValue, which otherwise throws.
 * Setting CurrentCulture also sets the calling thread's cultures and tells every live listener.
 * Listeners are held through weak references and pruned when collected. Reading CurrentCulture
 * forces an unsupported language to English and fires the same notification.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace aeroLang
{
    public class MultiLanguageProvider
    {
        /// <summary>
        /// Returned by MultiLanguage when binding to a target fails.
        /// </summary>
        public const string ErrorDisplayText = "$UNDEFINED$";

        private static MultiLanguageProvider _instance;
        private bool _isInitialized;

        private ConfigurationContext _configurationContext;

        public static MultiLanguageProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MultiLanguageProvider();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Weak references let bound elements be collected without calling RemoveListener.
        /// </summary>
        private readonly List<WeakReference> _listeners = new List<WeakReference>();

        /// <summary>
        /// Taken from the UI culture of the thread that first touches Instance.
        /// </summary>
        private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;
        private MultiLanguageProvider()
        {
        }

        private void OnCultureChanged()
        {
            // A copy is iterated so dead references can be removed during the loop and so
            // listeners added during notification are not called this round.
            foreach (var weakReference in _listeners.ToArray())
            {
                var listener = (IEventListener)weakReference.Target;
                if (listener == null)
                {
                    _listeners.Remove(weakReference);
                    continue;
                }
                listener.InformCultureChanged();
            }
        }

        /// <summary>
        /// Because the CurrentCulture getter already forces the six supported languages, this
        /// returns that code unchanged.
        /// </summary>
        public string GetCurLangName() {
            string lang = Instance.CurrentCulture.TwoLetterISOLanguageName;
            switch(lang){
                case "en":{}break;
                case "de":{}break;
                case "fr":{}break;
                case "es":{}break;
                case "ja":{}break;
                case "pl": { }break;
                default: { lang = "en"; } break;
            }
            return lang;
        }

        /// <summary>
        /// This narrower set maps ja and pl to "en"; for example, a Polish culture gives "pl" from
        /// GetCurLangName but "en" here.
        /// </summary>
        public string GetASCurLangName() {
            string lang = Instance.CurrentCulture.TwoLetterISOLanguageName;
            switch (lang)
            {
                case "en": { } break;
                case "de": { } break;
                case "fr": { } break;
                case "es": { } break;
                default: { lang = "en"; } break;
            }
            return lang;
        }

        /// <summary>
        /// Duplicates are not checked, so a listener added twice is notified twice.
        /// </summary>
        public void AddListener(IEventListener listener)
        {
            var weakReference = new WeakReference(listener, true);
            _listeners.Add(weakReference);
        }

        /// <summary>
        /// Matches by reference and removes every registration of the listener.
        /// </summary>
        public void RemoveListener(IEventListener listener)
        {
            foreach (var weakReference in _listeners.ToArray())
            {
                if (weakReference.Target != listener) { continue; }
                _listeners.Remove(weakReference);
            }
        }

        public IEnumerable<CultureInfo> AllConfiguredCultures
        {
            get
            {
                // CreateSpecificCulture turns a neutral code like "de" into a specific culture
                // such as de-DE and throws for an unknown code; the context must be set.
                var cultures = (from languageCategory in _configurationContext.LanguageCategories from languageEntry in languageCategory.LanguageEntries from languageText in languageEntry.LanguageTexts select CultureInfo.CreateSpecificCulture(languageText.LanguageCode)).ToList();
                cultures.Add(CultureInfo.InvariantCulture);
                // Distinct uses CultureInfo equality, so a code that appears in many entries
                // appears once here.
                return cultures.Distinct();
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                // Any language outside en, de, fr, ja, es and pl is replaced by English, and
                // listeners are notified from inside this getter.
                if (_currentCulture.TwoLetterISOLanguageName != "en" && _currentCulture.TwoLetterISOLanguageName != "de" && _currentCulture.TwoLetterISOLanguageName != "fr" && _currentCulture.TwoLetterISOLanguageName != "ja" && _currentCulture.TwoLetterISOLanguageName != "es" && _currentCulture.TwoLetterISOLanguageName != "pl")
                {
                    _currentCulture = CultureInfo.CreateSpecificCulture("en");
                    OnCultureChanged();
                }
                return _currentCulture;
            }
            set
            {
                 // The assigned value is not checked here; an unsupported culture is forced to
                 // English on the next read.
                 _currentCulture = value;
                 Thread.CurrentThread.CurrentCulture = _currentCulture;
                 Thread.CurrentThread.CurrentUICulture = _currentCulture;
                 OnCultureChanged();
            }
        }

        /// <summary>
        /// A second call throws even with a different provider; a null context from the provider is
        /// stored as is.
        /// </summary>
        public void Initialize(IContextProvider contextProvider)
        {
            AssertIsNotInitialized();
            _configurationContext = contextProvider.GetConfigurationContext();
            _isInitialized = true;
        }

        /// <summary>
        /// Returns entryID when the category or entry is unknown or has no texts. Otherwise it picks the text whose
        /// code equals the current two-letter name, so a "de-DE" column never matches. When there
        /// is no match, or the match is blank, it falls back to the first language column. Example:
        /// header "ID;en;de", row "btnOk;OK;Ok", culture fr gives "OK".
        /// </summary>
        public string GetValue(string categoryID, string entryID)
        {
            AssertIsInitialized();
            // Each lookup is a linear search over categories, entries and texts.
            var categoryEntry = _configurationContext.LanguageCategories.FirstOrDefault(it => it.ID == categoryID);
            if (categoryEntry == null) { return entryID; }
            var languageEntry = categoryEntry.LanguageEntries.FirstOrDefault(it => it.ID == entryID);
            if (languageEntry == null) { return entryID; }
            // Codes are compared with the two-letter name exactly and case-sensitively, so a
            // header "EN" never matches "en".
            var languageText = languageEntry.LanguageTexts.Any(it => it.LanguageCode == CurrentCulture.TwoLetterISOLanguageName) ? languageEntry.LanguageTexts.First(it => it.LanguageCode == CurrentCulture.TwoLetterISOLanguageName) : languageEntry.LanguageTexts.FirstOrDefault();
            if (languageText == null) { return entryID; }
            // Only a blank match falls back to the first text, and that text may itself be blank.
            if (languageText.Value.Trim() == "") { languageText = languageEntry.LanguageTexts.First(); }
            return languageText.Value;
        }

        private void AssertIsInitialized()
        {
            // Thrown when GetValue runs before Initialize.
            if (!_isInitialized) { throw new Exception("The MultiLanguage provider is not initialized. Initialize it first."); }
        }

        private void AssertIsNotInitialized()
        {
            // Prevents the context from being replaced after bindings have read texts.
            if (_isInitialized) { throw new Exception("The MultiLanguage provider is already initialized."); }
        }
    }
}
