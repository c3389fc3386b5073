using System.Xml;
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    internal class NOAHBSIntegValidation
    {
        public string Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string BsUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateBSPatientID()
        {
            // Always reports the business-system patient id as valid, whatever Data holds.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXML(ref string result)
        {
            // Returns true without writing to result, so the caller's string comes back unchanged.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetElementData(XmlNode objNode, string ElementName, XmlNamespaceManager nameSpace)
        {
            return null;
        }

        /// <summary>
        /// Backing field for Data; the Data getter returns null rather than this field.
        /// </summary>
        private string _Data;
        /// <summary>
        /// Backing field for BsUser, which has only a setter, so outside code can write this value
        /// but never read it back.
        /// </summary>
        private string _BsUser;
    }
}
