using Privevex.Noah.ClientIF;
using CommonUtil;
using Privevex.Noah.Common;

namespace Privevex.Noah.Modules{
    /// <summary>
    /// eTONA's ordering service (transactions, accounts, addresses, send/receive) is shipped by no
    /// part here: its members answer that nothing is there; the database id is the client's.
    /// </summary>
    internal class EtonaModuleAPI : IEtonaModuleAPI {
        public EtonaModuleAPI() {
        }

        public Addresses GetAddresses() {
            return null;
        }

        public void Register(object moduleAPI, int moduleId) {
        }

        /// <summary>
        /// Returns null for every argument, so callers must handle a missing transaction.
        /// </summary>
        public Transaction CreateTransaction(bool IsUnBoundTransaction, TransactionOrderType orderType, string transactionDescription) {
            return null;
        }

        public Transaction GetTransaction(int TransactionId) {
            return null;
        }


        public void CancelTransaction(int TransactionId) {
        }

        public void SendReceive() {
        }

        public void ClearHighImportance(int statusUpdateId) {
        }

        /// <summary>
        /// 0 is returned for any product order, including null.
        /// </summary>
        public int GetProductOrderTransactionItemId(object productOrder) {
            return 0;
        }

        public Transaction GetTransactionObjectFromProductOrderAction(object productOrder) {
            return null;
        }

        #region IAccountsManager Members

        public int AccountsCount {
            get { return 0; }
        }

        public void UpdateAccounts(object AccountList) {
        }

        public void UpdateAccountsFromWebService(object AccountList) {
        }

        public bool ContainsAccount(string accountId) {
            return false;
        }

        #endregion

        /// <summary>
        /// Gets the current user type of the NOAH client
        /// </summary>
        public UserType CurrentUserType {
            get { return UserType.Undefined; }
        }

        /// <summary>
        /// Gets the database identifier
        /// </summary>
        public string DatabaseId {
            get { return Global.Root.NoahProperties == null ? null : Global.Root.NoahProperties.ManagedDbName; }
        }

        public bool IseTONAEnabled {
            get { return false; }
        }

        public bool IsSendReceiveEnabled {
            get { return false; }
        }
    }
}
