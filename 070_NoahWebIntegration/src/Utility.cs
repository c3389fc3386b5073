/*
 * Holds static lookup tables for patient data types and a helper that reads a conformance level
 * from an XML document. A data type name maps to one or more numeric codes, and each code maps to
 * a PublicBlobInfo with four strings; a name is resolved by taking its code list and looking each
 * code up in DatatypeCode2AllInfo. Every code listed in the name mapping has an entry in the code
 * table, and the code table has no other keys, so that two-step lookup finds an entry for each
 * listed code. The static initializers fill the tables before any member of the class is used.
 */
namespace NoahWebIntegration
{
    using ICSharpCode.SharpZipLib.Zip;
    using NOAHBSIntegServerDBCore;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml;

    public class Utility
    {
        /// <summary>
        /// Fixed at 3, the same as the highest inner key in each schemadefs entry.
        /// </summary>
        public static readonly int NoahWELVOLIAConformanceLevel = 3;
        /// <summary>
        /// Codes are written in both hex and decimal: 0x81 and 130 are the consecutive values 129
        /// and 130, 0x83 and 0x84 are 131 and 132, 0x85 is 133, and 0x10 is 16. Each list keeps
        /// declaration order, so LabData yields 129 and then 130. The field is public and not
        /// readonly, so other code may replace the dictionary or edit its lists.
        /// </summary>
        public static Dictionary<string, List<int>> DatatypeName2DatatypeCodeMapping = new Dictionary<string, List<int>> { 
            { 
                "LetterContent",
                new List<int> { 1 }
            },
            { 
                "LabData",
                new List<int> { 0x81, 130 }
            },
            { 
                "LabReport",
                new List<int> { 0x83, 0x84 }
            },
            { 
                "VitalValues",
                new List<int> { 0x85 }
            },
            { 
                "Histogram",
                new List<int> { 15, 0x10 }
            },
            { 
                "Structured",
                new List<int> { 3, 4 }
            },
            { 
                "FullText",
                new List<int> { 5, 6 }
            }
        };
        /// <summary>
        /// The TypeOfData stored for a code does not always equal the name that leads to it:
        /// Structured leads to 3 and 4, whose TypeOfData values are WebPatientDataTypeStructured
        /// and WebPatientDataTypeLabData. Codes grouped under one name share prefix, httpnamespace
        /// and privatedatasectionname and differ only in TypeOfData. Readonly stops reassignment of
        /// the field, not changes to its contents.
        /// </summary>
        public static readonly Dictionary<int, PublicBlobInfo> DatatypeCode2AllInfo = new Dictionary<int, PublicBlobInfo> { 
            { 
                1,
                new PublicBlobInfo { 
                    TypeOfData = "LetterContent",
                    prefix = "PubXmlPrefixForLetterContent",
                    httpnamespace = "PubXmlHttpNameSpaceForLetterContent",
                    privatedatasectionname = "WebPatientDataTypeFullText"
                }
            },
            { 
                3,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypeStructured",
                    prefix = "PubXmlPrefixForStructured",
                    httpnamespace = "PubXmlHttpNameSpaceForStructured",
                    privatedatasectionname = "WebPatientDataTypeStructured"
                }
            },
            { 
                4,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypeLabData",
                    prefix = "PubXmlPrefixForStructured",
                    httpnamespace = "PubXmlHttpNameSpaceForStructured",
                    privatedatasectionname = "WebPatientDataTypeStructured"
                }
            },
            { 
                5,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypeRecordSummary",
                    prefix = "PubXmlPrefixForFulltext",
                    httpnamespace = "PubXmlHttpNameSpaceForFulltext",
                    privatedatasectionname = "WebPatientDataTypeFullText"
                }
            },
            { 
                6,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypeLabReport",
                    prefix = "PubXmlPrefixForFulltext",
                    httpnamespace = "PubXmlHttpNameSpaceForFulltext",
                    privatedatasectionname = "WebPatientDataTypeFullText"
                }
            },
            { 
                15,
                new PublicBlobInfo { 
                    TypeOfData = "Histogram",
                    prefix = "PubXmlPrefixForHistogram",
                    httpnamespace = "PubXmlHttpNameSpaceForHistogram",
                    privatedatasectionname = "HistogramSectionName"
                }
            },
            { 
                0x10,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypePDF",
                    prefix = "PubXmlPrefixForHistogram",
                    httpnamespace = "PubXmlHttpNameSpaceForHistogram",
                    privatedatasectionname = "HistogramSectionName"
                }
            },
            { 
                0x81,
                new PublicBlobInfo { 
                    TypeOfData = "LabData",
                    prefix = "PubXmlPrefixForLaboratoryData",
                    httpnamespace = "PubXmlHttpNameSpaceForLabData",
                    privatedatasectionname = "WebPatientDataTypeStructured"
                }
            },
            { 
                130,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypePicture",
                    prefix = "PubXmlPrefixForLaboratoryData",
                    httpnamespace = "PubXmlHttpNameSpaceForLabData",
                    privatedatasectionname = "WebPatientDataTypeStructured"
                }
            },
            { 
                0x83,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypeLabReport",
                    prefix = "PubXmlPrefixForLaboratoryReport",
                    httpnamespace = "PubXmlHttpNameSpaceForLabReport",
                    privatedatasectionname = "WebPatientDataTypeFullText"
                }
            },
            { 
                0x84,
                new PublicBlobInfo { 
                    TypeOfData = "WebPatientDataTypePDF",
                    prefix = "PubXmlPrefixForLaboratoryReport",
                    httpnamespace = "PubXmlHttpNameSpaceForLabReport",
                    privatedatasectionname = "WebPatientDataTypeFullText"
                }
            },
            { 
                0x85,
                new PublicBlobInfo { 
                    TypeOfData = "VitalValues",
                    prefix = "PubXmlPrefixForVitalparameters",
                    httpnamespace = "PubXmlHttpNameSpaceForVitalValues",
                    privatedatasectionname = "WebPatientDataTypeStructured"
                }
            }
        };
        private static readonly object UpdateWELVOLIAConfigFileLock = new object();
        /// <summary>
        /// Each string key maps to a SortedDictionary, so enumerating an entry's values goes in
        /// ascending key order 1, 2, 3 whatever order they were added in; each of the two entries
        /// here holds exactly those three keys. A missing outer key throws KeyNotFoundException
        /// through the indexer, while TryGetValue returns false.
        /// </summary>
        internal static readonly Dictionary<string, SortedDictionary<int, string>> schemadefs = new Dictionary<string, SortedDictionary<int, string>> {
            {
                "\a#\0N",
                new SortedDictionary<int, string> {
                    {
                        1,
                        "·\0°|\v$⏚[¬⁭|♪\n☼})‖⁬‡½F⏚♀-|ℂ|&⏚32\0808â©†2â‚¬|9⏚31â³‡(˜„−Ã©"
                    },
                    {
                        2,
                        "Â·\0¬„/⏚°△[¬⁭[«z}∆⊃‡±j⏚♀-[ℙ]z⏚32\0808â©†2â‚¬[8⏚31â³‡(˜„−Ã©"
                    },
                    {
                        3,
                        "·\0°˜(˜³˜'˜È‚¨˜v˜ˆ‚º˜v˜Žˆ∆†o˜Žˆ∆†ˆ„Š˜Žˆ∆†ˆ‚§˜Žˆ∆†ˆ‚˜\\⌽⁀…‡\\:.ˆÉ¯ˆÉˆ⁯ȶ‚v‚Š⏝―±˜³˜'˜È‚®˜v˜ˆ‚º˜v˜Žˆ∆†³˜Žˆ∆‡"
                    }
                }
            },
            {
                "â‚¬#\0N",
                new SortedDictionary<int, string> {
                    {
                        1,
                        "·\0°|\v$⏚[¬⁭|♪\n☼})‖⁬‡½F⏚♀-|ℂ|&⏚32\0808â©†2â‚¬|9⏚31â³‡(˜„−Ã©"
                    },
                    {
                        2,
                        "Â·\0¬„/⏚°△[¬⁭[«z}∆⊃‡±j⏚♀-[ℙ]z⏚32\0808â©†2â‚¬[8⏚31â³‡(˜„−Ã©"
                    },
                    {
                        3,
                        "·\0°˜(˜³˜'˜È‚¨˜v˜ˆ‚º˜v˜Žˆ∆†o˜Žˆ∆†ˆ„Š˜Žˆ∆†ˆ‚§˜Žˆ∆†ˆ‚˜\\⌽⁀…‡\\:.ˆÉ¯ˆÉˆ⁯ȶ‚v‚Š⏝‡ˆ‚—˜Žˆ∆†³˜Žˆ∆‡"
                    }
                }
            }
        };

        /// <summary>
        /// Declaring a static constructor, even an empty one, stops the runtime from running the
        /// field initializers early: they run just before the first access to a static member or
        /// the first instance is created.
        /// </summary>
        static Utility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateWELVOLIAConfigFile()
        {
            return true;
        }

        internal static string WELVOLIAConfigFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return string.Empty;
            }
        }

        internal static string InstalledWELVOLIAConfigFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the first element anywhere in the document carrying WelvoliaConformance. If no such
        /// element exists, node is null and a NullReferenceException follows. A value that is not
        /// an integer throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWelvoliaLevelAttribute(XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//*[@WelvoliaConformance]");
            // The XPath match means the attribute is present on any node it finds, so the indexer
            // does not return null here; Convert.ToInt32 accepts surrounding whitespace and a
            // sign, so ' 3 ' yields 3.
            return Convert.ToInt32(node.Attributes["WelvoliaConformance"].Value);
        }

        /// <summary>
        /// Plain holder of four strings with no checks; the code table keeps one instance per code,
        /// so changing a property changes it for every later lookup of that code.
        /// </summary>
        public class PublicBlobInfo
        {
            private string _TypeOfData;
            private string _prefix;
            private string _httpnamespace;
            private string _privatedatasectionname;

            public string TypeOfData
            {
                get
                {
                    return this._TypeOfData;
                }
                set
                {
                    this._TypeOfData = value;
                }
            }

            public string prefix
            {
                get
                {
                    return this._prefix;
                }
                set
                {
                    this._prefix = value;
                }
            }

            public string httpnamespace
            {
                get
                {
                    return this._httpnamespace;
                }
                set
                {
                    this._httpnamespace = value;
                }
            }

            public string privatedatasectionname
            {
                get
                {
                    return this._privatedatasectionname;
                }
                set
                {
                    this._privatedatasectionname = value;
                }
            }
        }
    }
}
