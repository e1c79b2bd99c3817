using System.Collections;
using System.IO;
using System.Resources;
using System.Text;
using Xunit;

namespace GaltaNex.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// A program's window merges "/&lt;assembly&gt;;component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml"
        /// and the language switch swaps the merged dictionaries named "Loc-…" to the other culture's
        /// file: every program carries both at that path, so named.
        /// </summary>
        [Fact]
        public void ProgramsCarryTheirLanguageDictionariesWhereTheWindowMergesThem()
        {
            foreach (var assembly in new[] { typeof(RetAuxDC.View.Plugin).Assembly, typeof(RetOscilloscope.Plugin).Assembly, typeof(NorteFen.Plugin).Assembly, typeof(ProgrammItem).Assembly })
            {
                string name = assembly.GetName().Name;
                var baml = new Hashtable();
                using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name + ".g.resources")))
                    foreach (DictionaryEntry entry in reader)
                        baml[entry.Key] = entry.Value;
                foreach (string culture in new[] { "ru-RU", "en-US" })
                {
                    var stream = (Stream)baml[("Resources/" + culture + "/LocalizationDictionary." + culture + ".baml").ToLowerInvariant()];
                    Assert.NotNull(stream);
                    var bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                    Assert.Contains("Loc-" + name, Encoding.UTF8.GetString(bytes));
                }
            }
        }
    }
}
