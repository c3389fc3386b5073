using CommonControlsLibrary.Implementation;
using System.Windows.Controls;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// The EventArguments return Wizard Result TRUE/FALSE
    /// </summary>
    public class NoahWizardReturnEventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor and are exposed read-only, so an instance
        /// cannot change after creation.
        /// </summary>
        private NoahWizardResult result;
        /// <summary>
        /// This is an untyped payload. Receivers must know what the wizard put here and cast it,
        /// and it may be null.
        /// </summary>
        private object data;

        /// <summary>
        /// Initializes a new instance of the <see cref="NoahWizardReturnEventArgs"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="data">The data.</param>
        public NoahWizardReturnEventArgs(CommonControlsLibrary.Implementation.NoahWizardResult result, object data)
        {
            // No validation is done, so any result value and any data, including null, are
            // accepted as given.
            this.result = result;
            this.data = data;
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public NoahWizardResult Result
        {
            get { return result; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public object Data
        {
            get { return data; }
        }
    }
}
