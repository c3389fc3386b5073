using System;
using System.IO;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using Privevex.Noah.ExternalComponents;

namespace Privevex.Noah.InternalComponents
{
	public class RegionSelectionXML
	{
		public int RegionID;
		public PatientMemberName[] PatientMemberNames;

		public RegionSelectionXML(int regionID, PatientMemberName[] patientMemberNames)
		{
		}
	}
	/// <summary>
	/// Builds and reads the per-region patient field order stored as XML, with an XSD generated
	/// from the enums.
	/// </summary>
	public static class PrintConfigurationXML
	{
		/// <summary>
		/// Kept in step with PrintConfiguration.NoOfComboboxSelections, which is also 9; change
		/// both together.
		/// </summary>
		public static int NoOfComboboxSelections = 9; // it is put additional here for fast access in generating the xml file !
		static int XMLFileVersion = 1;
		/// <summary>
		/// One entry per region ID, each listing the patient fields in combobox order; entry 0 has
		/// the same order as 1031.
		/// </summary>
		public static RegionSelectionXML[] RegionSelectionXML = new RegionSelectionXML[]
		{
			new RegionSelectionXML(0, new PatientMemberName[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.City, PatientMemberName.BirthDate, PatientMemberName.None, PatientMemberName.None, PatientMemberName.Referral }),
			new RegionSelectionXML(1030, new PatientMemberName[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.City, PatientMemberName.SSNumber, PatientMemberName.None, PatientMemberName.None, PatientMemberName.Referral }),
			new RegionSelectionXML(1031, new PatientMemberName[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.City, PatientMemberName.BirthDate, PatientMemberName.None, PatientMemberName.None, PatientMemberName.Referral }),
			new RegionSelectionXML(1033, new PatientMemberName[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.None, PatientMemberName.BirthDate, PatientMemberName.SSNumber, PatientMemberName.None, PatientMemberName.Referral }),
			new RegionSelectionXML(4105, new PatientMemberName[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.Province, PatientMemberName.BirthDate, PatientMemberName.SSNumber, PatientMemberName.None, PatientMemberName.Referral })
		};
		/// <summary>
		/// Counts the enum values minus five; adding or removing PatientMemberName values shifts
		/// this count.
		/// </summary>
		public static int NoPatientMemberUsedInComboBoxSelect = Enum.GetValues(typeof(PatientMemberName)).Length - 5;
		public static bool UseSharedProfile = true;
		static string UseProfileName;
		/// <summary>
		/// Writes the values of enum T as a schema enumeration so the XSD matches the enum.
		/// </summary>
		static void CreateSchemaEnumDef<T>(StreamWriter sw)
		{
		}
		public static void WritePrintconfigurationXSD()
		{
		}
		public static void WritePrintConfigurationXML()
		{
		}
		public static bool PatientMemberUsedInXML(PatientMemberName patientmmMemberName)
		{
			return true;
		}
		public static Stream GetPrintConfigurationProfileStream()
		{
			return default;
		}
		public static PatientMemberName[] GetComboboxSelectionsOrder(XmlNode Node, int RegionID)
		{
			return default;
		}
		/// <summary>
		/// Returns false when no order is read; selectedPatientMember is null in that case.
		/// </summary>
		public static bool ReadConfigurationXML(XmlNode Node, int RegionID, out PatientMemberName[] selectedPatientMember)
		{
			selectedPatientMember = null;
			return default;
		}
		/// <summary>
		/// Reads the stored print configuration for one region; the out array is null unless a
		/// result is found.
		/// </summary>
		public static bool ReadPrintConfiguration(int RegionID, out PatientMemberName[] SelectedPatientMember)
		{
			SelectedPatientMember = null;
			return default;
		}
	}
}
