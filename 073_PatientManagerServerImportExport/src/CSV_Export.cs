using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Privevex.Noah.BusinessAPI;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// This class implements Noah4Patient data export from DB to csv file.We can explicity aggree about columns to pick-up with
    /// PatientColumns public property else it consider all columns of Nohah4Patient.
    /// </summary>
    public class CSV_Export : IDisposable
    {
        private StreamWriter m_streamWriter;
        private readonly BusinessAPI _businessserver;
        const string CSVSeparator = ",";
        private readonly Dictionary<int, string> cachedusers = new Dictionary<int, string>();
        //This array stores columns which need to be exported from Patient object. In later version public property PatientColumns
        //Exposed which can be set with array containing column need to be exported.
        private  string[] _PatientColumns = new[] {"PatientGUID",	"PatientNo",	"FirstName",	"LastName",	"MiddleName",	"Gender",	"BirthDate",	
            "Address1",	"Address2",	"Address3",	"CreateDate",	"UserID",	"Salutation",	"ZipCode",	"City",	"CreatedBy",	
            "Title","Province",	"Country",	"HomeTelephone",	"WorkTelephone",	"SSNumber",	"EMail",	"Insurance1",	"Insurance2",	
            "Referral",	"Physician", "MobileTelephone", "Other1", "Other2"};
        private bool _disposed;


        /// <summary>
        /// Class constructor.we can set CSV config parameters using this constructor
        /// </summary>        
        /// <param name="_businessserver">Noah business api</param>
        public CSV_Export(BusinessAPI _businessserver)
        {
            this._businessserver = _businessserver;
        }

        /// <summary>
        /// This API is use to initialize CSV file.
        /// </summary>
        /// <param name="filename">csv file path to export</param>
        /// <param name="bAppend">This parameter tells export is new or appending patient record to same csv file.
        /// True for existing patient record file. False for new / overwrite patient record file </param>
        /// <param name="bAddColumnHeader">if 'true' then csv will have first row name</param>
        public void CSV_Initialize(string filename, bool bAppend, bool bAddColumnHeader)
        {
            //Create new file or reopen existing file base on option choosen
            if (bAppend)
            {
                // OpenOrCreate does not truncate, and the seek to the end keeps existing rows. The
                // file is created if it is absent.
                m_streamWriter = new StreamWriter(new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write));
                //Positions the stream position at the end of the stream!
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
            }
            else
            {
                // FileMode.Create truncates an existing file to zero length.
                m_streamWriter = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            }

            //add first line with column names.
            if (m_streamWriter.BaseStream.Position == 0 && bAddColumnHeader)
            {
                var sb = new StringBuilder();
                // The header names come from the same array that ExportPatient walks. Set
                // PatientColumns before this call, because changing it afterwards leaves the
                // header and the data rows out of step.
                foreach (string columnName in _PatientColumns)
                {
                    AddColumnValue(sb, columnName);
                }
                // Write column header line to streamwriter!
                m_streamWriter.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Closing flushes the buffer. The field is not cleared, so a later Dispose only disposes
        /// an already closed writer.
        /// </summary>
        public void CSV_ExportFinalize()
        {
            //Flush and close stream writer.
            if (m_streamWriter != null)
            {
                m_streamWriter.Close();
            }
        }

        /// <summary>
        /// This function is IDispose interface provisio to Dispose CSV_Export class object.
        /// </summary>
        public void Dispose()
        {
            this.InternalDispose(true);
        }

        /// <summary>
        /// Dispose this csv_export class type object.
        /// </summary>
        /// <param name="disposing"></param>
        private void InternalDispose(bool disposing)
        {

            // The flag turns repeated Dispose calls into no-ops. Disposing the writer also flushes
            // it.
            if (!this._disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    if (this.m_streamWriter != null)
                    {
                        this.m_streamWriter.Dispose();
                        this.m_streamWriter = null;
                    }
                }

                this._disposed = true;
            }
        }

        /// <summary>
        /// Append comma separated integer values in string for csv file
        /// </summary>
        /// <param name="sb">String builder use to get complete string built before pushing to csv file</param>
        /// <param name="value">value to push to csv after appending with string</param>
        private static void AddColumnValue(StringBuilder sb, int value)
        {
            AddColumnValue(sb, value.ToString());
        }

        /// <summary>
        /// Append comma separated string values for csv file
        /// </summary>
        /// <param name="sb">String builder use to get complete string built before pushing to csv file</param>
        /// <param name="value">value to push to csv after appending with string</param>
        private static void AddColumnValue(StringBuilder sb, string value)
        {
            // The separator goes in before the empty check, so an empty field after the first
            // still keeps its comma and its position. Only a leading empty field becomes a space:
            // the values "", "A", "" give " ,A,".
            if (sb.Length > 0)
            {
                sb.Append(CSVSeparator);
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                // do not allow empty records!!!! in destination system
                if (sb.Length > 0)
                {
                    return;
                }

                value = " "; //Space is intentionatl .To avoid first colums or last colun in empty.
            }
            /* Handle special characters */
            value = value.Replace("\"", "\"\"");
            if (value.Contains(CSVSeparator) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r"))
            {
                value = "\"" + value + "\"";
            }

            sb.AppendFormat("{0}", value);
        }

        /// <summary>
        /// Append comma separated datetime values for csv file
        /// </summary>
        /// <param name="sb">String builder use to get complete string built before pushing to csv file</param>
        /// <param name="value">value to push to csv after appending with string</param>
        /// <param name="bIncludeTime">Option to give datetime insted of time format</param>
        private static void AddColumnValue(StringBuilder sb, DateTime value, bool bIncludeTime = true)
        {
            // DateTime.MinValue stands for no date. It is written as an empty field under the same
            // rule as the string overload.
            if (value != DateTime.MinValue)
            {
                var dateFormats = new[] { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "dd.MM.yy", "yyyy-MM-ddTHH:mm:ss:fff" };
                // BirthDate and CreateDate are both passed true, so both carry a time part, for
                // example 2002-05-30T09:00:00.
                if (bIncludeTime)
                    AddColumnValue(sb, value.ToString(dateFormats[0]));//2002-05-30T09:00:00
                else
                    AddColumnValue(sb, value.ToString(dateFormats[1]));//2002-05-30

            }
            else
            {

                AddColumnValue(sb, "");
            }
        }

        /// <summary>
        /// Append comma separated integer values in string for csv file
        /// </summary>
        /// <param name="sb">String builder use to get complete string built before pushing to csv file</param>
        /// <param name="value"></param>
        private static void AddColumnValue(StringBuilder sb, Guid value)
        {
            // The default Guid text is 32 hex digits in hyphenated groups without braces. The
            // import side reads it back with new Guid(string).
            AddColumnValue(sb, value.ToString());
        }

        string GetUserInitials(int userid)
        {            
            if (cachedusers.ContainsKey(userid))
            {
                return cachedusers[userid];
            }
            
            var command = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetUser,
                Data = userid
            };
            
            Noah4User user = DatabaseCommandHandler(command) as Noah4User;
            // Only found users are cached, under the ID the server returns. A missing user, or one
            // without initials, gets "ABC" and is looked up again on every call.
            if (user != null && user.Initials != null)
            {
                cachedusers.Add(user.ID,user.Initials);
                return user.Initials;
            }
            return "ABC";
        }

        object DatabaseCommandHandler(object cmd)
        {
            if (_businessserver != null)
            {
                object o = cmd;
                // The result comes back through the ref parameter in place of the command. Callers
                // cast the returned object with "as", so any other result type yields null.
                _businessserver.HandleNoahDataWrapper(ref o);
                return o;
            }
            return null;
        }

        /// <summary>
        /// This public member exposed the flexibility to user/consumer of NoahXCore.dll to set set values from Noan4Patient obj 
        /// which are required. Suppose user need only FirstName,LastName,PatientNo,Birthday then 'ImportEngine' only export this and
        /// discard all other Noah4Patient member values from exported CSV file.
        /// </summary>
        public string[] PatientColumns
        {
            get
            {
                return this._PatientColumns;
            }
            set
            {
                this._PatientColumns = value;
            }
        }

        /// <summary>
        /// Exports single patient into CSV file.
        /// NOTE: The file must have been initialized by calling "CSV_Initialize"!
        /// </summary>
        /// <param name="patientid"></param>
        public void ExportPatient(int patientid)
        {
            //StringBuilder object to build csv
            StringBuilder sb = new StringBuilder();
            var command = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetPatient,
                Data = patientid
            };

            //We get patient record from Noah4DB
            Noah4Patient noah4Patient = DatabaseCommandHandler(command) as Noah4Patient;

            // This is also reached when no BusinessAPI was given, because DatabaseCommandHandler
            // then returns null.
            if (noah4Patient == null)
                throw new ApplicationException(string.Format("CSV Export unknown patientid {0}", patientid));

            //Now export value to 
            foreach (var columnName in this._PatientColumns)
            {
                //Now pasing patient member fields.
                switch (columnName)
                {
                    case "ID":
                        AddColumnValue(sb, noah4Patient.ID);
                        break;
                    case "ActivePatient":
                        AddColumnValue(sb, (int)noah4Patient.ActivePatient);
                        break;
                    case "PatientGUID":   
                        AddColumnValue(sb, noah4Patient.PatientGUID);                     
                        break;
                    case "PatientNo":
                        AddColumnValue(sb, noah4Patient.PatientNo);                     
                        break;
                    case "FirstName":
                        AddColumnValue(sb, noah4Patient.FirstName);                     
                        break;
                    case "LastName":                                               
                        AddColumnValue(sb, noah4Patient.LastName);                     
                        break;
                    case "MiddleName":
                        AddColumnValue(sb, noah4Patient.MiddleName);                     
                        break;
                    case "Gender":
                        AddColumnValue(sb, (int)noah4Patient.Gender);                     
                        break;
                    case "BirthDate":
                        AddColumnValue(sb, noah4Patient.BirthDate,true);                     
                        break;
                    case "Address1":
                        AddColumnValue(sb, noah4Patient.Address1);                     
                        break;
                    case "Address2":
                        AddColumnValue(sb, noah4Patient.Address2);                     
                        break;
                    case "Address3":
                        AddColumnValue(sb, noah4Patient.Address3);                     
                        break;
                    case "CreateDate":
                        AddColumnValue(sb, noah4Patient.CreateDate,true);                     
                        break;
                    case "UserID":
                        // UserID is written as the user's initials, not as the number. CSV_Import
                        // turns non-numeric UserID text back into an ID through an initials
                        // lookup.
                        AddColumnValue(sb, GetUserInitials(noah4Patient.UserID));                     
                        break;
                    case "Salutation":
                        AddColumnValue(sb, noah4Patient.Salutation);                     
                        break;
                    case "ZipCode":
                        AddColumnValue(sb, noah4Patient.Zip);                     
                        break;
                    case "City":
                        AddColumnValue(sb, noah4Patient.City);                     
                        break;
                    case "CreatedBy":
                        AddColumnValue(sb, noah4Patient.CreatedBy);                     
                        break;
                    case "Title":
                        AddColumnValue(sb, noah4Patient.Title);                     
                        break;
                    case "Province":
                        AddColumnValue(sb, noah4Patient.Province);                     
                        break;
                    case "Country":
                        AddColumnValue(sb, noah4Patient.Country);                     
                        break;
                    case "HomeTelephone":
                        AddColumnValue(sb, noah4Patient.HomePhone);                     
                        break;
                    case "WorkTelephone":
                        AddColumnValue(sb, noah4Patient.WorkPhone);                     
                        break;
                    case "SSNumber":
                        AddColumnValue(sb, noah4Patient.SSNumber);                     
                        break;
                    case "EMail":
                        AddColumnValue(sb, noah4Patient.EMail);                     
                        break;
                    case "Insurance1":
                        AddColumnValue(sb, noah4Patient.Insurance1);                     
                        break;
                    case "Insurance2":
                        AddColumnValue(sb, noah4Patient.Insurance2);                     
                        break;
                    case "Referral":
                        AddColumnValue(sb, noah4Patient.Referral);                     
                        break;
                    case "Physician":
                        AddColumnValue(sb, noah4Patient.Physician);                     
                        break;
                    case "MobileTelephone":
                        AddColumnValue(sb, noah4Patient.MobilePhone);                     
                        break;
                    case "Other1":
                        AddColumnValue(sb, noah4Patient.Other1);                     
                        break;
                    case "Other2":                        
                        AddColumnValue(sb, noah4Patient.Other2);
                        break; 
                    default:
                        throw new ApplicationException(string.Format("CSV Export invalid column name {0}", columnName));
                }                   
            }
            //Write patient information csv representatioin to file and flush it to disk store.
            m_streamWriter.WriteLine(sb.ToString());
            // Flushing after every patient keeps the rows already exported on disk if a later
            // patient throws.
            m_streamWriter.Flush();
        }
    }
}
