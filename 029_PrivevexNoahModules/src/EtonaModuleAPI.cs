using Privevex.Noah.ClientIF;
using CommonUtil;
using Privevex.Noah.Common;

namespace Privevex.Noah.Modules{
    /// <summary>
    /// Every member returns a fixed value: null for objects, 0 for ids and counts, true for the
    /// flags.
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

        /// <summary>
        /// Reports true for any id, including null or empty, so it cannot be used to tell known
        /// accounts from unknown ones.
        /// </summary>
        public bool ContainsAccount(string accountId) {
            return true;
        }

        #endregion

        /// <summary>
        /// Gets the current user type of the NOAH client
        /// </summary>
        public UserType CurrentUserType {
            // Yields the first member of UserType, whatever the real user is.
            get { return default(UserType); }
        }

        /// <summary>
        /// Gets the database identifier
        /// </summary>
        public string DatabaseId {
            get { return null; }
        }

        public bool IseTONAEnabled {
            get { return true; }
        }

        public bool IsSendReceiveEnabled {
            get { return true; }
        }
    }
}
