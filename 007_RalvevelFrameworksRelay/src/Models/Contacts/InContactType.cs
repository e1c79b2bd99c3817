/*
 * Enumerates the InContactType states; OFF is listed first and so is the default zero value.
 */
namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    public enum InContactType
    {
        OFF,
        NoLoad,
        SC,
        Pause,
        Active,
        RPO,
        RPV,
        RPV2
    }
}
