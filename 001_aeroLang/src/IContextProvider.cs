/*
 * Builds the translation tree; MultiLanguageProvider.Initialize calls it once and keeps the
 * result.
 */
namespace aeroLang
{
    public interface IContextProvider
    {
        ConfigurationContext GetConfigurationContext();
    }
}
