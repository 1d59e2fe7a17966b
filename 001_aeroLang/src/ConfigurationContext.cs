/*
 * Root of the loaded translations: a list of categories, created empty so object initializers can
 * add to it.
 */
using System.Collections.Generic;
namespace aeroLang
{
    public class ConfigurationContext
    {
        public ConfigurationContext()
        {
            LanguageCategories = new List<LanguageCategory>();
        }

        public List<LanguageCategory> LanguageCategories { get; set; }
    }
}
