/*
 * Callback the provider invokes on each live registered listener after a culture change.
 */
namespace aeroLang
{
    public interface IEventListener
    {
        void InformCultureChanged();
    }
}
