namespace NoahWebIntegration
{
    using NOAHBSIntegServerDBCore;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using System.Xml.Schema;

    internal class WebEngine
    {
        private bool isValidationSuccessful = true;
        private string _BsUser;
        private static WebEngine instance;

        /// <summary>
        /// Used as a schema ValidationEventHandler. Any event, warning or error alike, sets the
        /// flag to false; each validation starts with it true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void handlingValidation(object sender, ValidationEventArgs e)
        {
            this.isValidationSuccessful = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// The data must be well-formed XML and match the schemas (.xsd) in the schema folder, when there
        /// are any; result gets the reason it does not.
        /// </summary>
        public bool ValidateImportData(string data, ref string result)
        {
            isValidationSuccessful = true;
            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            if (Directory.Exists(GetSchemaFolderBase()))
            {
                foreach (string schema in Directory.GetFiles(GetSchemaFolderBase(), "*.xsd"))
                {
                    settings.Schemas.Add(null, schema);
                }
            }
            settings.ValidationEventHandler += handlingValidation;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(data ?? string.Empty), settings))
                {
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (XmlException e)
            {
                isValidationSuccessful = false;
                result = e.Message;
            }
            if (!isValidationSuccessful && result == null)
            {
                result = "The data does not match the import schema";
            }
            return isValidationSuccessful;
        }

        /// <summary>
        /// The folder xsd beside this assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSchemaFolderBase()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(WebEngine).Assembly.Location), "xsd");
        }

        /// <summary>
        /// Shared accessor for the engine, made on first use. The static instance field is the only
        /// storage for it here.
        /// </summary>
        public static WebEngine Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance ?? (instance = new WebEngine());
            }
        }
    }
}
