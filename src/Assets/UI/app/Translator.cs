// The current language; changing it re-skins every TranslatorImage.
public static class Translator
{
    private static Language _language = Language.english;

    public static Language language
    {
        get
        {
            return _language;
        }
        set
        {
            _language = value;
            TranslatorImage.refreshAll();
        }
    }
}
