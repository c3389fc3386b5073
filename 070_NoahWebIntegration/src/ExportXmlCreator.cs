/*
 * Builds a one-patient XML export message and returns it as a string. The root element carries
 * export attributes and a NoahPatient element. NoahPatient holds an XML DSIG-style Signature
 * block, a NoahData element with the patient serialized, DES-encrypted and Base64-encoded, and an
 * encrypted remote id. CreateExportXml does all the work, placing each element in one of three
 * prefix/namespace pairs from the static table through the CreateElement helpers. The conformance
 * level argument changes the declared encoding, adds a DOCTYPE when above zero and changes the
 * writer settings at level 2. The remaining static helpers format strings, numbers, GUIDs,
 * booleans and dates as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.IO;

using NoahSystemCS_SharedLib;

namespace NoahWebIntegration
{
    /// <summary>
    ///     Create a export XML to mimic valbeNo for web service to import
    /// </summary>
    public class ExportXmlCreator
    {
        /// <summary>
        /// Keys into the namespaces table below; each value picks the prefix and namespace URI used
        /// when an element is created.
        /// </summary>
        enum Namespaces
        { 
            XMLWrapper,
            Signature,
            Patient
        };

        /// <summary>
        /// Key is the prefix and Value the namespace URI. The wrapper entry has an empty prefix, so
        /// its elements land in the default namespace, while signature elements get the dsig prefix
        /// and patient elements the NPI prefix.
        /// </summary>
        private static readonly Dictionary<Namespaces, KeyValuePair<string, string>> namespaces
            = new Dictionary<Namespaces, KeyValuePair<string, string>>
        {
            { Namespaces.XMLWrapper, new KeyValuePair<string,string>("", "urn:NewPatientDataEntryEvent") },
            { Namespaces.Signature,  new KeyValuePair<string,string>("dsig", "http://www.w3.org/2000/09/xmldsig#") },
            { Namespaces.Patient,    new KeyValuePair<string,string>("NPI","urn:NewPatientInfo")}
        };

        /// <summary>
        /// Looks up the prefix and URI for the enum value; a value absent from the dictionary would
        /// make the indexer throw KeyNotFoundException.
        /// </summary>
        static XmlElement CreateElement(XmlDocument doc, Namespaces namespaceidx, string name)
        {
            return doc.CreateElement(namespaces[namespaceidx].Key, name, namespaces[namespaceidx].Value);
        }

        /// <summary>
        /// Text is assigned when the value is non-empty or bRequired is true. With the default
        /// true, a null or empty value is still assigned; with false, an empty value leaves the
        /// element without any text.
        /// </summary>
        static XmlElement CreateElement(XmlDocument doc, Namespaces namespaceidx, string name, string value, bool bRequired = true)
        { 
            XmlElement elem = CreateElement(doc, namespaceidx, name);
            if (!string.IsNullOrEmpty(value) || bRequired)
            {
                elem.InnerText = value;
            }
            return elem;
        }
        /// <summary>
        /// Appends and returns the child only when it is not null; a null child returns null and
        /// the parent is left unchanged.
        /// </summary>
        static XmlNode AppendChild(XmlNode parent, XmlNode child)
        {
            if (child != null)
            {
                return parent.AppendChild(child);
            }
            return null;
        }
        /// <summary>
        /// Creat XMLWrapper
        /// </summary>
        public static string CreateExportXml(IWebDatabaseCallback dbCallback, int patientid, int[] actionids, string noahsiteid, string noahuserid, string businesssystemuserid, byte[] customwebdata, 
            out string PatientFirstname, out string PatientLastName, out string PatientMiddlename, out string PatientNo,
            bool b4Delete = false,
            int useWELVOLIAConformanceLevel = 0) 
        {
            // Out parameters must be set on every path; they remain empty strings if the patient
            // cannot be loaded.
            PatientFirstname = "";
            PatientLastName = "";
            PatientMiddlename = "";
            PatientNo = "";

            XmlDocument doc = new XmlDocument();
            // With no resolver the document does not fetch external resources, such as the DTD
            // named in the DOCTYPE added later.
            doc.XmlResolver = null;

            // Default declaration used at level 0; replaced below when the conformance level is
            // above zero.
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-16", null);

            string encoding = "UTF-16";
            // Level 2 is the only level that declares UTF-8; levels 0 and 1 declare UTF-16.
            if (useWELVOLIAConformanceLevel == 2)
            {
                encoding = "UTF-8";
            }

            
            // Stays null at level 0; a non-null value near the end is what triggers inserting the
            // DOCTYPE.
            XmlParserContext xmlts = null;
            string doctype = "NewPatientDataEntryEvent";
            string publicId = null;
            string systemId = null;
            string internalSubset = null;

            if (useWELVOLIAConformanceLevel > 0)
            {
                xmldecl = doc.CreateXmlDeclaration("1.0", encoding, null);

                // Level 1 gives the system id ../xsd/NewPatientDataEntryEvent.dtd, while level 2
                // gives just NewPatientDataEntryEvent.dtd.
                string dtdPath = "../xsd/";
                if (useWELVOLIAConformanceLevel == 2)
                {
                    dtdPath = "";
                }

                systemId = dtdPath + "NewPatientDataEntryEvent.dtd";

                XmlNameTable nameTable = doc.NameTable;
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);

                xmlts = new XmlParserContext(nameTable, namespaceManager, "", XmlSpace.None);
            }
            XmlElement noahelem = CreateElement(doc, Namespaces.XMLWrapper, "noah");
            noahelem.InnerText = useWELVOLIAConformanceLevel == 2 ? null : "";//null needed for no data at all between tags
            
            XmlAttribute dateattr = doc.CreateAttribute("noahexportdate");
            // Local time in the current culture's default format, so the text differs between
            // machines with different culture settings.
            dateattr.Value = DateTime.Now.ToString();
            noahelem.Attributes.Append(dateattr);
            
            dateattr = doc.CreateAttribute("noahversion");
            dateattr.Value = "5.6.0.0";
            noahelem.Attributes.Append(dateattr);
            
            XmlAttribute transactionattr = doc.CreateAttribute("transaction_type");
            transactionattr.Value = "1";
            noahelem.Attributes.Append(transactionattr);

            // Appending an attribute whose name is already present replaces the earlier one, so
            // the root keeps this noahversion value rather than the one set just above.
            XmlAttribute noahversionattr = doc.CreateAttribute("noahversion");
            noahversionattr.Value = "XML=3.0,XSD=1.1";
            noahelem.Attributes.Append(noahversionattr);

            XmlAttribute generatorattr = doc.CreateAttribute("generator");
            generatorattr.Value = "Noah";
            noahelem.Attributes.Append(generatorattr);


            // This first load only fills the out name fields; Path.GetExtension of a name with no
            // dot returns an empty string.
            using (Noah.Export exp = new Noah.Export(dbCallback, System.IO.Path.GetExtension("DUMMY")))
            { 
                Noah4Patient patient = exp.LoadPatient(patientid);
                // A null patient leaves the out values as empty strings instead of failing.
                if (patient != null)
                {
                    PatientFirstname = patient.FirstName;
                    PatientLastName = patient.LastName;
                    PatientMiddlename = patient.MiddleName;
                    PatientNo = patient.PatientNo;
                }
            }

            //Signature, must be unique for each messages by adding GUID
            //but most important is to have attribute USE_FULL_SIG to cause new
            //file having DataType.ExplicitUpdatePatientInfo
            //for now we keep messages size small(pure patient data) as well as 
            //all messages from noahsystem
            //also DateTime.Now.ToString is recognable and accepted by number of fields
            string patientSig = string.Format("CreationTime=\"{0}\";STANDALONE_MODE=\"{1}\";NOAH_SITE_ID=\"{2}\";NOAH_PATIENT_ID=\"{4}\";NOAH_USER_ID=\"{3}\";USE_FULL_SIG=\"{5}\";PATIENT_INFO_GUID=\"{6}\";BUS_USER_ID=\"{7}\";", 
                DateTime.Now.ToString(), (int)dbCallback.isDBMergeingMode(), noahsiteid, noahuserid, dbCallback.LatestPatientRemoteID(), b4Delete? 1 : 0, Guid.NewGuid(), businesssystemuserid);

            if (useWELVOLIAConformanceLevel == 2)
            {
                patientSig = patientSig.Replace(@"""", @"""");
            }

            // The UTF-32 bytes of the signature string are what gets signed, so anyone checking
            // the signature must encode the same string the same way.
            byte[] sigBuffer = Encoding.UTF32.GetBytes(patientSig);
            //-----------------------------------------------------
            //Signature: Integertiy of data using XML DSIG standard
            //-----------------------------------------------------
            Signature sigUtil = new Signature(Signature.CryptSection.CRYPT_TYPE_RSA, 512);
            // A new Signature helper, and so a fresh RSA key pair of size 512, is created on every
            // call; its public key parts are written under KeyInfo so the signature can be checked
            // with them.
            string digestvalue = Convert.ToBase64String(sigUtil.SignData(sigBuffer));

            // Builds the dsig Signature subtree; CR LF whitespace nodes are placed between the
            // elements so the saved text comes out one element per line.
            XmlElement sigelem = CreateElement(doc, Namespaces.Signature, "Signature");
            if (useWELVOLIAConformanceLevel == 2)
            {
                // At level 2 an explicit xmlns attribute carrying the signature namespace URI is
                // also set on the element.
                sigelem.SetAttribute("xmlns", namespaces[Namespaces.Signature].Value);
            }
            sigelem.PrependChild(doc.CreateWhitespace("\r\n"));

            XmlElement signedinfoelem = CreateElement(doc, Namespaces.Signature, "SignedInfo");
            sigelem.AppendChild(signedinfoelem);
            signedinfoelem.PrependChild(doc.CreateWhitespace("\r\n"));

            // Declares the XML C14N canonicalization algorithm by its standard URI.
            XmlElement canonicalalgo = CreateElement(doc, Namespaces.Signature, "CanonicalizationMethod");
            canonicalalgo.Attributes.Append(doc.CreateAttribute("Algorithm"));
            canonicalalgo.Attributes["Algorithm"].Value = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            signedinfoelem.AppendChild(canonicalalgo);
            signedinfoelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement signaturemethod = CreateElement(doc, Namespaces.Signature, "SignatureMethod");
            signaturemethod.Attributes.Append(doc.CreateAttribute("Algorithm"));
            signaturemethod.Attributes["Algorithm"].Value = "http://www.w3.org/2000/09/xmldsig#dsa-sha1";
            signedinfoelem.AppendChild(signaturemethod);
            signedinfoelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement referenceelem = CreateElement(doc, Namespaces.Signature, "Reference");
            referenceelem.PrependChild(doc.CreateWhitespace("\r\n"));
            referenceelem.Attributes.Append(doc.CreateAttribute("URI"));
            // Under XML DSIG an empty URI refers to the whole document that contains the
            // signature.
            referenceelem.Attributes["URI"].Value = "";
            signedinfoelem.AppendChild(referenceelem);
            signedinfoelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement digestmethod = CreateElement(doc, Namespaces.Signature, "DigestMethod");
            referenceelem.AppendChild(digestmethod);
            digestmethod.PrependChild(doc.CreateWhitespace("\r\n"));
            digestmethod.Attributes.Append(doc.CreateAttribute("Algorithm"));
            digestmethod.Attributes["Algorithm"].Value = "http://www.w3.org/2000/09/xmldsig#sha1";
            referenceelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_transforms = CreateElement(doc, Namespaces.Signature, "Transforms");
            ds_transforms.PrependChild(doc.CreateWhitespace("\r\n"));
            referenceelem.AppendChild(ds_transforms);
            referenceelem.AppendChild(doc.CreateWhitespace("\r\n"));

            // The XPath element is left without an expression; only whitespace is put inside it.
            XmlElement ds_xpath = CreateElement(doc, Namespaces.Signature, "XPath");
            ds_xpath.PrependChild(doc.CreateWhitespace("\r\n"));
            ds_transforms.AppendChild(ds_xpath);
            ds_transforms.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_transform = CreateElement(doc, Namespaces.Signature, "Transform");
            ds_transform.PrependChild(doc.CreateWhitespace("\r\n"));
            ds_transform.Attributes.Append(doc.CreateAttribute("Algorithm"));
            ds_transform.Attributes["Algorithm"].Value = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments";
            ds_transforms.AppendChild(doc.CreateWhitespace("\r\n"));//xpathnode(0) is not right, because no comments there
            ds_transforms.AppendChild(ds_transform);
            ds_transforms.AppendChild(doc.CreateWhitespace("\r\n"));

            // Carries the Base64 signature computed above; the SignatureValue element created
            // below is left without text.
            XmlElement ds_digestvalue = CreateElement(doc, Namespaces.Signature, "DigestValue", digestvalue);
            referenceelem.AppendChild(ds_digestvalue);
            referenceelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_signaturevalue = CreateElement(doc, Namespaces.Signature, "SignatureValue");
            sigelem.AppendChild(ds_signaturevalue);
            sigelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_keyinfo = CreateElement(doc, Namespaces.Signature, "KeyInfo");
            sigelem.AppendChild(ds_keyinfo);
            ds_keyinfo.PrependChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_keyvalue = CreateElement(doc, Namespaces.Signature, "KeyValue");
            ds_keyinfo.AppendChild(ds_keyvalue);
            ds_keyvalue.PrependChild(doc.CreateWhitespace("\r\n"));

            XmlElement ds_rsakeyvalue = CreateElement(doc, Namespaces.Signature, "RSAKeyValue");
            ds_keyvalue.AppendChild(ds_rsakeyvalue);
            ds_rsakeyvalue.PrependChild(doc.CreateWhitespace("\r\n"));

            // The text 512 matches the key size passed to the Signature constructor.
            XmlElement ds_rsakeysize = CreateElement(doc, Namespaces.Signature, "RSAKeySize", "512");
            ds_rsakeyvalue.AppendChild(ds_rsakeysize);
            ds_rsakeyvalue.AppendChild(doc.CreateWhitespace("\r\n"));

            // Modulus and Exponent hold the Base64 form of the helper's public key parts.
            XmlElement ds_Modulus = CreateElement(doc, Namespaces.Signature, "Modulus", Convert.ToBase64String(sigUtil.PublicKey));
            ds_rsakeyvalue.AppendChild(ds_Modulus);

            XmlElement ds_Exponent = CreateElement(doc, Namespaces.Signature, "Exponent", Convert.ToBase64String(sigUtil.PublicKeyExponent));
            ds_rsakeyvalue.AppendChild(ds_Exponent);

            // A null actionids aborts with an authorization error after the signature is built but
            // before any patient element exists; an empty array passes this check.
            if (actionids == null)
            {
                throw new GeneralException(NoahExceptions.AUTHORIZATION_FAILED, "XMLWrapper", "No authorization for remote patient");
            }

            XmlElement noahpatientelem = CreateElement(doc, Namespaces.XMLWrapper, "NoahPatient");
            noahpatientelem.InnerText = "";
            noahpatientelem.Attributes.Append(doc.CreateAttribute("REINIT_COUNTER"));
            // InitializationCounter is read here and again for NoahData, so both REINIT_COUNTER
            // attributes come from separate calls.
            noahpatientelem.Attributes["REINIT_COUNTER"].Value = dbCallback.InitializationCounter().ToString();

            noahpatientelem.Attributes.Append(doc.CreateAttribute("SITE_ID"));
            noahpatientelem.Attributes["SITE_ID"].Value = noahsiteid;

            noahpatientelem.Attributes.Append(doc.CreateAttribute("PATIENT_KEY"));
            noahpatientelem.Attributes["PATIENT_KEY"].Value = patientid.ToString();

            //Now the encrypted data
            noahpatientelem.PrependChild(doc.CreateWhitespace("\r\n"));

            // The Signature subtree becomes NoahPatient's first element child, ahead of NoahData
            // and, when written, EncryptedKey.
            noahpatientelem.AppendChild(sigelem);
            noahpatientelem.AppendChild(doc.CreateWhitespace("\r\n"));

            XmlElement noahdataelem = CreateElement(doc, Namespaces.Patient, "NoahData");
            noahdataelem.PrependChild(doc.CreateWhitespace("\r\n"));

            noahdataelem.Attributes.Append(doc.CreateAttribute("SITE_ID"));
            noahdataelem.Attributes["SITE_ID"].Value = noahsiteid;

            noahdataelem.Attributes.Append(doc.CreateAttribute("KEY"));
            noahdataelem.Attributes["KEY"].Value = patientid.ToString();

            noahdataelem.Attributes.Append(doc.CreateAttribute("CREATOR"));
            noahdataelem.Attributes["CREATOR"].Value = noahuserid;

            noahdataelem.Attributes.Append(doc.CreateAttribute("REINIT_COUNTER"));
            noahdataelem.Attributes["REINIT_COUNTER"].Value = dbCallback.InitializationCounter().ToString();

            noahpatientelem.AppendChild(noahdataelem);
            noahpatientelem.AppendChild(doc.CreateWhitespace("\r\n"));


            // A patient id of 0 still produces NoahPatient and NoahData, but without EncryptedData
            // or EncryptedKey.
            if (patientid != 0)
            {
                // Pairs each action id with the patient id, one entry per element of actionids.
                List<Noah.Export.ExportAction> actions = new List<Noah.Export.ExportAction>();
                foreach (int action in actionids)
                {
                    actions.Add(new Noah.Export.ExportAction(action, patientid));
                }

                using (Noah.Export exp = new Noah.Export(dbCallback, System.IO.Path.GetExtension("DUMMY")))
                {
                    // The patient is loaded again and serialized through NoahXmlWriter into
                    // memory; these bytes are used by both encryption calls below.
                    Noah4Patient patient = exp.LoadPatient(patientid);
                    MemoryStream ms = new MemoryStream();
                    NoahXmlWriter output = new NoahXmlWriter(ms);
                    ms.SetLength(0);
                    output.WriteStartDocument();
                    output.WriteObject(patient);
                    output.Close();

                    byte[] undata = ms.ToArray();
                    // The patient id text in UTF-16 big-endian goes first and the serialized bytes
                    // second; for patient id 42 the first argument is the four bytes 00 34 00 32.
                    byte[] enc_data = Noah.NoahnsFunc.DesEncrypt(System.Text.Encoding.BigEndianUnicode.GetBytes(patientid.ToString()), undata);

                    XmlElement encryptedelem = CreateElement(doc, Namespaces.Patient, "EncryptedData");
                    noahdataelem.AppendChild(encryptedelem);
                    string base64data = Convert.ToBase64String(enc_data);
                    encryptedelem.AppendChild(doc.CreateWhitespace("\r\n"));
                    // Setting InnerText removes the whitespace node added just before, so the
                    // element ends up holding only the Base64 text.
                    encryptedelem.InnerText = base64data;
                    noahdataelem.AppendChild(doc.CreateWhitespace("\r\n"));

                    //The patient info id has to be encrypted in the NoahPatient tag
                    //so clients won't know if this message is an update to an existing patient
                    byte[] patientID = System.Text.Encoding.BigEndianUnicode.GetBytes(dbCallback.LatestPatientRemoteID());
                    // The argument order is the reverse of the call above: the serialized patient
                    // bytes come first and the remote id bytes second.
                    byte[] enc_patID = Noah.NoahnsFunc.DesEncrypt(undata, patientID);
                    XmlElement keyElem = CreateElement(doc, Namespaces.Patient, "EncryptedKey");
                    noahpatientelem.AppendChild(keyElem);
                    keyElem.AppendChild(doc.CreateWhitespace("\r\n"));
                    // As with EncryptedData, InnerText replaces the whitespace child appended on
                    // the line before.
                    keyElem.InnerText = Convert.ToBase64String(enc_patID);
                    noahpatientelem.AppendChild(doc.CreateWhitespace("\r\n"));
                }
            }

            // NoahPatient is attached to the root only here, after all its children are in place.
            AppendChild(noahelem, noahpatientelem);

            noahelem.AppendChild(doc.CreateWhitespace("\r\n"));


            // Declaration first, then the DOCTYPE inserted after it, then the root appended last,
            // which gives the order declaration, DOCTYPE, root.
            doc.PrependChild(xmldecl);
            
            if (xmlts != null)
            {
                // publicId and internalSubset stay null, so the DOCTYPE names only the root name
                // and the system path chosen earlier.
                XmlDocumentType xmldoctype = doc.CreateDocumentType(doctype, publicId, systemId, internalSubset);

                doc.InsertAfter(xmldoctype, xmldecl);
            }

            // Sets each root attribute again by its name and current value through SetAttribute.
            foreach (XmlAttribute att in noahelem.Attributes)
            {
                noahelem.SetAttribute(att.Name, att.Value);
            }

            noahelem.PrependChild(doc.CreateWhitespace("\r\n"));

            doc.AppendChild(noahelem);
            doc.AppendChild(doc.CreateWhitespace("\r\n"));

            byte[] b;
            {
                // Serializes the whole document into memory as UTF-16 big-endian by default, or at
                // level 2 with a UTF-8 writer whose namespace handling is switched off.
                MemoryStream ms = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(ms, Encoding.BigEndianUnicode);

                if (useWELVOLIAConformanceLevel == 2)
                {
                    writer = new XmlTextWriter(ms, Encoding.UTF8);
                    writer.Namespaces = false;
                }

                doc.Save(writer);

                if (useWELVOLIAConformanceLevel == 2)
                {
                    // At level 2, if the stream's type has a property named Encoding, the saved
                    // bytes are copied into b without the first four; for example 104 saved bytes
                    // give 100.
                    foreach (System.Reflection.PropertyInfo attr in writer.BaseStream.GetType().GetProperties())
                    {
                        if (attr.Name == "Encoding")
                        {
                            byte[] bMs = ms.ToArray();
                            byte[] bNew = new byte[bMs.Length - 4];//n.b. SetLength(k) didn't work
                            for (int k = 0; k < bNew.Length; k++)
                            {
                                bNew[k] = bMs[k + 4];
                            }
                            b = bNew;
                        }
                    }

                }

                //----------------------------------------
                //END ENCRYPTION - Output to result string
                //----------------------------------------
                //remove empty xxl:nil attribute 
                XmlNodeList nodelist = doc.SelectNodes("//NewPatientDataEntryEvent/SenderPatientId");
                // Both lists select the same SenderPatientId nodes; the first is used to drop
                // their xsi:nil attributes, the second to remove the nodes themselves.
                XmlNodeList removelist = doc.SelectNodes("//NewPatientDataEntryEvent/SenderPatientId");
                if (useWELVOLIAConformanceLevel == 2)
                {
                    nodelist = doc.SelectNodes("//NewPatientDataEntryEvent/SenderPatientId");
                    removelist = doc.SelectNodes("//NewPatientDataEntryEvent/SenderPatientId");
                }
                for (int i = 0; i < nodelist.Count; i++)
                {
                    nodelist[i].Attributes.RemoveNamedItem("xsi:nil");
                }

                // Removes the last match and then queries again, repeating until nothing matches,
                // so each removal works on a fresh list.
                while (removelist.Count > 0)
                {
                    removelist[removelist.Count - 1].ParentNode.RemoveChild(removelist[removelist.Count - 1]);
                    removelist = doc.SelectNodes("//NewPatientDataEntryEvent/SenderPatientId");
                }
                // Returns only the root element's markup from the in-memory document; OuterXml
                // leaves out the XML declaration and the DOCTYPE.
                return noahelem.OuterXml;
            }
        }

        static void StripPrivateDataSection(short datatypecode, XmlDocument doc)
        {
            var parentnode = doc.SelectSingleNode("//noah/NoahPatient/NoahData/EncryptedData");
            var dataNodes = doc.SelectNodes(string.Format("//noah/NoahPatient/NoahData/EncryptedData/Data[@DataTemplateTypeCode={0}]", (int)datatypecode));
            while (dataNodes.Count > 0)
            {
                var childnode = doc.CreateComment(dataNodes[0].OuterXml);
                parentnode.ReplaceChild(childnode, dataNodes[0]);
                dataNodes = doc.SelectNodes(string.Format("//noah/NoahPatient/NoahData/EncryptedData/Data[@DataTemplateTypeCode={0}]", (int)datatypecode));
            }
        }

        //From noah.cs for export web services
        static string GetData(string s)
        {
            // Turns the @quot; marker into a double quote, then escapes ampersand, less-than,
            // greater-than and apostrophe. The ampersand goes first so the entities added
            // afterwards are not escaped again; double quotes, including those made from the
            // marker, stay unescaped.
            s = s.Replace("@quot;", "\"");
            s = s.Replace("&", "&amp;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            s = s.Replace("'", "&apos;");
            return s;
        }
        //From noah.cs for export web services
        static String GetData(int i)
        {
            // Uses the current culture's integer format.
            return i.ToString();
        }
        //From noah.cs for export web services
        static String GetData(System.Guid guid)
        {
            // Default GUID format: 32 hex digits in hyphen-separated groups.
            return ((System.Guid)guid).ToString();
        }
        //From noah.cs for export web services
        static String GetData(bool b)
        {
            // Booleans become 1 for true and 0 for false.
            return b ? "1" : "0";
        }
        //From noah.cs for export web services
        static String GetDataAsDate(System.DateTime dt)
        {
            string str;
            // Month, day and year without zero padding; month 3 and day 7 give 3/7/ followed by
            // the full year.
            str = String.Format("{0}/{1}/{2}", dt.Month, dt.Day, dt.Year);
            return str;
        }
        //From noah.cs for export web services
        static String GetDataAsDateTime(System.DateTime dt)
        {
            // Uses the default DateTime text under the current culture, so the output depends on
            // machine settings.
            return String.Format("{0}", dt);
        }
    }
}
