/*
 * Loads a per-user patient-list field layout stored as XML configuration, turns each Field element
 * into a PatientField, and writes changes back into the same XML before saving it. The constructor
 * fetches the bytes and builds both the XmlDocument and the PatientFields collection. Customizable
 * fields then have their labels replaced by values fetched through the business API. Edits flow
 * from PatientField objects into the matching XML nodes, matched by ID, and the whole document is
 * saved as a string. If no configuration bytes come back, the document, node list and collection
 * all stay null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml;
using log4net;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Model;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;
using CommonUtil;

namespace CommonControlsLibrary.Implementation
{
    public class PatientListFieldsSetupConfiguration : ConfigurationBase
    {
        private const string DATA_TYPE = "PLFS";
        /// <summary>
        /// Live node list taken from _doc, so attribute edits made through it change the same
        /// document that gets saved.
        /// </summary>
        private XmlNodeList _fieldNodes;
        private XmlDocument _doc;
        private ObservableCollection<PatientField> _patientFields;
        public ObservableCollection<PatientField> PatientFields { get { return _patientFields; } }
        private BusinessAPI _businessApi;

        /// <summary>
        /// Keeps the API for the later label lookups before parsing; any failure is logged and
        /// rethrown with its original stack.
        /// </summary>
        public PatientListFieldsSetupConfiguration(BusinessAPI businessServer)
            : base(businessServer, "PLFS", businessServer.CurrentUser.UserID, 0)
        {
            try
            {
                _businessApi = businessServer;
                byte[] bytes = GetConfigData(DefaultConfigurationData.PatientListFieldsSetupConfigurationDefault);
                // With no bytes, InitCollections is skipped and PatientFields stays null.
                if (bytes == null) return;
                InitCollections(bytes);
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.ctor() " + e);
                throw;
            }
        }

        private void InitCollections(byte[] byteArray)
        {
            // The collection is created before the parse checks, so an unreadable document or one
            // without Field elements leaves an empty collection rather than null.
            _patientFields = new ObservableCollection<PatientField>();
            _doc = ObjectConverter.GetXmlDocument(byteArray);
            if (_doc == null) return;

            _fieldNodes = _doc.GetElementsByTagName("Field");
            if (_fieldNodes.Count == 0) return;

            foreach (XmlNode fieldNode in _fieldNodes)
            {
                var patientField = new PatientField();
                // Attributes are applied in document order, and names not listed below are
                // ignored.
                foreach (XmlAttribute attribute in fieldNode.Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "ID":
                            patientField.ID = attribute.Value;
                            break;
                        case "TranslatedName":
                            // The attribute's own value is not used; the name comes from a
                            // resource keyed on the ID read so far. For example, ID "5" gives
                            // "PatientDataRes:field5", so ID must come before TranslatedName in
                            // the node.
                            patientField.TranslatedName = DefaultConfigurationData.GetResourceByName(@"PatientDataRes:field" + patientField.ID);
                            break;
                        case "Active":
                            // Convert.ToBoolean accepts "True" or "False" in any case and throws
                            // FormatException for other text, which ends the constructor through
                            // its catch.
                            patientField.IsActive = Convert.ToBoolean(attribute.Value);
                            break;
                        case "Visible":
                            patientField.IsVisble = Convert.ToBoolean(attribute.Value);
                            break;
                        case "IsSorted":
                            patientField.IsSorted = Convert.ToBoolean(attribute.Value);
                            break;
                        case "SortValue":
                            patientField.SortValue = attribute.Value;
                            break;
                        case "Index":
                            patientField.Index = Convert.ToInt32(attribute.Value);
                            break;
                        case "Customizable":
                            patientField.IsCustomizable = Convert.ToBoolean(attribute.Value);
                            break;
                        default:
                            break;
                    }
                }
                _patientFields.Add(patientField);
            }

            // Second pass, run after all fields exist: each customizable field asks for the
            // configuration records in scope "CustomLabels_<ID>", for example "CustomLabels_5".
            foreach (PatientField patientField in _patientFields)
            {
                if (patientField.IsCustomizable)
                {
                    Noah4SystemCommand noah4SystemCommand = new Noah4SystemCommand();
                    noah4SystemCommand.Command = Noah4SystemCommandEnum.GetAllConfigurationDataByScope;
                    Noah4ConfigurationDataByPropertyValue noah4ConfigurationDataByProperty = new Noah4ConfigurationDataByPropertyValue();
                    noah4ConfigurationDataByProperty.Scope = "CustomLabels_" + patientField.ID;
                    noah4SystemCommand.Data = noah4ConfigurationDataByProperty;
                    object retVal = DatabaseCommandHandler(noah4SystemCommand);
                    if (retVal != null)
                    {
                        Noah4ConfigurationDataByPropertyValue[] confRecord = (Noah4ConfigurationDataByPropertyValue[])retVal;
                        if (confRecord != null)
                        {
                            foreach (Noah4ConfigurationDataByPropertyValue record in confRecord)
                            {
                                // Only a record whose Property equals the field ID replaces the
                                // name; if several match, the last one wins.
                                if (patientField.ID == record.Property)
                                {
                                    patientField.TranslatedName = record.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        private object DatabaseCommandHandler(Noah4SystemCommand noah4SystemCommand)
        {
            // The command goes in through the ref argument and the handler's result comes back in
            // the same variable. Without an API, null is returned and no label is changed.
            object retVal = null;
            if (_businessApi != null)
            {
                retVal = noah4SystemCommand;
                _businessApi.HandleNoahDataWrapper(ref retVal);
            }
            return retVal;
        }

        private XmlNode GetNode(PatientField field)
        {
            // Linear search for the first Field node whose ID attribute equals the field's ID;
            // returns null if none matches.
            foreach (XmlNode fieldNode in _fieldNodes)
            {
                if (fieldNode.Attributes["ID"].Value.Equals(field.ID))
                {
                    return fieldNode;
                }
            }
            return null;
        }

        private void UpdateNode(PatientField field)
        {
            // Only the five editable attributes are copied back, and ID, TranslatedName and
            // Customizable are left as stored. Boolean ToString yields "True" or "False", which
            // the parser reads back.
            var fieldNode = GetNode(field);
            if (fieldNode != null)
            {
                fieldNode.Attributes["Active"].Value = field.IsActive.ToString();
                fieldNode.Attributes["Visible"].Value = field.IsVisble.ToString();
                fieldNode.Attributes["IsSorted"].Value = field.IsSorted.ToString();
                fieldNode.Attributes["SortValue"].Value = field.SortValue;
                fieldNode.Attributes["Index"].Value = field.Index.ToString();
            }
        }

        public string GetDocAsXmlString()
        {
            // Serializes the whole document, including the in-place attribute edits made through
            // _fieldNodes.
            return _doc.OuterXml;
        }

        public Object AddEditConfigData()
        {
            try
            {
                // Every field is copied into its node first, so the saved XML matches the
                // in-memory collection; returns whatever SaveConfigData returns.
                foreach (PatientField field in _patientFields)
                {
                    UpdateNode(field);
                }
                return SaveConfigData(GetDocAsXmlString()) ;
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.AddEditConfigData() " + e);
                throw;
            }
        }

        public List<PatientField> GetActiveFields()
        {
            try
            {
                // OrderBy is stable, so fields sharing an Index keep their document order. For
                // example, Index values 3, 1, 3 yield the 1 first, then the two 3s in the order
                // they appeared.
                return _patientFields.Where(field => field.IsActive).OrderBy(f => f.Index).ToList();
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.GetActiveFields() " + e);
                throw;
            }
        }

        public PatientField GetSortedField()
        {
            try
            {
                // Picks the lowest-Index field that is both active and sorted; an inactive sorted
                // field is never returned.
                List<PatientField> sortedFields = GetActiveFields().Where(f => f.IsSorted).ToList();
                if (sortedFields.Count == 0) return null;
                return sortedFields.First();
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.GetSortedField() " + e);
                throw;
            }
        }

        public void ClearSortValues()
        {
            try
            {
                // Both the XML and the objects are reset so they stay in step before the save, and
                // the save result is discarded.
                foreach (XmlNode fieldNode in _fieldNodes)
                {
                    if (fieldNode.Attributes != null)
                    {
                        fieldNode.Attributes["IsSorted"].Value = "False";
                        fieldNode.Attributes["SortValue"].Value = "";
                    }
                }

                foreach (PatientField field in _patientFields)
                {
                    field.IsSorted = false;
                    field.SortValue = "";
                }
                SaveConfigData(GetDocAsXmlString());
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.ClearSortedValue() " + e);
                throw;
            }
            
        }

        public Object UpdateField(PatientField field)
        {
            try
            {
                // Only this field's node is rewritten, but the whole document is saved, so earlier
                // unsynced edits to other fields are not included. The argument is matched to a
                // node by ID only.
                UpdateNode(field);
                return SaveConfigData(GetDocAsXmlString());
            }
            catch (Exception e)
            {
                log4net.ILog log = LogManager.GetLogger("Logger");
                log.Error("CommonControlsLibrary.Implementation.PatientListFieldsSetupConfiguration.UpdateField() " + e);
                throw;
            }
        }


    }
}
