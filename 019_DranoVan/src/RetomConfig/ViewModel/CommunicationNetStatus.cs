/*
 * Status codes for a Retom network link: address conflicts, subnet mismatches, an offline device
 * or an update in progress.
 */
namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// Состояние сетевого канала связи
    /// </summary>
    public enum CommunicationNetStatus
    {
        /// <summary>
        /// NA is zero, so an unset status reads as NA.
        /// </summary>
        NA,
        OK,
        DuplicateIP,
        IpNotInRange,
        RetomIP_IsNotSubnet,
        ClientIP_IsNotSubnet,
        Retom_IsOffline,
        StatusIsUpdating
    }
}
