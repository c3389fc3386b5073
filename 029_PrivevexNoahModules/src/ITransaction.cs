/*
 * A transaction holds items, carries a StateType changed through ChangeState, and creates product
 * orders and status updates. Items, orders and updates pass as untyped objects. Id, order type,
 * user type and the unbound flag are read-only, and ConnectionInfo is the only settable property.
 */
namespace Privevex.Noah.Modules
{
    using Privevex.Noah.Common;
    using System.Collections.ObjectModel;

    internal interface ITransaction
    {
        int AttachActionItem(object actionItem);
        object AttachFileItem(string pathAndFilename);
        void ChangeState(StateType state);
        void RemoveItem(object actionItem);
        /// <summary>
        /// Items come back as a ReadOnlyCollection, so callers change them only through the attach
        /// and remove methods.
        /// </summary>
        ReadOnlyCollection<object> GetItems();
        void AttachStatusUpdate(object statusUpdate);
        object GetAction();
        object CreateProductOrder(string description);
        object CreateStatusUpdate(object productOrder, StatusUpdateType statusUpdate, string description);
        object ConnectionInfo { get; set; }
        int Id { get; }
        bool IsUnBoundTransaction { get; }
        StateType State { get; }
        TransactionOrderType TransactionOrderType { get; }
        UserType UserType { get; }
    }
}
