/*
 * Serializable settings holder with the IsAutomaticTransmissionEnabled and
 * IsManuelTransmissionEnabled switches, an int array of valid export data type codes, and three
 * strings naming a custom metadata assembly, control and assembly version. Each property stores
 * and returns its value unchanged, so nothing here checks the codes or the assembly strings.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class Noah4WELVOLIAConfiguration
    {
        /// <summary>
        /// Both bool fields default to false, so a newly constructed configuration has both
        /// transmission switches off.
        /// </summary>
        private bool isAutomaticTransmissionEnabled;

        public bool IsAutomaticTransmissionEnabled
        {
            get
            {
                return isAutomaticTransmissionEnabled;
            }
            set
            {
                isAutomaticTransmissionEnabled = value;
            }
        }

        private bool isManuelTransmissionEnabled;

        public bool IsManuelTransmissionEnabled
        {
            get
            {
                return isManuelTransmissionEnabled;
            }
            set
            {
                isManuelTransmissionEnabled = value;
            }
        }

        /// <summary>
        /// Null until set. The getter returns the stored array itself, so changing an element
        /// through it alters this configuration.
        /// </summary>
        private int[] validExportDataTypeCodes;

        public int[] ValidExportDataTypeCodes
        {
            get
            {
                return validExportDataTypeCodes;
            }
            set
            {
                validExportDataTypeCodes = value;
            }
        }

        /// <summary>
        /// The three string fields stay null until they are assigned.
        /// </summary>
        private string customMetaDataAssemblyName;

        public string CustomMetaDataAssemblyName
        {
            get
            {
                return customMetaDataAssemblyName;
            }
            set
            {
                customMetaDataAssemblyName = value;
            }
        }

        private string customMetaDataControlName;

        public string CustomMetaDataControlName
        {
            get
            {
                return customMetaDataControlName;
            }
            set
            {
                customMetaDataControlName = value;
            }
        }

        private string customMetadataAssemblyVersion;

        public string CustomMetadataAssemblyVersion
        {
            get
            {
                return customMetadataAssemblyVersion;
            }
            set
            {
                customMetadataAssemblyVersion = value;
            }
        }
    }
}
