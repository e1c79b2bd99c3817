/*
 * Lists the Retom add-on choices, with Auto as the zero-valued first member.
 */
using DranoVan.RetomConfig.View;
using DranoVan.Threading.Communication.Enums;
using DranoVan.Threading.Communication.Resources;
using DranoVan.Windows.Resources;

namespace DranoVan.RetomConfig.ViewModel
{
    public enum AdditionsEnum
    {
        /// <summary>
        /// Auto is zero, so an unset field reads as Auto.
        /// </summary>
        Auto,
        Ret10,
        RetTN,
        Ret64_32,
        Ret61850
    }
}
