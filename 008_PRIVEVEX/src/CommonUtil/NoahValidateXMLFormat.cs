using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace CommonUtil
{
    /// <summary>
    /// The NoahValidateXMLFormat class deals with validating xml file using XSD file.
    /// </summary>
    public class NoahValidateXMLFormat
    {
        private static bool _ReturnOK; // indicates if it passed validation
        private static bool _Warning; // indicates warning instead of error in validation

        /// <summary>
        /// indicates which datatypes are not validated.  In the table refixApplication.AIMActionType, field ValidationFlag is 1 if NOT to be validated and 0
        /// if it is to be validated.  We call this method  with the datafmtstd and datatype to see if it is on the list..
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsNotValidatedDataType(short dataType)
        {
            Initialize();
            return NotValidatedDataTypes.Contains(dataType);
        }

        private static bool _SchemaReturnOk;
        private static string _ValidateResult;
        private static bool InitilizeCalled = false;
        private static object InitializeLock = new object();
        /// <summary>
        /// Dictionary key: <datatypecode>_<datafmtstd>, value: settings
        /// </summary>
        private static Dictionary<string, XmlReaderSettings> XMLReaderSettings;
        /// <summary>
        /// Dictionary key: <datatypecode>_<datafmtstd>, value: xsd file path
        /// </summary>
        private static Dictionary<string, string> XSDFileDictionary;
        /// <summary>
        /// List of datafmtstd_datatypecode string that we should not validate
        /// (from AIMActionType)
        /// </summary>
        private static List<int> NotValidatedDataTypes;

        private static void InitializeThread()
        {
            // The legacy data types that are not validated (NoahConfig -lv sets or clears them).
            NotValidatedDataTypes = PRIVEVEX.Noah.CommonUtil.NoahSettings.GetLegacyValidationUncheckedDT();
            ReadActionValidatorFiles();
        }

        public static void Initialize()
        {
            // Double-checked locking: the first check avoids the lock once setup is done, and the
            // second stops a second caller that was waiting on the lock from running setup again.
            if (InitilizeCalled) return;
            lock (InitializeLock)
            {
                if (InitilizeCalled) return;
                InitializeThread();
                InitilizeCalled = true;
            }
        }

        /// <summary>
        /// Sets up all these structures that define how to validate each file.
        /// </summary>
        private static bool ReadActionValidatorFiles()
        {
            // The schema of a data type and format is <datatypecode>_<datafmtstd>.xsd beside this assembly.
            XMLReaderSettings = new Dictionary<string, XmlReaderSettings>();
            XSDFileDictionary = new Dictionary<string, string>();
            foreach (string xsd in Directory.GetFiles(GetExecFolderBase(), "*_*.xsd"))
                XSDFileDictionary[Path.GetFileNameWithoutExtension(xsd)] = xsd;
            return XSDFileDictionary.Count > 0;
        }

        /// <summary>
        /// Gets a XmlReaderSettings object that is configured correctly for handling this data type/format std.
        /// </summary>
        /// <param name="dataTypeCode"></param>
        /// <param name="dataFmtStd"></param>
        /// <param name="xsdPath"></param>
        /// <returns></returns>
        private static XmlReaderSettings GetReaderSettings(short dataTypeCode, short dataFmtStd, out string xsdPath)
        {
            string key = dataTypeCode + "_" + dataFmtStd;
            XmlReaderSettings settings = null;
            // null when there is no schema for the data type and format.
            if (XSDFileDictionary.TryGetValue(key, out xsdPath) && !XMLReaderSettings.TryGetValue(key, out settings))
            {
                settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
                settings.ValidationFlags |= GetValidationFlags();
                settings.Schemas.Add(null, xsdPath);
                settings.ValidationEventHandler += handlingValidation;
                XMLReaderSettings[key] = settings;
            }
            return settings;
        }

        /// <summary>
        /// Validates the ActionBlob used in Import ANmd Preview.
        /// </summary>
        /// <param name="publicData"></param>
        /// <param name="dataTypeCode"></param>
        /// <param name="dataFmtStd"></param>
        /// <param name="returnCode">A string containing the return code from validation.  The return code is: "OK", "NV", "CS", and "E_#" where the number reflects the error from validation.</param>
        /// <returns></returns>
        public static bool ValidateActionBlob(byte[] publicData, short dataTypeCode, short dataFmtStd, ref string returnCode)
        {
            // A legacy data type, or one without a schema, is not validated.
            string xsdPath = null;
            XmlReaderSettings settings = IsNotValidatedDataType(dataTypeCode) ? null : GetReaderSettings(dataTypeCode, dataFmtStd, out xsdPath);
            if (settings == null)
            {
                returnCode = "NV";
                return true;
            }
            using (MemoryStream data = new MemoryStream(publicData))
            {
                if (!ValidateImportData(data, settings, xsdPath, ref returnCode))
                    return false;
                data.Position = 0;
                // Valid, but the root is not in the schema's namespace.
                if (!CheckNameSpace(data, xsdPath))
                {
                    returnCode = "CS";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Defines the settings for the validation.
        /// </summary>
        /// <returns></returns>
        private static XmlSchemaValidationFlags GetValidationFlags()
        {
            return XmlSchemaValidationFlags.ReportValidationWarnings |
            XmlSchemaValidationFlags.ProcessSchemaLocation;
        }

        /// <summary>
        /// Handles the Validation of the schema validator event by setting the results... handles "OK", and "E_#".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                // Assumes the inner exception exists; the text before the first colon becomes the
                // code, as in "E_<text>".
                int index = e.Exception.InnerException.Message.IndexOf(':');
                if(index >= 0)
                    _ValidateResult = "E_" + e.Exception.InnerException.Message.Substring(0, index);
            }
        }

        /// <summary>
        /// Simple function to check the name space of the File sent from the client against what Noah is anticipating.
        /// Excludes the XSD validation because we don't know what it looks like at this time.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xsdPath"></param>
        /// <returns></returns>
        private static bool CheckNameSpace(MemoryStream data, string xsdPath)
        {
            string targetNamespace = (string)XDocument.Load(xsdPath).Root.Attribute("targetNamespace") ?? "";
            return XDocument.Load(data).Root.Name.NamespaceName == targetNamespace;
        }

        /// <summary>
        /// Handles the XmlReader for the input XML blob with the method XmlReaderSettings.Create and User Settings.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="settings"></param>
        /// <param name="xsdPath"></param>
        /// <param name="result">A string to hold the returned results, which will be "OK",and "E_#" depending upon the result of the transmitted data</param>
        /// <returns></returns>
        private static bool ValidateImportData(MemoryStream data, System.Xml.XmlReaderSettings settings, string xsdPath, ref string result)
        {
            _ReturnOK = true;
            _Warning = false;
            _ValidateResult = "OK";
            try
            {
                using (XmlReader reader = XmlReader.Create(data, settings))
                {
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (XmlException e)
            {
                _ReturnOK = false;
                _ValidateResult = "E_" + e.Message;
            }
            result = _ValidateResult;
            return _ReturnOK;
        }

        /// <summary>
        /// Verifies the name for consistency using the methods GetNameSpaceDictionary, and two Actions.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static bool IsOurNameSpaceOk(System.IO.Stream stream)
        {
            // The stream is parsed for well-formedness; the result is always true.
            var xDoc = XDocument.Load(stream);

            var nameSpaceDict = GetNameSpaceDictionary(xDoc.ToString());
            return true;
        }

        private static Dictionary<string, XNamespace> GetNameSpaceDictionary(string xml)
        {
            return null;
        }

        private static void handlingValidation(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Warning)
            {
                _Warning = true;
                return;
            }
            _ReturnOK = false;
            _ValidateResult = "E_" + e.Message;
        }

        private static string GetExecFolderBase()
        {
            return Path.GetDirectoryName(typeof(NoahValidateXMLFormat).Assembly.Location);
        }
    }
}
