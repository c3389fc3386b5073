/*
 * Reads a comma-separated patient file into Noah4PatientDirectory rows and writes such rows to the
 * database through the business API. parseCSV reads the header into a column list that later steps
 * share, and turns every other line into (field index, line index, text) tuples. readCSV groups
 * the tuples by line, drops rows whose field count differs from the header's, and fills each row's
 * fields by reflection, matching column names to field names. ImportPatient validates string
 * lengths, deletes an existing patient on Replace, and writes the patient; with auto-numbering it
 * then writes it again with a number built from its new ID. CSV_ImportFinalize sends one
 * patient-list update afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Privevex.Noah.BusinessAPI;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
    public class CSV_Import : IDisposable
    {
        /// <summary>
        /// May be null; DatabaseCommandHandler then returns null for every command instead of
        /// calling it.
        /// </summary>
        private readonly BusinessAPI _businessAPI;
        /// <summary>
        /// When true, ImportPatient replaces the patient number with the database ID as seven
        /// digits; when false, it keeps the number from the row.
        /// </summary>
        private bool _IsAutoNumbering;
        private string _FileName;        
        /// <summary>
        /// Header columns as (position, name), rebuilt by every parseCSV call;
        /// SetFieldInNoah4Patient resolves a value's position to a name through this list, so
        /// parseCSV must run first.
        /// </summary>
        private List<Tuple<int,string>> _ColumnsList;
        /// <summary>
        /// Public fields of Noah4Patient, collected once when the object is built.
        /// </summary>
        private FieldInfo[] _Noah4PatientFieldInfos;
        /// <summary>
        /// Every comma splits a line; a value that holds a comma yields one extra field, and
        /// readCSV then skips that line for its field count.
        /// </summary>
        private static readonly char CSVSeparator = ',';

        //Fix Column names
        private static readonly string _UserId = "UserID";
        /// <summary>
        /// Alternative header names that SetFieldInNoah4Patient renames to the Noah field names,
        /// e.g. ZipCode to Zip and HomeTelephone to HomePhone.
        /// </summary>
        private static readonly string _ZipCode = "ZipCode";
        private static readonly string _Zip = "Zip";
        private static readonly string _HomeTelephone = "HomeTelephone";
        private static readonly string _HomePhone = "HomePhone";
        private static readonly string _WorkTelephone = "WorkTelephone";
        private static readonly string _WorkPhone = "WorkPhone";
        private static readonly string _MobileTelephone = "MobileTelephone";
        private static readonly string _MobilePhone = "MobilePhone";

        public CSV_Import(string fileName, BusinessAPI businesAPI, bool isAutoNumbering)
        {
            _IsAutoNumbering = isAutoNumbering;
            _businessAPI = businesAPI;
            _Noah4PatientFieldInfos = GetFieldInfoForPatientObj();            
            _FileName = fileName;
        }

        /// <summary>
        /// This funcation rady and return with list of Noah4PatientDirectory
        /// </summary>
        /// <returns></returns>
        public List<Noah4PatientDirectory> readCSV()
        {
            List<Noah4PatientDirectory> patientList = null;
            List<Tuple<int,int,string>> valueList = null;
            try
            {                
                //Parse csv file in-order to fill columns list i.e First row , which will be skipped from actual patient CSV data
                //And valueList which will have actual list tuples.First row is always data identification row.
                parseCSV(ref valueList);
                if (valueList.Count == 0)
                {
                    // A file with only a header, or an empty file, returns null rather than an
                    // empty list, so callers must test for null.
                    return patientList;
                }
                patientList = new List<Noah4PatientDirectory>();
                //One patient a line; a line whose field count differs from the header's would put its values under other columns, so it is reported and skipped.
                foreach (var line in valueList.GroupBy(v => v.Item2))
                {
                    if (line.Count() != this._ColumnsList.Count)
                    {
                        log4net.l.log.ErrorFormat("CSV import: line {0} of {1} has {2} fields, the header {3}; skipped", line.Key + 1, _FileName, line.Count(), this._ColumnsList.Count);
                        continue;
                    }
                    // ImportOption New means ImportPatient neither deletes nor merges these rows;
                    // forcedid 0 means no existing patient is targeted.
                    Noah4PatientDirectory noah4Patient = new Noah4PatientDirectory { offset = 0, forcedid = 0, ImportOption = NativeImportOptions.New };
                    foreach (var item in line)
                        SetFieldInNoah4Patient(ref noah4Patient,item);

                    //Ensures that UserId always exists in record, if is not set the User manually.
                    if (noah4Patient.UserID == 0)
                        noah4Patient.UserID = 4;

                    patientList.Add(noah4Patient);
                }
                            
            }
            catch (Exception)
            {
                //Due to successive critical errors, abort import
                throw;
            }
            return patientList;
        }

        public void CSV_ImportFinalize(bool SendEventDone = true)
        {            
            // The commands that ImportPatient sends all set SkipSendEvent; this one notification
            // to all clients, of type UpdatePatientList, follows them, so call it once after the
            // last import.
            var command = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.SendNotificationToAll,
                Data = new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.UpdatePatientList}
            };

            DatabaseCommandHandler(command);
        }

        public Noah4PatientDirectory GetNoah4PatientFromPatientInfo( PatientSectionClientInfo pd, int defCountryCode, int defLanguageCode, Noah4Patient noah4Patient)
        {
           
            // Only pd's file offset is taken; the row is otherwise empty, with forcedid 0 and the
            // New option.
            Noah4PatientDirectory noah4PatientInfoRow = new Noah4PatientDirectory { offset = pd.FileOffset, forcedid = 0, ImportOption = NativeImportOptions.New};
            return noah4PatientInfoRow;
        }

        /// <summary>
        /// Stores one CSV value into the field whose name matches its header column. Values that
        /// cannot be stored are dropped without error: unknown column names make GetField return
        /// null, and the resulting exception is caught; so are unparsable Guids and dates, and type
        /// mismatches.
        /// </summary>
        private void SetFieldInNoah4Patient(ref Noah4PatientDirectory noah4Patient, Tuple<int,int,string> tuple)
        {
            //Hardcoded assumption that active patient always have value 1.
            noah4Patient.ActivePatient = 1;

            //No need to map field if value is empty or null, ignore it.
            if (string.IsNullOrEmpty(tuple.Item3))
                return;

            string column_name = string.Empty;
            // Matches by the value's position (Item1), not by name; e.g. the value at position 2
            // under header "FirstName,LastName,ZipCode" resolves to ZipCode, then to Zip.
            foreach (var itemcl in this._ColumnsList)
            {
                if (tuple.Item1 == itemcl.Item1)
                {
                    column_name = itemcl.Item2;
                    //Some patients are exported from other DB as in ZipCode is defined not Zip,HomeTelephone not HomePhone
                    //This case is handled here.
                    if (column_name == _ZipCode)
                        column_name = _Zip;

                    if (column_name == _HomeTelephone)
                        column_name = _HomePhone;
                    
                    if (column_name == _WorkTelephone)
                        column_name = _WorkPhone;

                    if (column_name == _MobileTelephone)
                        column_name = _MobilePhone;

                    break;
                }
            }

            if(!string.IsNullOrEmpty(column_name))
            {
                //Noah4Patient is changed from last version where Patient object converted to various fields
                //Now //Noah4Patient is direclty use, so string was hardcoded here.
                try
                {
                    // GetField is case-sensitive and sees only public fields, so a header "zip"
                    // does not match the field Zip.
                    FieldInfo field_info = typeof(Noah4PatientDirectory).GetField(column_name);
                    switch (field_info.FieldType.FullName)
                    {
                        case "System.Guid":
                            Guid guidValue = new Guid(tuple.Item3);
                            field_info.SetValue(noah4Patient, guidValue);        
                            break;                        
                        case "System.DateTime":
                            // The date is read with the server's current culture, so "03/04/2020"
                            // is 3 April or 4 March depending on that setting.
                            DateTime dateTimeValue = DateTime.Parse(tuple.Item3, CultureInfo.CurrentCulture);
                            field_info.SetValue(noah4Patient, dateTimeValue);
                            break;
                        case "System.Int32":
                            int intValue = 0;
                            // A numeric UserID is stored directly; a non-numeric one, such as
                            // initials, is looked up instead.
                            if(Int32.TryParse(tuple.Item3,out intValue))
                            {
                                field_info.SetValue(noah4Patient, intValue);
                            }
                            else if(column_name == _UserId)
                            {
                                // With no business API the lookup yields null, Convert.ToInt32
                                // turns that into 0, and readCSV then replaces the 0 with its
                                // default of 4.
                                int userid_exist = GetIdFromUserInits(tuple.Item3);
                                field_info.SetValue(noah4Patient, userid_exist);
                            }
                            break;
                        case "System.Int16":
                            short shortValue = 0;
                            // A value that is not a valid 16-bit number, e.g. "40000", is skipped
                            // and the field keeps its previous value.
                            if (Int16.TryParse(tuple.Item3, out shortValue))
                                field_info.SetValue(noah4Patient, shortValue);
                            break;
                        default:
                            // Any other field type is given the raw text; if the field is not a
                            // string, SetValue throws ArgumentException, which the catch below
                            // ignores.
                            field_info.SetValue(noah4Patient, tuple.Item3);
                            break;
                    }                    
                }
                catch (ArgumentException)
                {
                    //Do nothing,if value between picked column not match with type of Noah4Patient field.
                }
                catch(Exception)
                {                    
                }
            }
        }

        private int GetIdFromUserInits(string initials)
        {
            var cmd = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetUserIdFromUserInitials,
                Data = initials
            };
            // The handler returns the command's result in place of the command; Convert.ToInt32
            // accepts whatever numeric object comes back.
            return Convert.ToInt32(DatabaseCommandHandler(cmd));
        }
        
        /// <summary>
        /// Import data from some patient
        /// </summary>
        /// <returns>forced patient id</returns>
        public int ImportPatient(Noah4PatientDirectory pd)
        {           
            //Now check wether created data are consistent with DB structure.
            ValidatePatientData(pd);

            Noah4Patient p = new Noah4Patient();
            Noah4Patient written;
            // Null unless the row asks for its own number; it is applied below only when
            // auto-numbering is off and it is not blank.
            string forcedPatientNo = pd.ForceUseThisPatientNo ? pd.PatientNo : null;
            
            p.ActivePatient = pd.ActivePatient;
            p.Address1 = pd.Address1;
            p.Address2 = pd.Address2;
            p.Address3 = pd.Address3;
            p.BirthDate = pd.BirthDate;
            p.City = pd.City;
            p.Country = pd.Country;
            p.CreateDate = pd.CreateDate;
            p.CreatedBy = pd.CreatedBy;
            p.EMail = pd.EMail;
            p.FirstName = pd.FirstName;
            p.MiddleName = pd.MiddleName;
            p.LastName = pd.LastName;
            p.Gender = pd.Gender;
            p.HomePhone = pd.HomePhone;
            p.Insurance1 = pd.Insurance1;
            p.Insurance2 = pd.Insurance2;
            p.MobilePhone = pd.MobilePhone;
            p.Other1 = pd.Other1;
            p.Other2 = pd.Other2;
            p.PatientNo = pd.PatientNo;
            p.Physician = pd.Physician;
            p.Province = pd.Province;
            p.Referral = pd.Referral;
            p.Salutation = pd.Salutation;
            p.SSNumber = pd.SSNumber;
            p.Title = pd.Title;
            p.UserID = pd.UserID;
            p.WorkPhone = pd.WorkPhone;
            p.Zip = pd.Zip;
            int forcedid = pd.forcedid;
            //Now we do import depending on Export options
            if (pd.ImportOption == NativeImportOptions.Replace) //Remove patient if existing
            {
                // A Replace with forcedid 0 deletes nothing and simply adds a new patient.
                if (pd.forcedid != 0)
                {
                    //Delete patient with forced ID first! 
                    var baseCommand = new Noah4SystemCommand
                    {
                        Command = Noah4SystemCommandEnum.DeletePatient,
                        SkipSendEvent = true,
                        Data = pd.forcedid
                    };

                    DatabaseCommandHandler(baseCommand);
                }
            }

            //Merged patients are not written, the forced ID is returned unchanged
            if (pd.ImportOption != NativeImportOptions.Merge)
            {
                // Overrides the value copied from the row, so every patient written here is
                // active.
                p.ActivePatient = 1;

                if (p.PatientGUID == Guid.Empty)
                    p.PatientGUID = Guid.NewGuid();

                if (!_IsAutoNumbering)
                {
                    if (!string.IsNullOrWhiteSpace(forcedPatientNo))
                        p.PatientNo = forcedPatientNo;
                }

                var cmd = new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatient,
                    SkipSendEvent = true,
                    Data = p
                };

                // Now write the new or changes Patient into the DB!!!
                written = (Noah4Patient)DatabaseCommandHandler(cmd);

                // Write back the ID that was created by the trigger!
                p.ID = written.ID;
                p.LastModifiedDate = written.LastModifiedDate;

                //We extract patient generated patient no for later use if implicit usage ordered
                if (_IsAutoNumbering)
                {
                    // D7 pads to seven digits, e.g. ID 42 becomes "0000042".
                    string newPatientNo = p.ID.ToString("D7");
                    // A second write happens only when the number differs, and p now carries its
                    // ID, so the same patient is updated rather than a new one added; only
                    // LastModifiedDate is taken from that second result.
                    if (string.IsNullOrEmpty(p.PatientNo) || p.PatientNo != newPatientNo)
                    {
                        // If no patient number is specified, set to the same value as the patient ID
                        p.PatientNo = newPatientNo;
                        cmd = new Noah4SystemCommand
                        {
                            Command = Noah4SystemCommandEnum.PutPatient,
                            SkipSendEvent = true,
                            Data = p
                        };
                        written = (Noah4Patient)DatabaseCommandHandler(cmd);
                        p.LastModifiedDate = written.LastModifiedDate;
                    }
                }

                // For New and Replace the new database ID is returned; for Merge the row's
                // forcedid comes back unchanged.
                forcedid = p.ID;
            }

            return forcedid;
        }

        /// <summary>
        /// Limits per field: 50 for EMail, 20 for PatientNo, SSNumber and Zip, and 30 for the rest;
        /// the first field over its limit throws and later fields are not checked.
        /// </summary>
        private void ValidatePatientData(Noah4PatientDirectory patient)
        {
            //Now check string sizes.
            CheckStringSize(patient.Address1, "Address1", 30);
            CheckStringSize(patient.Address2, "Address2", 30);
            CheckStringSize(patient.Address3, "Address3", 30);
            CheckStringSize(patient.City, "City", 30);
            CheckStringSize(patient.Country, "Country", 30);
            CheckStringSize(patient.EMail, "Email", 50);
            CheckStringSize(patient.FirstName, "FirstName", 30);
            CheckStringSize(patient.MiddleName, "MiddleName", 30);
            CheckStringSize(patient.LastName, "LastName", 30);
            CheckStringSize(patient.HomePhone, "HomePhone", 30);
            CheckStringSize(patient.Insurance1, "Insurance1", 30);
            CheckStringSize(patient.Insurance2, "Insurance2", 30);
            CheckStringSize(patient.MobilePhone, "MobilePhone", 30);
            CheckStringSize(patient.Other1, "Other1", 30);
            CheckStringSize(patient.Other2, "Other2", 30);
            CheckStringSize(patient.PatientNo, "PatientNo", 20);
            CheckStringSize(patient.Physician, "Physician", 30);
            CheckStringSize(patient.Province, "Province", 30);
            CheckStringSize(patient.Referral, "Referral", 30);
            CheckStringSize(patient.Salutation, "Salutation", 30);
            CheckStringSize(patient.SSNumber, "SSNumber", 20);
            CheckStringSize(patient.Title, "Title", 30);
            CheckStringSize(patient.WorkPhone, "WorkPhone", 30);
            CheckStringSize(patient.Zip, "Zip", 20);
        }

        private void CheckStringSize(string value, string field, int size)
        {
            // Null and strings exactly at the limit pass; e.g. a 31-character City throws with
            // detail "City,30".
            if (value != null && value.Length > size)
            {                
                throw new NoahExceptionEx(NoahExceptionType.StringTooLongForDBField, field + "," + size);
            }
        }

        /// <summary>
        /// The command is boxed and passed by reference; the business API replaces it with its
        /// result, and that object is what this method returns.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessAPI != null)
            {
                object o = cmd;
                _businessAPI.HandleNoahDataWrapper (ref o);
                return o;
            }
            return null;
        }

        /// <summary>
        /// Header fields become (index, name) entries in _ColumnsList; each later line adds (field
        /// index, line index, text) tuples, with data lines numbered from 1. E.g. "Ann,Lee" on the
        /// second line gives (0,1,"Ann") and (1,1,"Lee"). Fields are not trimmed, and a blank line
        /// gives one empty field.
        /// </summary>
        public void parseCSV(ref List<Tuple<int,int,string>> valueList)
        {
            _ColumnsList = new List<Tuple<int, string>>();
            valueList = new List<Tuple<int,int,string>>();
            try
            {
                // The reader is closed when the using block ends, even if reading throws, so
                // nothing stays open on this object.
                using (var sr = new StreamReader(_FileName))
                {
                    string currentLine;
                    string[] strLine;
                    int iLineCount = 0;
                    while ((currentLine = sr.ReadLine()) != null)
                    {
                        strLine = currentLine.Split(CSVSeparator);
                        //we need to get columns to map
                        if (iLineCount == 0)
                        {
                            int columnIndex = 0;
                            foreach (var column in strLine)
                            {
                                var tuple = new Tuple<int, string>(columnIndex,column);
                                _ColumnsList.Add(tuple);
                                columnIndex++;
                            }
                            iLineCount++;
                        }
                        else
                        {
                            int fieldIndex = 0;
                            foreach (var fields in strLine)
                            {
                                var tuple = new Tuple<int, int, string>(fieldIndex, iLineCount, fields);
                                valueList.Add(tuple);
                                fieldIndex++;
                            }
                            iLineCount++;
                        }
                    }
                }                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all field available of Noah4Patient object using reflection.
        /// </summary>
        /// <returns></returns>
        private  System.Reflection.FieldInfo[] GetFieldInfoForPatientObj()
        {
            System.Reflection.FieldInfo[] fields = null;
            try
            {                
                // Type.GetFields() with no arguments returns the public fields only.
                fields = typeof(Noah4Patient).GetFields();
            }
            catch (Exception)
            {
                throw;
            }
            return fields;
        }

        /// <summary>
        /// Holds no resources: parseCSV closes its own reader, so there is nothing to release here.
        /// </summary>
        public void Dispose()
        {            
        }
    }
}
