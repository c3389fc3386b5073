using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    /// <summary>
    /// Checks the data of an import (ImportPatients) before it is taken in.
    /// </summary>
    internal class NOAHBSIntegValidation
    {
        public string Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Data;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Data = value;
            }
        }

        public string BsUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _BsUser = value;
            }
        }

        /// <summary>
        /// No two patients of the import carry the same back-end system patient ID (the second would be
        /// taken for the first); a patient without one is new. Call after ValidateXML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateBSPatientID()
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(_Data);
            XmlNamespaceManager nameSpace = new XmlNamespaceManager(doc.NameTable);
            string[] ids = doc.SelectNodes("//PatientSessionActions/Patient").Cast<XmlNode>().Select(node => GetElementData(node, "BESPI", nameSpace)).Where(id => !string.IsNullOrEmpty(id)).ToArray();
            return ids.Length == ids.Distinct().Count();
        }

        /// <summary>
        /// Well-formed XML that the import schemas (if any) accept; result gets the reason otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXML(ref string result)
        {
            return WebEngine.Instance.ValidateImportData(_Data, ref result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetElementData(XmlNode objNode, string ElementName, XmlNamespaceManager nameSpace)
        {
            XmlNode element = objNode.SelectSingleNode(ElementName, nameSpace);
            return element == null ? null : element.InnerText;
        }

        private string _Data;
        /// <summary>
        /// Backing field for BsUser, which has only a setter, so outside code can write this value
        /// but never read it back.
        /// </summary>
        private string _BsUser;
    }
}
