namespace Velnelin.Cloud.App.Public.Model {
    /// <summary>
    /// Each count is a 32-bit int that reads zero until set, so a freshly created instance reports
    /// no users, patients or actions.
    /// </summary>
    public class TenatntStatistics {
        #region Public Properties

        /// <summary>
        /// Gets or sets the no of users.
        /// </summary>
        /// <value>The no of users.</value>
        public int NoOfUsers { get; set; }

        /// <summary>
        /// Gets or sets the no of patients.
        /// </summary>
        /// <value>The no of patients.</value>
        public int NoOfPatients { get; set; }

        /// <summary>
        /// Gets or sets the no of actions.
        /// </summary>
        /// <value>The no of actions.</value>
        public int NoOfActions { get; set; }
        #endregion Public Properties
    }
}
