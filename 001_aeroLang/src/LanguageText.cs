/*
 * One translation: a language code from the CSV header and its trimmed cell.
 */
namespace aeroLang
{
    public class LanguageText
    {
        public string LanguageCode { get; set; }

        public string Value { get; set; }
    }
}
