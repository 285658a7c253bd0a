namespace Torrimex.Toolkit.LanguageTranslation
{
    /// <summary>
    /// Translates user texts. The product's texts are English and there are no other tables.
    /// </summary>
    public static class LT
    {
        /// <summary>
        /// Returns the translation of the text: the text itself.
        /// </summary>
        public static string Get(string text)
        {
            return text;
        }
    }
}
