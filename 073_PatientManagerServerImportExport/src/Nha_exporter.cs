using System;
using System.Collections.Generic;
using System.IO;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
	public class Nha_exporter : IDisposable
	{
		/// <summary>
		/// Null only when the caller passes no business server; every query then yields null and
		/// ExportPatient writes nothing.
		/// </summary>
		readonly BusinessAPI _businessserver;
	    readonly bool _includeFastViews;
		NoahXmlWriter output;

        /// <summary>
        /// Sends one command through the business server and returns what it puts back in the
        /// by-ref argument, or null when there is no server. Callers cast the result with "as", so
        /// a reply of the wrong type also arrives as null.
        /// </summary>
        object DatabaseCommandHandler(object cmd)
        {
            if (_businessserver != null)
            {
                object retValue = cmd;
                _businessserver.HandleNoahDataWrapper(ref retValue);
                return retValue;
            }
            else
                return null;
        }

        /// <summary>
        /// Used as the key for choosing which field map PutField applies, not only as the value
        /// written into the CountryCode attribute.
        /// </summary>
        internal int CountryCode = 1033;
		internal int LanguageCode = 1033;
		/// <summary>
		/// Initials of every user referenced by the exported patients, with no repeats.
		/// ExportUsedUsers writes this list, so it must be called after all patients have been
		/// exported.
		/// </summary>
		internal List<string> UsedUsers = new List<string>();
		readonly ClientFields clientfieldmap = new ClientFields();

	    public Nha_exporter(BusinessAPI _businessserver, bool includeFastViews)
	    {
	        this._businessserver = _businessserver;
	        _includeFastViews = includeFastViews;
	    }

	    /// <summary>
	    /// Clears UsedUsers, so ExportUsedUsers can no longer be called on this instance
	    /// afterwards.
	    /// </summary>
	    public void Dispose()
	    {
	        if (output != null)
	        {
	            output.Close();
	            output = null;
	        }
	        UsedUsers = null;
	    }

	    void AddUser(string user)
		{
			if (!UsedUsers.Contains(user))
				UsedUsers.Add(user);
		}

		/// <summary>
		/// When the user cannot be fetched or has no initials, the placeholder "ABC" is returned
		/// and is also added to the user list.
		/// </summary>
		string GetUserInitials(int userid)
		{
            var u = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetUser, Data = userid}) as Noah4User;
            if (u != null && u.Initials != null)
            {
                return u.Initials;
            }
            return "ABC";
		}

		/// <summary>
		/// Maps a field name to the matching patient property. "Referral" and "Refferal" both
		/// return the referral, an empty name returns an empty string, and any unknown name returns
		/// null, which PutField writes as an empty attribute.
		/// </summary>
		object GetNoah4PatientFieldData(Noah4Patient p, string FieldName)
		{
			switch (FieldName)
			{
				case "ID": return p.ID;
				case "PatientGUID": return p.PatientGUID;
				case "ActivePatient": return p.ActivePatient;
				case "PatientNo": return p.PatientNo;
				case "FirstName": return p.FirstName;
				case "LastName": return p.LastName;
				case "MiddleName": return p.MiddleName;
				case "Gender": return p.Gender;
				case "BirthDate": return p.BirthDate;
				case "Address1": return p.Address1;
				case "Address2": return p.Address2;
				case "Address3": return p.Address3;
				case "CreateDate": return p.CreateDate;
				case "UserID": return p.UserID;
				case "Salutation": return p.Salutation;
				case "Zip": return p.Zip;
				case "City": return p.City;
				case "Country": return p.Country;
				case "CreatedBy": return p.CreatedBy;
				case "Title": return p.Title;
				case "Province": return p.Province;
				case "HomePhone": return p.HomePhone;
				case "WorkPhone": return p.WorkPhone;
				case "SSNumber": return p.SSNumber;
				case "EMail": return p.EMail;
				case "Insurance1": return p.Insurance1;
				case "Insurance2": return p.Insurance2;
				case "Referral":
				case "Refferal": return p.Referral;
				case "Physician": return p.Physician;
				case "MobilePhone": return p.MobilePhone;
				case "Other1": return p.Other1;
				case "Other2": return p.Other2;
				case "": return "";
			}
			return null;
		}

		/// <summary>
		/// Looks up nhafieldname as a Source in the field map for lcid and writes the patient value
		/// named by the matching Destination. If no entry matches, no attribute is written. If
		/// several entries match, the same attribute name is written more than once.
		/// </summary>
		void PutField(NoahXmlWriter op, int lcid, Noah4Patient p, string nhafieldname)
		{
			var fieldstoExport = clientfieldmap.GetStrings(lcid);
			// When the map has no table for this lcid, the table stored under key 0 is used
			// instead.
			if (fieldstoExport == null)
			{
				fieldstoExport = clientfieldmap.GetStrings(0);
			}
			foreach (var cffmcf in fieldstoExport)
			{
				if (cffmcf.Source == nhafieldname)
				{
					object d = GetNoah4PatientFieldData(p, cffmcf.Destination);
					string s = d != null ? d.ToString() : "";
					op.WriteAttributeString(nhafieldname, s);
				}
			}
		}

		/// <summary>
		/// Writes one patient as a CLIENTS/CLIENT XML document. If the patient is not found, the
		/// method returns before any output, so the stream stays empty but the writer is not
		/// closed.
		/// </summary>
		public void ExportPatient(int patientid, Stream stream)
		{
			try
			{
				output = new NoahXmlWriter(stream);

				var p = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = patientid}) as Noah4Patient;
			    // Returns before WriteStartDocument, so the stream is left with no document at
			    // all.
			    if (p == null) return;

                output.WriteStartDocument();
				// <!ELEMENT CLIENTS (CLIENT+ ) >
				output.WriteStartElement("CLIENTS");

				// <!ELEMENT CLIENT (SESSIONS?)>
				output.WriteStartElement("CLIENT");

				// <!ATTLIST CLIENT ClientNo CDATA #REQUIRED>
				output.WriteAttributeString("ClientNo", p.PatientNo);

				// <!ATTLIST CLIENT CreateDate CDATA #REQUIRED>
				output.WriteAttributeString("CreateDate", p.CreateDate, true);

				// <!ATTLIST CLIENT UserID CDATA #REQUIRED>
				string uid = GetUserInitials(p.UserID);
				output.WriteAttributeString("UserID", uid);
				// Records the initials that were actually written, including the "ABC"
				// placeholder, so the user list matches the attributes in the file.
				AddUser(uid);

				// <!ATTLIST CLIENT FirstName  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "FirstName");

				// <!ATTLIST CLIENT LastName   CDATA #REQUIRED >
				PutField(output, CountryCode, p, "LastName");

				// <!ATTLIST CLIENT MiddleName CDATA #IMPLIED >
				PutField(output, CountryCode, p, "MiddleName");

				// <!ATTLIST CLIENT Sex        (M|0|F|1|X|2|U|3) #REQUIRED >
				output.WriteAttributeString("Sex", p.Gender.ToString());

				// <!ATTLIST CLIENT BirthDate  CDATA #IMPLIED >
				output.WriteAttributeString("BirthDate", p.BirthDate, false, true);

				// <!ATTLIST CLIENT Salutation CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Salutation");

				// <!ATTLIST CLIENT Title   CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Title");

				// <!ATTLIST CLIENT Address1   CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Address1");

				// <!ATTLIST CLIENT Address2   CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Address2");

				// <!ATTLIST CLIENT Address3   CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Address3");

				// <!ATTLIST CLIENT State          CDATA #IMPLIED >
				PutField(output, CountryCode, p, "State");

				// <!ATTLIST CLIENT PostalCode CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Zip");

				// <!ATTLIST CLIENT City       CDATA #IMPLIED >
				PutField(output, CountryCode, p, "City");

				// <!ATTLIST CLIENT PhoneHome  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "PhoneHome");

				// <!ATTLIST CLIENT PhoneWork  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "PhoneWork");

				// <!ATTLIST CLIENT SSNumber   CDATA #IMPLIED >
				PutField(output, CountryCode, p, "SSNumber");

				// <!ATTLIST CLIENT EMail  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "EMail");

				// <!ATTLIST CLIENT CountryCode CDATA #IMPLIED >
				output.WriteAttributeString("CountryCode", CountryCode.ToString());

				// <!ATTLIST CLIENT LanguageCode CDATA #IMPLIED >
				output.WriteAttributeString("LanguageCode", LanguageCode.ToString());

				// <!ATTLIST CLIENT Alpha1  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha1");

				// <!ATTLIST CLIENT Alpha2  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha2");

				// <!ATTLIST CLIENT Alpha3  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha3");

				// <!ATTLIST CLIENT Alpha4  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha4");

				// <!ATTLIST CLIENT Alpha5  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha5");

				// <!ATTLIST CLIENT Alpha6  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha6");

				// <!ATTLIST CLIENT Alpha7  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha7");

				// <!ATTLIST CLIENT Alpha8  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha8");

				// <!ATTLIST CLIENT Alpha9  CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha9");

				// <!ATTLIST CLIENT Alpha10 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha10");

				// <!ATTLIST CLIENT Alpha11 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha11");

				// <!ATTLIST CLIENT Alpha12 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha12");

				// <!ATTLIST CLIENT Alpha13 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha13");

				// <!ATTLIST CLIENT Alpha14 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha14");

				// <!ATTLIST CLIENT Alpha15 CDATA #IMPLIED >
				PutField(output, CountryCode, p, "Alpha15");

                var sessions = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetNoah4SessionsForPatient, Data = patientid }) as Noah4Session[];

                // A null reply leaves out the SESSIONS element completely. An empty array still
                // writes an empty SESSIONS element.
                if (sessions != null)
                {
                    output.WriteStartElement("SESSIONS");
                    // <!ELEMENT SESSIONS (SESSION+)>

                    foreach (var session in sessions)
					{
                        output.WriteStartElement("SESSION");
						// <!ATTLIST SESSION CreateDate CDATA #IMPLIED >
                        output.WriteAttributeString("CreateDate", session.CreateDate, false, true);

					    // The full query, which brings back fast-view data, is used only when fast
					    // views were requested. Otherwise only action headers and their blobs are
					    // fetched.
					    var actions = DatabaseCommandHandler(new Noah4SystemCommand { Command = _includeFastViews ? Noah4SystemCommandEnum.GetNoah4ActionsInclusiveFastViewsForSession : Noah4SystemCommandEnum.GetNoah4ActionsForSession, Data = session.ID}) as Noah4Action[];

						if (actions != null)
						{
                            // <!ELEMENT SESSION (ACTION*)
							foreach (Noah4Action action in actions)
							{
								output.WriteStartElement("ACTION");
								// <!ATTLIST ACTION UserID CDATA #IMPLIED >
								uid = GetUserInitials(action.UserID);
                                output.WriteAttributeString("UserID", uid);
								AddUser(uid);

								// <!ATTLIST ACTION CreateDate CDATA #IMPLIED >
								output.WriteAttributeString("CreateDate", action.CreateDate, true);

								// <!ATTLIST ACTION ModuleID CDATA #REQUIRED >
								output.WriteAttributeString("ModuleID", action.ModuleID.ToString());

								// <!ATTLIST ACTION Description CDATA #REQUIRED >
								output.WriteAttributeString("Description", action.Description);

								// <!ATTLIST ACTION LastModifiedDate CDATA #IMPLIED >
								output.WriteAttributeString("LastModifiedDate", action.LastModifiedDate, true);

								// <!ATTLIST ACTION DataTypeCode CDATA #IMPLIED >
								output.WriteAttributeString("DataTypeCode", action.DataTypeCode.ToString());

								// <!ATTLIST ACTION DataFmtCodeStd CDATA #IMPLIED >
								output.WriteAttributeString("DataFmtCodeStd", action.DataFmtStd.ToString());

								// <!ATTLIST ACTION DataFmtCodePriv CDATA #IMPLIED >
								output.WriteAttributeString("DataFmtCodePriv", action.DataFmtExt.ToString());

								// <!ATTLIST ACTION DevTypeCode CDATA #REQUIRED >
								output.WriteAttributeString("DevTypeCode", action.DeviceType.ToString());

								// This attribute has no declaration comment, unlike the attributes
								// around it.
								output.WriteAttributeString("ActionGroup", action.ActionGroup, true);
								// <!ATTLIST ACTION Hidden CDATA #FIXED "false">
								output.WriteAttributeString("Hidden", action.Hidden.ToString());

								// <!ATTLIST ACTION Removed    CDATA #FIXED "false">
								output.WriteAttributeString("Removed", action.Removed.ToString());

								// <!ATTLIST ACTION IsArchived CDATA #FIXED "false">
								output.WriteAttributeString("IsArchived", action.IsArchived.ToString());

								// <!ELEMENT ACTION (PublicData?,PrivateData?,FastView?)>
								if (action.PublicBlob != null && action.PublicBlob.Length > 0)
								{
									output.WriteStartElement("PublicData");
									output.WriteBinHex(action.PublicBlob, 0, action.PublicBlob.Length);
									output.WriteEndElement();
								}
								if (action.PrivateBlob != null && action.PrivateBlob.Length > 0)
								{
									output.WriteStartElement("PrivateData");
									output.WriteBinHex(action.PrivateBlob, 0, action.PrivateBlob.Length);
									output.WriteEndElement();
								}

							    // Fetched before UNIQUEID is written, but its values are written
							    // only after it, so that UNIQUEIDREF always follows UNIQUEID.
							    var uniid = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetActionRefsForAction, Data = action.ID}) as int[];

								// <!ELEMENT ACTION (UNIQUEID,UNIQUEIDREF*) >
								output.WriteElementString("UNIQUEID", action.ID.ToString());

								if (uniid != null)
								{
									// <!ELEMENT UNIQUEIDREF (#PCDATA) >
									foreach (int id in uniid)
										output.WriteElementString("UNIQUEIDREF", id.ToString());
								}

								if (action.FastView != null)
								{
									// <!ELEMENT FastView (#PCDATA) >
									output.WriteStartElement("FastView");

									// <!ATTLIST FastView CreateDate     CDATA #REQUIRED>
									output.WriteAttributeString("CreateDate", action.FastView.CreateDate, false);

									// <!ATTLIST FastView LastModifiedDate   CDATA #IMPLIED>
									output.WriteAttributeString("LastModifiedDate", action.FastView.LastModifiedDate, false);

									// <!ATTLIST FastView Format   CDATA #REQUIRED>
									output.WriteAttributeString("Format", action.FastView.Format.ToString());

									// <!ATTLIST FastView Version   CDATA #REQUIRED>
									output.WriteAttributeString("Version", action.FastView.Version.ToString());

									// <!ELEMENT FastView (Data)>
									output.WriteStartElement("Data");
									output.WriteBinHex(action.FastView.Data, 0, action.FastView.Data.Length);
									output.WriteEndElement();
									output.WriteEndElement();
								}

								output.WriteEndElement(); // ACTION
							}
						}

						output.WriteEndElement(); // SESSION
					}

					output.WriteEndElement(); // SESSIONS
				}

				output.WriteEndElement(); // CLIENT
				output.WriteEndElement(); // CLIENTS

				output.WriteEndDocument();
				output.Close();
			}
			finally
			{
				// Only the reference is dropped here. The writer is closed on the success path
				// only, so an exception leaves it unclosed.
				output = null;
			}
		}

		/// <summary>
		/// Writes the collected user initials as a Users document, in the order they were first
		/// seen.
		/// </summary>
		public void ExportUsedUsers(Stream stream)
		{
			try
			{
				output = new NoahXmlWriter(stream);
								
				output.WriteStartDocument();
				output.WriteStartElement("Users");
				foreach (string u in UsedUsers)
					output.WriteElementString("UserID", u);
				output.WriteEndElement(); 
				output.WriteEndDocument();

				output.Close();
			}
			finally
			{
				output = null;
			}
		}
	}
}
