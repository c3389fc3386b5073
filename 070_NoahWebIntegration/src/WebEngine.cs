namespace NoahWebIntegration
{
    using NOAHBSIntegServerDBCore;
    using System.Runtime.CompilerServices;
    using System.Xml.Schema;

    internal class WebEngine
    {
        private bool isValidationSuccessful = true;
        private string _BsUser;
        private static WebEngine instance;

        /// <summary>
        /// Used as a schema ValidationEventHandler. Any event, warning or error alike, sets the
        /// flag to false. Nothing shown sets it back to true, so one failure persists for the life
        /// of the instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void handlingValidation(object sender, ValidationEventArgs e)
        {
            this.isValidationSuccessful = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateImportData(string data, ref string result)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSchemaFolderBase()
        {
            return null;
        }

        /// <summary>
        /// Shared accessor for the engine. The static instance field is the only storage for it
        /// here.
        /// </summary>
        public static WebEngine Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
    }
}
