/*
 * One translatable key with its texts, one for each CSV language column that has a non-empty
 * header.
 */
using System.Collections.Generic;
namespace aeroLang
{
    public class LanguageEntry
    {
        public LanguageEntry(string id)
        {
            LanguageTexts = new List<LanguageText>();
            ID = id;
        }

        public string ID { get; private set; }

        public List<LanguageText> LanguageTexts { get; private set; }
    }
}
