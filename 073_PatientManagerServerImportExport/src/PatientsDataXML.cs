/*
 * Builds one XML export document for any number of patients and saves it to a file. The
 * constructor builds the data-type filter from the installed action converters, then creates the
 * root element and its namespace declarations. Each ExportPatient call fetches the patient and its
 * actions through BusinessAPI and converts each action's public data to format 500. It
 * pretty-prints that data as XML and appends a Patient subtree. XML_Finalize writes the whole
 * document to the file, so it must come after the last ExportPatient and before Dispose. XmlBase
 * supplies namespaced element creation and helpers that turn values into text and read them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Privevex.Noah.BusinessAPI;
using log4net;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
    public class PatientsDataXML : IDisposable
    {
        /// <summary>
        /// Invariant-culture format for action timestamps, for example 2021-03-04T09:15:00.
        /// </summary>
        private const string DateTimeXmlFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Date-only format used for the birth date and the patient creation date.
        /// </summary>
        private const string DateXmlFormat = "yyyy-MM-dd";

        private string _filename = "";
        private BusinessAPI _BusinessAPI;
        /// <summary>
        /// Initials already looked up, keyed by user ID, so each user is fetched at most once per
        /// exporter.
        /// </summary>
        private readonly Dictionary<int, string> cachedusers = new Dictionary<int, string>();
        /// <summary>
        /// Parenthesised, comma-separated list of exportable data-type codes such as "(1,129)",
        /// built once in the constructor and sent with every actions query.
        /// </summary>
        private string _Datatypes;
        /// <summary>
        /// The export being built up; it lives for the whole export and is written out only by
        /// XML_Finalize.
        /// </summary>
        private XmlDocument doc = new XmlDocument();
        private bool _disposed;
        private XmlBase xmlBase = new XmlBase();

        /// <summary>
        /// GetDataTypes runs first and reads BusinessAPI, so businessAPI must not be null.
        /// </summary>
        public PatientsDataXML(string filename, BusinessAPI businessAPI)
        {
            _BusinessAPI = businessAPI;
            _filename = filename;
            GetDataTypes();

            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

            // Every element is created with namespace index 0, so the root and all children carry
            // the "pt" prefix and its namespace from XmlBase.
            doc.AppendChild(xmlBase.CreateElement(doc, 0, "NOAH_Patients_Export"));

            // The declaration is inserted before the root only after the root exists, so it ends
            // up as the document's first node.
            doc.InsertBefore(dec, doc.DocumentElement);

            if (doc.DocumentElement != null)
            {
                doc.DocumentElement.SetAttribute("xsi:noNamespaceSchemaLocation", "PatientExport.xsd");
                doc.DocumentElement.SetAttribute("xmlns:aud", "http://www.privevex.com/Measurement/Audiogram");
                doc.DocumentElement.SetAttribute("xmlns:his", "http://www.privevex.com/Instrument/Selection");
                doc.DocumentElement.SetAttribute("xmlns:rem", "http://www.privevex.com/Measurement/RealEar");
                doc.DocumentElement.SetAttribute("xmlns:imp", "http://www.privevex.com/Measurement/Impedance");
                doc.DocumentElement.SetAttribute("xmlns:hif", "http://www.privevex.com/Instrument/Fitting");
                doc.DocumentElement.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            }
        }

        /// <summary>
        /// Sends a command object to BusinessAPI by reference and returns whatever object the API
        /// leaves in its place. This is the reply, not the input. The result is null when no API is
        /// set.
        /// </summary>
        private object DatabaseCommandHandler(Object cmd)
        {
            if (_BusinessAPI != null)
            {
                object param = cmd;
                _BusinessAPI.HandleNoahDataWrapper(ref param);
                return (param);
            }
            return (null);
        }

        /// <summary>
        /// On a cache miss the user is fetched and stored under the ID of the returned user. If no
        /// user or no initials come back, the fixed text "ABC" is returned and nothing is cached,
        /// so the next call for that ID queries again.
        /// </summary>
        private string GetUserInitials(int userid)
        {
            if (cachedusers.ContainsKey(userid))
            {
                return cachedusers[userid];
            }
            var q = new Noah4SystemCommand() {Command = Noah4SystemCommandEnum.GetUser, Data = userid};
            var u = DatabaseCommandHandler(q) as Noah4User;
            if (u != null && u.Initials != null)
            {
                cachedusers.Add(u.ID, u.Initials);
                return u.Initials;
            }
            return "ABC";
        }

        /// <summary>
        /// Returns false without changes when there is no root element. The patient is queried only
        /// after its Patient element has been appended, so an unknown patient ID throws and leaves
        /// that element empty in the document.
        /// </summary>
        public bool ExportPatient(int patientid)
        {
            if (doc.DocumentElement == null)
            {
                return (false);
            }

            var element = doc.DocumentElement.AppendChild(xmlBase.CreateElement(doc, 0, "Patient"));

            var cmd = new Noah4SystemCommand() {Command = Noah4SystemCommandEnum.GetPatient, Data = patientid};
            var p = DatabaseCommandHandler(cmd) as Noah4Patient;
            if (p == null)
            {
                throw new ApplicationException(string.Format("CSV Export unknown patientid {0}", patientid));
            }

            // Actions are collected before the XML is built, because GetPatientXML writes out the
            // ActionsCollection that AddActionsToXml fills. The two results are combined, so
            // either failure makes the export report false.
            var p4Xml = new Patient4XML(p);
            bool actionsOk = AddActionsToXml(p4Xml);
            return (GetPatientXML(p4Xml, ref doc, element) && actionsOk);
        }

        /// <summary>
        /// Saves the whole document to the file given to the constructor. After Dispose, doc is
        /// null and nothing is saved.
        /// </summary>
        public void XML_Finalize()
        {
            if (doc != null)
            {
                doc.Save(_filename);
            }
        }

        public void Dispose()
        {
            InternalDispose(true);
        }

        /// <summary>
        /// Runs once; later calls do nothing. It drops the document and the API reference, so this
        /// exporter cannot be reused afterwards.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    doc = null;
                    _BusinessAPI = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Linear search for a converter that matches all three values exactly: data type, source
        /// format and target format.
        /// </summary>
        private bool IsActionconverterInstalled(short dataType, short from, short to)
        {
            foreach (ActionConverter converter in _BusinessAPI.ActionConverters)
            {
                if (converter.DataType == dataType && converter.ToDataFmt == to && converter.FromDataFmt == from)
                {
                    return (true);
                }
            }
            return false;
        }

        /// <summary>
        /// Queries the patient's actions, restricted to the codes in _Datatypes, and adds one
        /// Action4XML per non-null action. The reply must be a Noah4SystemCommand whose Data is
        /// Noah4PatientActions, or the method returns false. The first action that throws is logged
        /// and ends the loop with false. Actions already added stay in the collection.
        /// </summary>
        private bool AddActionsToXml(Patient4XML p)
        {
            var qactions = new Noah4PatientActions();
            qactions.PatientID = p.ID;
            qactions.DataTypes = _Datatypes;

            var queryactions = new Noah4SystemCommand() {Command = Noah4SystemCommandEnum.GetActionsForPatient, Data = qactions};
            var cmdactions = DatabaseCommandHandler(queryactions) as Noah4SystemCommand;

            if (cmdactions == null) return false;

            var patientActions = cmdactions.Data as Noah4PatientActions;
            if (patientActions == null) return false;

            foreach (Noah4Action action in patientActions.Actions)
            {
                if (action != null)
                {
                    try
                    {
                        object dataOut = null;

                        // Data already in format 500 or above is used as stored. Lower formats,
                        // for example 100 or 200, are converted to 500 by the installed converter.
                        if (action.DataFmtStd >= 500)
                        {
                            dataOut = action.PublicBlob;
                        }
                        else
                        {
                            dataOut = _BusinessAPI.ConvertPublicData(action.DataTypeCode, action.DataFmtStd, 500, action.PublicBlob);
                        }

                        string s = GetActionObjectAsString(dataOut);

                        Action4XML a4xml = new Action4XML(action);
                        a4xml.XmlString = s;
                        a4xml.ConvertedBlob = dataOut as byte[];
                        p.ActionsCollection.Add(a4xml);

                    }
                    catch (Exception e)
                    {
                        log4net.l.log.Error("PatientmanagerServer.ImportExport.AddactionsToXml: " + e.ToString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string for null input. Otherwise the data must be a byte array, because
        /// GetString is called on the byte[] cast and any other type throws there; AddActionsToXml
        /// catches that. The UTF-8 decode only checks that there is content. The XML is parsed from
        /// the raw bytes, then written back out with one tab per nesting level.
        /// </summary>
        private string GetActionObjectAsString(object dataOut)
        {
            string s = string.Empty;
            if (dataOut == null)
            {
                return s;
            }

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] input = dataOut as byte[];

            s = encoding.GetString(dataOut as byte[]);
            if (s != null && s.Length > 0)
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities referenced
                // by the data.
                document.XmlResolver = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(input, 0, input.Length);
                    stream.Position = 0;
                    document.Load(stream);
                    stream.Close();
                }

                StringWriter sw = new StringWriter();

                XmlTextWriter tx = new XmlTextWriter(sw);
                tx.Indentation = 1;
                tx.IndentChar = '\t';
                tx.Formatting = Formatting.Indented;

                document.WriteTo(tx);

                s = sw.ToString();

                // Strips a leading declaration, for example "<?xml version=\"1.0\"?><Audiogram …"
                // becomes "<Audiogram …". A declaration is not allowed in the fragment that
                // GetPatientXML assigns to an element's InnerXml.
                if (s.StartsWith("<?xml"))
                {
                    int pos = s.IndexOf("?>");
                    if (pos > 0)
                    {
                        s = s.Remove(0, pos + ("?>").Length);
                    }
                }

                // Removes the schema-location and xsi namespace attributes by exact text match.
                // Attributes written any other way are left in place.
                s = s.Replace("xsi:noNamespaceSchemaLocation=\"AudiogramDataStandard.xsd\"", "");
                s = s.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
            }
            return (s);
        }

        /// <summary>
        /// Collects the codes of action categories that have a converter from format 100 to 500, or
        /// failing that from 200 to 500. For example, if only categories 1 and 129 qualify, the
        /// result is "(1,129)"; if none qualify, it is "()". The name first actually means "a code
        /// has already been written", so it controls the comma before each later code.
        /// </summary>
        private void GetDataTypes()
        {
            _Datatypes = "(";
            bool first = false;
            foreach (ActionCategory dataType in _BusinessAPI.ActionCategories)
            {
                if (IsActionconverterInstalled(dataType.Code, 100, 500))
                {
                    if (first)
                    {
                        _Datatypes += ",";
                    }
                    _Datatypes += dataType.Code.ToString();
                    first = true;
                }
                else if (IsActionconverterInstalled(dataType.Code, 200, 500))
                {
                    if (first)
                    {
                        _Datatypes += ",";
                    }
                    _Datatypes += dataType.Code.ToString();
                    first = true;
                }
            }
            _Datatypes += ")";
        }

        /// <summary>
        /// Builds a second Patient element, fills it with the patient fields and the Actions list,
        /// and appends it under node. Node is the Patient element created by ExportPatient, so the
        /// fields sit one level deeper. Null strings become empty elements through GetData. A
        /// failing action is logged with its XML and left out, the rest continue, and the result
        /// becomes false.
        /// </summary>
        private bool GetPatientXML(Patient4XML patient, ref XmlDocument doc, XmlNode node)
        {
            bool result = true;

            XmlElement xmlPatient = xmlBase.CreateElement(doc, 0, "Patient");

            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "NOAHPatientId", patient.ID.ToString()));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "NOAHPatientGUID", patient.PatientGUID.ToString()));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "NOAHPatientNumber", xmlBase.GetData(patient.PatientNo)));

            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "FirstName", xmlBase.GetData(patient.FirstName)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "LastName", xmlBase.GetData(patient.LastName)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "MiddleName", xmlBase.GetData(patient.MiddleName)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "ActivePatient", xmlBase.GetData(patient.ActivePatient)));

            // Any gender code other than male or female is written as "NotRecorded".
            string gender = "NotRecorded";

            switch (patient.Gender)
            {
                case PatientGenderCode.GN_MALE:
                    gender = "Male";
                    break;
                case PatientGenderCode.GN_FEMALE:
                    gender = "Female";
                    break;
            }

            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Gender", gender));

            DateTime birthDate = patient.BirthDate;
            // Both DateTime.MinValue and 30 Dec 1899 count as no birth date, and then the element
            // is left out entirely. CreateDate below is always written.
            if (birthDate != DateTime.MinValue && birthDate != new DateTime(1899, 12, 30))
            {
                xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "DateofBirth",
                    patient.BirthDate.ToString(DateXmlFormat, CultureInfo.InvariantCulture)));
            }

            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "CreatedBy", GetUserInitials(patient.UserID)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "UserId", patient.UserID.ToString()));

            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "CreateDate",
                patient.CreateDate.ToString(DateXmlFormat, CultureInfo.InvariantCulture)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Address1", xmlBase.GetData(patient.Address1)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Address2", xmlBase.GetData(patient.Address2)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Address3", xmlBase.GetData(patient.Address3)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Title", xmlBase.GetData(patient.Title)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Salutation", xmlBase.GetData(patient.Salutation)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "SSNumber", xmlBase.GetData(patient.SSNumber)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Zip", xmlBase.GetData(patient.Zip)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "City", xmlBase.GetData(patient.City)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Province", xmlBase.GetData(patient.Province)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Country", xmlBase.GetData(patient.Country)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "EMail", xmlBase.GetData(patient.EMail)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "HomePhone", xmlBase.GetData(patient.HomePhone)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "WorkPhone", xmlBase.GetData(patient.WorkPhone)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "MobilePhone", xmlBase.GetData(patient.MobilePhone)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Insurance1", xmlBase.GetData(patient.Insurance1)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Insurance2", xmlBase.GetData(patient.Insurance2)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Physician", xmlBase.GetData(patient.Physician)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Referral", xmlBase.GetData(patient.Referral)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Other1", xmlBase.GetData(patient.Other1)));
            xmlPatient.AppendChild(xmlBase.CreateElement(doc, 0, "Other2", xmlBase.GetData(patient.Other2)));

            var actionsnode = xmlBase.CreateElement(doc, 0, "Actions");

            foreach (var action in patient.ActionsCollection)
            {
                try
                {
                    XmlElement actionNode = xmlBase.CreateElement(doc, 0, "Action");

                    string actionType = string.Empty;
                    // Only the label is used here; the namespace index that GetPatientSchema
                    // returns is discarded. Unlisted codes leave actionType empty, so TypeOfData
                    // is written as an empty element.
                    xmlBase.GetPatientSchema(action.DataTypeCode, ref actionType);

                    XmlElement publicData = xmlBase.CreateElement(doc, 0, "PublicData");

                    // Assigning InnerXml parses the pretty-printed string from
                    // GetActionObjectAsString. Text that is not well-formed XML throws, and the
                    // catch below drops this action.
                    publicData.InnerXml = action.XmlString;

                    var a = actionNode;

                    a.AppendChild(xmlBase.CreateElement(doc, 0, "TypeOfData", actionType));
                    a.AppendChild(xmlBase.CreateElement(doc, 0, "Description", xmlBase.GetData(action.Description)));
                    if (action.CreateDate != DateTime.MinValue)
                        a.AppendChild(xmlBase.CreateElement(doc, 0, "ActionDate",
                            action.CreateDate.ToString(DateTimeXmlFormat, CultureInfo.InvariantCulture)));
                    if (action.LastModifiedDate != DateTime.MinValue)
                        a.AppendChild(xmlBase.CreateElement(doc, 0, "LastModifiedDate",
                            action.LastModifiedDate.ToString(DateTimeXmlFormat, CultureInfo.InvariantCulture)));
                    a.AppendChild(publicData);



                    actionsnode.AppendChild(actionNode);
                }
                catch (Exception ex)
                {
                    log4net.l.log.Error("Noah PatientData export error. : " + ex.ToString());
                    log4net.l.log.Error(action.XmlString);
                    result = false;
                }
            }

            // The Actions element is appended even when it has no children.
            xmlPatient.AppendChild(actionsnode);

            node.AppendChild(xmlPatient);

            return result;
        }
    }

    /// <summary>
    /// Pairs an XML prefix with its namespace URI for XmlBase's namespace table.
    /// </summary>
    internal class PrefixAndNameSpace
    {
        internal string NamespaceUri;
        internal string prefix;

        internal PrefixAndNameSpace(string pfx, string name)
        {
            prefix = pfx;
            NamespaceUri = name;
        }
    }

    public class XmlBase
    {
        /// <summary>
        /// Namespace table indexed by the namespaceidx argument: 0 pt, 1 Audiogram, 2 Selection, 3
        /// xsi, 4 Fitting, 5 HearingInstrumentTest, 6 Impedance, 7 RealEar, 8 RemoteControl. The
        /// indexes GetPatientSchema returns point into this order.
        /// </summary>
        private readonly PrefixAndNameSpace[] namespaces = new PrefixAndNameSpace[]
        {
            new PrefixAndNameSpace("pt", "http://www.privevex.com/Measurement/PatientExport.xsd"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Measurement/Audiogram"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Instrument/Selection"),
            new PrefixAndNameSpace("xsi", "http://www.w3.org/2001/XMLSchema-instance"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Instrument/Fitting"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Measurement/HearingInstrumentTest"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Measurement/Impedance"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Measurement/RealEar"),
            new PrefixAndNameSpace("", "http://www.privevex.com/Instrument/RemoteControl")
        };

        /// <summary>
        /// An index outside 0 to 8 throws IndexOutOfRangeException, which is logged and rethrown
        /// along with any other creation error.
        /// </summary>
        public XmlElement CreateElement(XmlDocument doc, int namespaceidx, string name)
        {
            try
            {
                return doc.CreateElement(
                    namespaces[namespaceidx].prefix,
                    name,
                    namespaces[namespaceidx].NamespaceUri
                    ) as XmlElement;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CreateElement {name}, {namespaceidx}", ex);
                throw;
            }
        }

        /// <summary>
        /// Maps an action data-type code to a display label and returns its namespace index from
        /// the table above. Codes usually come in pairs with the same label, for example 3 and 4
        /// both give "Real Ear Messurement" and index 7. Codes 2, 127, 128, 134 and any unlisted
        /// code leave actionType unchanged and return 0. Most labelled codes also return 0.
        /// </summary>
        public int GetPatientSchema(short DataTypeCode, ref string actionType)
        {
            int ns = 0;
            switch (DataTypeCode)
            {
                case 1:
                    ns = 1;
                    actionType = "Audiogram";
                    break;
                case 2:
                    break;
                case 3:
                    ns = 7;
                    actionType = "Real Ear Messurement";
                    break;
                case 4:
                    ns = 7;
                    actionType = "Real Ear Messurement";
                    break;
                case 5:
                    ns = 5;
                    actionType = "Hearing Instrument Test";
                    break;
                case 6:
                    ns = 5;
                    actionType = "Hearing Instrument Test";
                    break;
                case 7:
                    actionType = "Electric Response Audiometry";
                    break;
                case 8:
                    actionType = "Electric Response Audiometry";
                    break;
                case 9:
                    actionType = "Spontaneous Otoacoustic Emissions";
                    break;
                case 10:
                    actionType = "Spontaneous Otoacoustic Emissions";
                    break;
                case 11:
                    actionType = "Transient Evoked Otoacoustic Emissions";
                    break;
                case 12:
                    actionType = "Transient Evoked Otoacoustic Emissions";
                    break;
                case 13:
                    actionType = "Distortion Product Otoacoustic Emissions";
                    break;
                case 14:
                    actionType = "Distortion Product Otoacoustic Emissions";
                    break;
                case 15:
                    ns = 6;
                    actionType = "Impedance measurements";
                    break;
                case 16:
                    ns = 6;
                    actionType = "Impedance measurements";
                    break;
                case 17:
                    actionType = "Loudness Scaling";
                    break;
                case 18:
                    actionType = "Loudness Scaling, right ear";
                    break;
                case 19:
                    actionType = "Most Comfortable Range measurement";
                    break;
                case 20:
                    actionType = "Most Comfortable Range measurement";
                    break;
                case 21:
                    actionType = "NYS";
                    break;
                case 22:
                    actionType = "NYS";
                    break;
                case 23:
                    actionType = "Video otoscopy";
                    break;
                case 24:
                    actionType = "Video otoscopy";
                    break;
                case 25:
                    actionType = "Distortion Product Input-Output Curve";
                    break;
                case 26:
                    actionType = "Distortion Product Input-Output Curve";
                    break;
                case 27:
                    actionType = "OAE Probe Fitting";
                    break;
                case 28:
                    actionType = "OAE Probe Fitting";
                    break;
                case 29:
                    actionType = "OAE Screening";
                    break;
                case 30:
                    actionType = "OAE Screening";
                    break;
                case 125:
                    actionType = "Other measurements";
                    break;
                case 126:
                    actionType = "Other measurements";
                    break;
                case 127:
                    break;
                case 128:
                    break;
                case 129:
                    ns = 2;
                    actionType = "Hearing Instrument Selection";
                    break;
                case 130:
                    ns = 2;
                    actionType = "Hearing Instrument Selection";
                    break;
                case 131:
                    ns = 4;
                    actionType = "Hearing Instrument Fitting";
                    break;
                case 132:
                    ns = 4;
                    actionType = "Hearing Instrument Fitting";
                    break;
                case 133:
                    ns = 8;
                    actionType = "Remote Control Selection";
                    break;
                case 134:
                    break;
                case 135:
                    actionType = "Other Hearing Instrument information – both ears";
                    break;
                case 136:
                    actionType = "Other fitting, left ear";
                    break;
                case 137:
                    actionType = "Other fitting, right ear";
                    break;
                case 256:
                    actionType = "Journal Entry";
                    break;
                case 257:
                    actionType = "Other Information";
                    break;
                case 258:
                    actionType = "Order Form";
                    break;
                case 259:
                    actionType = "Questionaire Information";
                    break;
                case 260:
                    actionType = "File Attachment";
                    break;
                case 261:
                    actionType = "Earscan";
                    break;
                case 262:
                    actionType = "Earscan";
                    break;
            }

            return ns;
        }

        /// <summary>
        /// Like the other overload, but adds a text node only when value is neither null nor empty.
        /// So "" and null both produce an empty element with no child.
        /// </summary>
        public XmlElement CreateElement(XmlDocument doc, int namespaceidx, string name, string value)
        {
            try
            {
                var el = doc.CreateElement(
                    namespaces[namespaceidx].prefix,
                    name,
                    namespaces[namespaceidx].NamespaceUri
                    ) as XmlElement;
                if (!string.IsNullOrEmpty(value))
                    el.AppendChild(doc.CreateTextNode(value));

                return el;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CreateElement {name}, {namespaceidx}", ex);
                throw;
            }
        }

        /// <summary>
        /// Turns null into an empty string so every text field yields an element.
        /// </summary>
        public string GetData(string s)
        {
            if (s != null)
            {
                return s;
            }
            return "";
        }

        /// <summary>
        /// Writes "true" or "false" in lower case, the form XML Schema booleans use.
        /// </summary>
        public string GetData(bool b)
        {
            return b.ToString().ToLower();
        }

        public string GetData(short v)
        {
            return v.ToString();
        }

        public string GetData(XmlNode node)
        {
            if (node == null)
            {
                return "";
            }

            string s = node.InnerText;
            if (s != null)
            {
                return s;
            }

            return "";
        }

        /// <summary>
        /// Returns MinValue when the node is missing. Otherwise parses the text with the current
        /// culture, and text that is not a date, empty text included, makes Convert.ToDateTime
        /// throw.
        /// </summary>
        public DateTime GetDataAsDateTime(XmlNode node)
        {
            if (node == null)
            {
                return DateTime.MinValue;
            }

            string s = node.InnerText;
            if (s != null)
            {
                return Convert.ToDateTime(s);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Only the text "true", in any letter case and with surrounding spaces trimmed, gives
        /// true. Everything else, a missing node included, gives false.
        /// </summary>
        public bool GetDataAsBool(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }

            string s = node.InnerText;
            if (s != null)
            {
                if (s.ToLower().Trim() == "true")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 for a missing node. Non-numeric or out-of-range text makes Convert.ToInt32
        /// throw rather than return 0.
        /// </summary>
        public int GetDataAsInt(XmlNode node)
        {
            if (node == null)
            {
                return 0;
            }

            string s = node.InnerText;
            if (s != null)
            {
                return Convert.ToInt32(s);
            }

            return 0;
        }
    }
}
