/*
 * Runs one of two console commands chosen by the first argument. "lang" loads
 * MultiLanguageProvider from an in-code table, then prints every key's text once per culture code
 * given. "hash" encodes each text as UTF-8, hashes it through CManHash into unmanaged memory and
 * prints the digest as hex. Any other input prints usage and exits with 1.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using aeroLang;

namespace example
{
    /// <summary>
    /// A caller of both libraries: "lang CODE..." prints texts in each language, "hash TEXT..."
    /// prints the SHA-512 of each text.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Each row is a key followed by one text per entry of Codes, in the same order, so row[i +
        /// 1] pairs with Codes[i].
        /// </summary>
        private static readonly string[][] Rows =
        {
            new[] { "btnOk", "OK", "OK", "D'accord" },
            new[] { "btnCancel", "Cancel", "Abbrechen", "Annuler" },
        };

        private static readonly string[] Codes = { "en", "de", "fr" };

        /// <summary>
        /// Builds the table in code: MInitLanguage shows a WPF message box when language.csv is
        /// missing, which Mono can't load.
        /// </summary>
        private class ExampleContextProvider : IContextProvider
        {
            public ConfigurationContext GetConfigurationContext()
            {
                var category = new LanguageCategory("MP");
                foreach (var row in Rows)
                {
                    var entry = new LanguageEntry(row[0]);
                    for (int i = 0; i < Codes.Length; i++)
                    {
                        entry.LanguageTexts.Add(new LanguageText { LanguageCode = Codes[i], Value = row[i + 1] });
                    }
                    category.LanguageEntries.Add(entry);
                }
                // The collection initializer adds the category to the existing LanguageCategories
                // list.
                return new ConfigurationContext { LanguageCategories = { category } };
            }
        }

        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "lang")
            {
                var provider = MultiLanguageProvider.Instance;
                provider.Initialize(new ExampleContextProvider());
                foreach (string code in args.Skip(1))
                {
                    // An unknown culture code throws CultureNotFoundException here.
                    provider.CurrentCulture = new CultureInfo(code);
                    Console.WriteLine(provider.GetCurLangName() + ": " + string.Join(", ", Rows.Select(row => provider.GetValue("MP", row[0]))));
                }
                return 0;
            }
            if (args.Length > 0 && args[0] == "hash")
            {
                foreach (string text in args.Skip(1))
                {
                    Console.WriteLine(Sha512Hex(Encoding.UTF8.GetBytes(text)));
                }
                return 0;
            }
            Console.Error.WriteLine("usage: example.exe lang CODE... | hash TEXT...");
            return 1;
        }

        private static unsafe string Sha512Hex(byte[] bytes)
        {
            byte* digest = null;
            int size = 0;
            using (var hash = new CManHash())
            {
                // fixed gives a null pointer for an empty array, and CManHash refuses a null input.
                byte[] buffer = bytes.Length > 0 ? bytes : new byte[1];
                // The length passed is bytes.Length, not buffer.Length, so for empty input zero
                // bytes are hashed and the padding byte is ignored.
                fixed (byte* p = buffer) { hash.ComputeSHA512(p, bytes.Length, &digest, &size); }
            }
            var hex = new StringBuilder();
            // Each of the 64 digest bytes becomes two lowercase hex digits, giving 128 characters.
            for (int i = 0; i < size; i++) { hex.Append(digest[i].ToString("x2")); }
            // The digest block comes from Module1.Allocate, so it is freed here, after the loop
            // has finished reading it.
            Marshal.FreeHGlobal((IntPtr)digest);
            return hex.ToString();
        }
    }
}
