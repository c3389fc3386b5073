/*
 * Order is 0. Return is 1 even though it is declared after Repair (2), so rely on the values
 * rather than the declaration order.
 */
namespace Privevex.Noah.Common
{
    public enum TransactionOrderType
    {
        Order,
        Repair = 2,
        Return = 1,
        WarrantyPurchase = 3,
        WarrantyExtension = 4,
        WarrantyAssignment = 5,
        Undefined = -1,
    }
}
