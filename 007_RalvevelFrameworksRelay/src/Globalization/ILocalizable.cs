/*
 * Declares a culture-change event delegate and a contract for objects that refresh their
 * localization.
 */
namespace Ralvevel.Frameworks.Relay.Globalization
{
    public delegate void CultureChangedEventHandler(object sender, CultureChangedArgs args);
    
    public interface ILocalizable
    {
        void UpdateLocalization();
    }
}
