/*
 * XAML markup extension that shows a translated text for a "category.entry" key and updates it
 * when the culture changes. ProvideValue looks up the text through the MultiLanguageProvider
 * singleton, which must be initialized first, and registers this instance as a listener. It also
 * stores the target object and the CLR property whose name matches the dependency property. When
 * the provider raises a culture change, InformCultureChanged reads the text again and sets it on
 * that property by reflection, ignoring any exception.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Reflection;

namespace aeroLang
{
    public class MultiLanguage : MarkupExtension, IEventListener
    {
        private readonly string _categoryID;
        private readonly string _entryID;
        private readonly string _key;
        private DependencyObject _targetObject;
        private PropertyInfo _targetProperty;
        /// <summary>
        /// For "MP.btnOk" the category is "MP" and the entry "btnOk"; a key with no dot or more
        /// than one keeps both IDs null.
        /// </summary>
        public MultiLanguage(string key)
        {
            _key = key;
            string[] keys;
            keys = key.Split('.');
            if (keys.Length != 2) { return; }
            _categoryID = keys[0];
            _entryID = keys[1];
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                var provideValueTarget = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));

                string tname = provideValueTarget.TargetObject.GetType().Name;
                
                // For a target named SharedDp, as used for templates, the text is returned without
                // storing an object or property, so later culture changes have nothing to update
                // here.
                if (tname == "SharedDp")
                {
                    var val = MultiLanguageProvider.Instance.GetValue(_categoryID, _entryID);
                    MultiLanguageProvider.Instance.AddListener(this);
                    return (val);
                }
                // Inline targets such as a Run are no FrameworkElement, but still get the text.
                _targetObject = (DependencyObject)provideValueTarget.TargetObject;
                if (_targetObject is FrameworkElement element) { element.Unloaded += _targetObject_Unloaded; }

                // A TargetProperty that is not a DependencyProperty, or a target that is not a
                // DependencyObject, throws a cast exception and yields ErrorDisplayText.
                var p = (DependencyProperty)provideValueTarget.TargetProperty;
                // Reflection needs a public CLR wrapper with the same name as the dependency
                // property, such as Text for TextProperty.
                _targetProperty = _targetObject.GetType().GetProperty(p.Name);
                MultiLanguageProvider.Instance.AddListener(this);

                return MultiLanguageProvider.Instance.GetValue(_categoryID, _entryID);
            }
            // Den Fehler gleich der ersten zurück geben um vor allem den Versuch zu machen 
            // Kurz vor Weiterverarbeitung abzublocken.
            catch (Exception) { return MultiLanguageProvider.ErrorDisplayText; }
        }

        void _targetObject_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the thread that changed the culture; any failure, including a null target
        /// property, is silently ignored.
        /// </summary>
        public void InformCultureChanged()
        {
            try
            {
                var val = MultiLanguageProvider.Instance.GetValue(_categoryID, _entryID);
                _targetProperty.SetValue(_targetObject, val, null);
            }
            catch (Exception) { return; }
        }
    }
}
