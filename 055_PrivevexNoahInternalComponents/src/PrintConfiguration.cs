using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Privevex.Noah.ExternalComponents;
using System.Xml.Schema;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Name layout as up to three parts joined by two separators, for example last name, comma,
	/// first name.
	/// </summary>
	public class PatientNameFormat
	{
		public Part Part1;
		public Separator Separator1;
		public Part Part2;
		public Separator Separator2;
		public Part Part3;
		/// <summary>
		/// Shared list of the formats offered for choice, exposed through Formats.
		/// </summary>
		static List<PatientNameFormat> _formats;
		public static PatientNameFormat Default
		{
			get
			{
				return default;
			}
		}
		public static List<PatientNameFormat> Formats
		{
			get
			{
				return default;
			}
		}
		string SeparatorToString(PatientNameFormat.Separator separator)
		{
			return default;
		}
		string PartToString(PatientNameFormat.Part part, int languageID)
		{
			return default;
		}
		public string ToString(int languageID)
		{
			return default;
		}
		string Part2Name(PatientNameFormat.Part part, string firstName, string middleName, string lastName)
		{
			return default;
		}
		public string FormattedName(string firstName, string middleName, string lastName)
		{
			return default;
		}

		public PatientNameFormat()
		{
		}

		/// <summary>
		/// None leaves a part empty.
		/// </summary>
		public enum Part
		{
			None,
			FirstName,
			MiddleName,
			LastName
		}
		public enum Separator
		{
			None,
			Comma,
			Blank
		}
	}
	public class PrintConfigurationComboBoxSelection
	{
		public PatientMemberName PatientMember;
		public string LabelText;
		public string ComboboxText;

		public PrintConfigurationComboBoxSelection()
		{
		}

		public PrintConfigurationComboBoxSelection(PatientMemberName patienMember, string comboboxText, string labelText)
		{
		}
	}
	/// <summary>
	/// Serialized print settings; the logo travels as UserLogoBA because the BitmapImage field is
	/// marked XmlIgnore.
	/// </summary>
	public class PrintConfigurationData
	{
		public string HeadLine1;
		public string HeadLine2;
		[XmlIgnore]
		public BitmapImage UserLogo;
		public byte[] UserLogoBA;

		public string PatientNameLabel;
		public PatientNameFormat PatientNameFormat;
		/// <summary>
		/// Field order per combobox position, up to nine entries.
		/// </summary>
		public PatientMemberName[] SelectedPatientMember;
		public PrintConfigurationComboBoxSelection[] ComboBoxSelections;
		public string PatientNameLabel2;
		public PatientNameFormat PatientNameFormat2;
		public bool IncludeFooterOnAdditionalPages;

		public PrintConfigurationData()
		{
		}

		public PrintConfigurationData(string headLine1, string headLine2, BitmapImage userLogo, string patientNameLabel, PatientMemberName[] selectedPatientMember,
			PrintConfigurationComboBoxSelection[] comboBoxSelections, string patientNameLabel2, bool includeFooterOnAdditionalPages)
		{
		}

		/// <summary>
		/// Fills UserLogoBA from UserLogo; call it before serializing or the logo is lost.
		/// </summary>
		public void ImageToBuffer()
		{
		}
	}
	/// <summary>
	/// Loads, saves and deletes print settings per component and region through the maker data
	/// store.
	/// </summary>
	public class PrintConfiguration
	{
		/// <summary>
		/// Header version written with stored data; raise it when PrintConfigurationData changes
		/// shape.
		/// </summary>
		static readonly int Version = 2;
		static readonly int NoOfComboboxSelections = 9;
		/// <summary>
		/// RegionID and LanguageID are static, so every instance shares the values passed last.
		/// </summary>
		static int RegionID;
		public static int LanguageID;
		static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
		string ComponentName1;
		ComponentName ComponentName;
		IManufacturerDataAccess ManufacturerDataAccess;
		public PrintConfigurationData CnfData;
		/// <summary>
		/// LoadDefaultCnf and ForceLoadXMLDefault select default data over stored data;
		/// LoadDefaultUserLogo also brings in the default logo.
		/// </summary>
		public PrintConfiguration(IManufacturerDataAccess manufacturerDataAccess, int languageID, int regionID,
			ComponentName componentName, bool LoadDefaultCnf, bool ForceLoadXMLDefault, bool LoadDefaultUserLogo)
		{
		}
		public static string GetString(string strID)
		{
			return default;
		}
		public static string GetStringFromName(PatientMemberName id)
		{
			return default;
		}
		public static string GetLabelTextFromName(PatientMemberName id)
		{
			return default;
		}
		void MapNameEnumToComboboxText(PrintConfigurationComboBoxSelection[] comboSelections)
		{
		}
		void MapNameEnumToLabelText(PrintConfigurationComboBoxSelection[] comboSelections)
		{
		}
		void DefaultPrintConfiguration()
		{
		}
		/// <summary>
		/// Default chooses between the default key and the user key, so PutCnf and DelCnf affect
		/// different records.
		/// </summary>
		string MakeKey(bool Default)
		{
			return default;
		}
		PrintConfigurationData GetPrintConfigurationData(byte[] ba)
		{
			return default;
		}
		internal void SetComboBoxLabelText(PatientMemberName PatientMemberName, string Text)
		{
		}
		public string GetComboBoxLabelText(PatientMemberName PatientMemberName)
		{
			return default;
		}
		void GetDefaultCnf(bool LoadDefaultUserLogo)
		{
		}
		bool GetCompanyDefaultCnf()
		{
			return true;
		}
		/// <summary>
		/// Shortens stored values before they are used or saved.
		/// </summary>
		void TrimCnfData()
		{
		}
		public void GetCnf(bool LoadDefaultUserLogo)
		{
		}
		public void PutCnf(bool Default)
		{
		}
		public void DelCnf(bool Default)
		{
		}
	}
}
