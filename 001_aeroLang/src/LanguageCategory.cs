/*
 * A named group of entries; GetValue finds the first category with a matching ID, then the first
 * matching entry inside it.
 */
using System.Collections.Generic;
namespace aeroLang
{
    public class LanguageCategory
    {
        public LanguageCategory(string id)
        {
            LanguageEntries = new List<LanguageEntry>();
            ID = id;
        }

        public List<LanguageEntry> LanguageEntries { get; private set; }

        public string ID { get; private set; }
    }
}
