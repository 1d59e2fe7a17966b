/*
 * Tests the multi-language provider against a small in-memory table. Each test resets the
 * singleton through reflection and may initialize it with that table, then drives culture changes,
 * lookups and listeners. The last two tests cover MInitLanguage's culture file and its private CSV
 * reader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using aeroLang;
using Xunit;

// The provider is a process-wide singleton and the tests change the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Supplies one category, MP. The French text is a single space, which lets the lookup test
        /// show that a blank value falls back to English.
        /// </summary>
        private class TableProvider : IContextProvider
        {
            public ConfigurationContext GetConfigurationContext()
            {
                var category = new LanguageCategory("MP");
                category.LanguageEntries.Add(Entry("btnOk", "en", "OK", "de", "Gut", "fr", " "));
                category.LanguageEntries.Add(Entry("btnNo", "en", "No", "ja", "Iie"));
                return new ConfigurationContext { LanguageCategories = { category } };
            }

            /// <summary>
            /// Reads the arguments as alternating code and value pairs, so an odd count would run
            /// codesAndValues[i + 1] past the end.
            /// </summary>
            private static LanguageEntry Entry(string id, params string[] codesAndValues)
            {
                var entry = new LanguageEntry(id);
                for (int i = 0; i < codesAndValues.Length; i += 2)
                {
                    entry.LanguageTexts.Add(new LanguageText { LanguageCode = codesAndValues[i], Value = codesAndValues[i + 1] });
                }
                return entry;
            }
        }

        private class Listener : IEventListener
        {
            public int Calls;
            public void InformCultureChanged() { Calls++; }
        }

        /// <summary>
        /// Nulling the private static _instance makes Instance build a new provider. This keeps
        /// initialization, culture and listeners from an earlier test from leaking in, which
        /// matters because a second Initialize throws.
        /// </summary>
        private static MultiLanguageProvider Fresh(bool initialize = true)
        {
            typeof(MultiLanguageProvider).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var provider = MultiLanguageProvider.Instance;
            if (initialize) { provider.Initialize(new TableProvider()); }
            return provider;
        }

        [Fact]
        public void GetValue_gives_current_language_text_or_falls_back()
        {
            var provider = Fresh();
            // With German set, btnOk gives Gut, and an unknown category or ID returns the ID
            // itself. Spanish has no text and French only a blank one, so both yield the English
            // OK.
            provider.CurrentCulture = new CultureInfo("de");
            Assert.Equal("Gut", provider.GetValue("MP", "btnOk"));
            Assert.Equal("btnOk", provider.GetValue("XX", "btnOk"));
            Assert.Equal("missing", provider.GetValue("MP", "missing"));
            provider.CurrentCulture = new CultureInfo("es");
            Assert.Equal("OK", provider.GetValue("MP", "btnOk"));
            provider.CurrentCulture = new CultureInfo("fr");
            Assert.Equal("OK", provider.GetValue("MP", "btnOk"));
        }

        [Fact]
        public void Initialize_only_once_and_before_lookups()
        {
            var provider = Fresh(false);
            // Assert.Throws matches the exact type, so this must be a plain Exception.
            Assert.Throws<Exception>(() => provider.GetValue("MP", "btnOk"));
            provider.Initialize(new TableProvider());
            Assert.Throws<Exception>(() => provider.Initialize(new TableProvider()));
        }

        [Fact]
        public void CurrentCulture_sets_thread_cultures_and_informs_listeners()
        {
            var provider = Fresh(false);
            var kept = new Listener();
            var removed = new Listener();
            // Only the listener still registered should hear of the single change below.
            provider.AddListener(kept);
            provider.AddListener(removed);
            provider.RemoveListener(removed);

            provider.CurrentCulture = new CultureInfo("de-DE");

            Assert.Equal(1, kept.Calls);
            Assert.Equal(0, removed.Calls);
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            // Italian is not accepted, so it is replaced by English.
            provider.CurrentCulture = new CultureInfo("it");
            Assert.Equal("en", provider.CurrentCulture.TwoLetterISOLanguageName);
        }

        [Fact]
        public void CurLangName_maps_unsupported_languages_to_en()
        {
            var provider = Fresh(false);
            // Japanese survives as the current name, but GetASCurLangName maps it to en.
            provider.CurrentCulture = new CultureInfo("ja");
            Assert.Equal("ja", provider.GetCurLangName());
            Assert.Equal("en", provider.GetASCurLangName());
            provider.CurrentCulture = new CultureInfo("it");
            Assert.Equal("en", provider.GetCurLangName());
            Assert.Equal("en", provider.GetASCurLangName());
        }

        [Fact]
        public void AllConfiguredCultures_lists_each_table_language_and_invariant_once()
        {
            // Sequence equality checks order: languages in first-seen order, each as a specific
            // culture and en only once, then the invariant culture.
            var expected = new[] { "en", "de", "fr", "ja" }.Select(CultureInfo.CreateSpecificCulture).Concat(new[] { CultureInfo.InvariantCulture });
            Assert.Equal(expected, Fresh().AllConfiguredCultures);
        }

        [Fact]
        public void CreateCulturesFile_writes_cult_lang_csv_in_working_directory()
        {
            string old = Directory.GetCurrentDirectory();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                Directory.SetCurrentDirectory(dir);
                string text = new MInitLanguage().CreateCulturesFile();
                Assert.Contains("de;German\n", text);
                Assert.Equal(text, File.ReadAllText(Path.Combine(dir, "cult_lang.csv")));
            }
            finally
            {
                // The old directory is restored first, so the temporary folder is not current when
                // deleted.
                Directory.SetCurrentDirectory(old);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ReadLanguageCSV_maps_header_codes_to_columns()
        {
            string file = Path.GetTempFileName();
            // Splitting on ';' and tab gives the header ID, en, empty, de and the row btnOk, OK,
            // skipped, Gut, extra. After trimming, OK falls under en and Gut under de, while
            // skipped has an empty header and extra has none.
            File.WriteAllText(file, "ID;en;\tde\n btnOk ; OK ;skipped\t Gut ;extra\n");
            var category = new LanguageCategory("MP");
            var read = typeof(MInitLanguage).GetMethod("ReadLanguageCSV", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)read.Invoke(new MInitLanguage(), new object[] { file, category }));
            File.Delete(file);

            var entry = Assert.Single(category.LanguageEntries);
            Assert.Equal("btnOk", entry.ID);
            Assert.Equal(new[] { "en=OK", "de=Gut" }, entry.LanguageTexts.Select(t => t.LanguageCode + "=" + t.Value));
        }
    }
}
