/*
 * Transaction and account operations: transactions are created, fetched and cancelled by integer
 * ID, and product orders are resolved to their transaction or item ID. Register binds a module API
 * object to an integer module ID, and the read-only properties report the account count, user
 * type, database ID and two enabled flags.
 */
namespace Privevex.Noah.Modules
{
    using Privevex.Noah.Common;

    internal interface IEtonaModuleAPI
    {
        Addresses GetAddresses();
        void Register(object moduleAPI, int moduleId);
        Transaction CreateTransaction(bool IsUnBoundTransaction, TransactionOrderType orderType, string transactionDescription);
        Transaction GetTransaction(int TransactionID);
        void CancelTransaction(int TransactionID);
        void SendReceive();
        void ClearHighImportance(int statusUpdateID);
        int GetProductOrderTransactionItemId(object productOrder);
        Transaction GetTransactionObjectFromProductOrderAction(object productOrder);
        /// <summary>
        /// Both account update methods take the list as an untyped object, so the compiler does not
        /// check the list's type.
        /// </summary>
        void UpdateAccounts(object AccountList);
        void UpdateAccountsFromWebService(object AccountList);
        bool ContainsAccount(string accountID);

        int AccountsCount { get; }
        UserType CurrentUserType { get; }
        string DatabaseId { get; }
        bool IseTONAEnabled { get; }
        bool IsSendReceiveEnabled { get; }
    }
}
