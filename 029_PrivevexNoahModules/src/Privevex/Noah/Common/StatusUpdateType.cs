/*
 * Status update kinds, numbered 0 (Transmitted) to 17 (ModificationRequest).
 */
namespace Privevex.Noah.Common
{
    public enum StatusUpdateType
    {
        Transmitted,
        OrderReceived,
        Accepted,
        Declined,
        ManufacturerRequest,
        Modified,
        Canceled,
        ProductionStatus,
        BackOrder,
        BackOrderFulfilled,
        ReceivedProduct,
        Shipped,
        PartialShipped,
        MemoUpdate,
        OrderPlacedViaPrinter,
        RequestCancel,
        TransmissionIssue,
        ModificationRequest,
        /// <summary>
        /// Mixed (-2) and Undefined (-1) lie below zero, so they can't clash with the numbered
        /// kinds.
        /// </summary>
        Mixed = -2,
        Undefined = -1,
    }
}
