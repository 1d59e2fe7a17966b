/*
 * Loads translations from a semicolon- or tab-separated language.csv under the current directory
 * into a single category "MP", wrapped in a ConfigurationContext for the provider. The file is
 * copied to a temporary file, that copy is parsed row by row into entries and texts, and then it
 * is deleted. The first row supplies the language codes, and each later row becomes one entry
 * whose first cell is its ID. A separate helper writes the neutral cultures known to .NET to a CSV
 * file.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace aeroLang
{
    public class MInitLanguage : IContextProvider
    {
        public ConfigurationContext GetConfigurationContext()
        {
            LanguageCategory languageCategory = new LanguageCategory("MP");
            // The path is built from the process's current directory, not from the executable's
            // location.
            string langFilePath = Directory.GetCurrentDirectory() + "\\aeroCom\\res\\language.csv";
            if (File.Exists(langFilePath))
            {
                // Any leftover copy is deleted before copying, because File.Copy without overwrite
                // throws if the target exists; the reader opens only this copy.
                string langFilePathTemp = langFilePath + "_tmp";
                File.Delete(langFilePathTemp);
                File.Copy(langFilePath, langFilePathTemp);
                // The bool result is ignored, so an empty file still yields a context whose
                // category has no entries.
                ReadLanguageCSV(langFilePathTemp, languageCategory);
                File.Delete(langFilePathTemp);
            }
            else
            {
                MessageBox.Show("die language.csv fehlt", "Fehler beim Laden der Sprachdatei", MessageBoxButton.OK);
                // With null here, the provider's context is null after Initialize.
                return null;
            }
            return new ConfigurationContext
            {
                LanguageCategories =
                {
                    languageCategory
                }
            };
        }

        /// <summary>
        /// Each line is split on both ';' and '\t' with no quoting, so a value containing either
        /// character spills into the next column. Example: header "ID;en;;fr" and row "k1; Yes ; x
        /// ;Oui" give entry "k1" with en="Yes" and fr="Oui"; "x" falls under the empty header and
        /// is dropped.
        /// </summary>
        private bool ReadLanguageCSV(string langFilePath, LanguageCategory langCat)
        {
            StreamReader sr = new StreamReader(File.OpenRead(langFilePath));

            bool isID;
            string id, ltcode;
            LanguageEntry languageEntry = null;

            if (sr == null) { return false; }

            try
            {
                string s = sr.ReadLine();
                if (s == null) { return false; }
                //auf tab abändern
                s = s.Replace(';', '\t');
                // header[0] is the ID column heading and is never used as a code.
                string[] header = s.Split('\t');

                s = sr.ReadLine();
                while (s != null)
                {
                    isID = false;
                    // Column 0 of the header is the ID heading, so language columns are matched
                    // from 1 upward.
                    int column = 1;
                    s = s.Replace(';', '\t');
                    string[] tarr = s.Split('\t');
                    
                    foreach (string field in tarr) 
                    {
                        string x = field.Trim();
                        // The first field of each row is taken as the entry ID, even if it is
                        // empty.
                        if (!isID) 
                        { 
                            isID = true; 
                            id = x; 
                            languageEntry = new LanguageEntry(id); 
                        }
                        else if (column < header.Length)
                        {
                            ltcode = header[column++].Trim();
                            if (ltcode != "")
                            {
                                var languageText = new LanguageText { LanguageCode = ltcode, Value = x };
                                languageEntry.LanguageTexts.Add(languageText);
                            }
                        }
                    }
                    // Every line is added, so a blank line becomes an entry with an empty ID and
                    // no texts; a duplicate ID is shadowed by the earlier entry in GetValue.
                    langCat.LanguageEntries.Add(languageEntry);
                    s = sr.ReadLine();
                }
            }
            catch { if (sr != null) { sr.Close(); } }
            finally { if (sr != null) { sr.Close(); } }
            return true;
        }

        public string CreateCulturesFile()
        {
            string culturesCSV = "";
            // Each line is "Name;EnglishName" ended by "\n", one for each neutral culture.
            foreach (var cultureInfo in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                culturesCSV += (cultureInfo.Name);
                culturesCSV += (";" + cultureInfo.EnglishName);
                culturesCSV += "\n";
            }
            string currPath = Directory.GetCurrentDirectory() + "\\cult_lang.csv";
            // The StreamWriter replaces any existing cult_lang.csv in the current directory.
            StreamWriter sw = new StreamWriter(currPath);
            sw.Write(culturesCSV);
            sw.Close();

            return culturesCSV;
        }
    }
}
