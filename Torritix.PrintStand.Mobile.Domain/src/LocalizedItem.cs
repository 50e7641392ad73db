/*
 * Holds one translation entry: the source text, a language, the translated text and a Translated
 * flag. Unlike several sibling entities, it declares no primary key attribute.
 */
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class LocalizedItem
    {
        private string original;
        private string language;
        private string translation;
        private bool translated;

        /// <summary>
        /// Original english name
        /// </summary>
        public string Original
        {
            get { return original; }
            set { original = value; }
        }

        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        public string Translation
        {
            get { return translation; }
            set { translation = value; }
        }

        /// <summary>
        /// This flag is independent of Translation. The class does not keep the two consistent, so
        /// callers must set both.
        /// </summary>
        public bool Translated
        {
            get { return translated; }
            set { translated = value; }
        }

        public LocalizedItem() {
        }
    }
}
