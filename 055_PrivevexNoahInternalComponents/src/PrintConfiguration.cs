/*
 * Holds a print layout: two headlines, a logo, two patient-name lines each with a label and a
 * PatientNameFormat, and nine fields picked in comboboxes with their captions. PrintConfiguration
 * fills this PrintConfigurationData in its constructor by one of three paths. These are the
 * built-in defaults from the region profile, the stored company default, or the current user's
 * record with the company default and then the built-in defaults as fallback. Records are XML
 * inside ManufacturerData's checksummed header, kept under keys from MakeKey. TrimCnfData brings
 * each loaded or saved record to nine aligned entries. Language and region are static, so every
 * instance uses the values from the last constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	/// Holds three name parts with a separator between each pair. The public fields and the
	/// parameterless constructor let XmlSerializer store it inside PrintConfigurationData.
	/// </summary>
	public class PatientNameFormat
	{
		public Part Part1;
		public Separator Separator1;
		public Part Part2;
		public Separator Separator2;
		public Part Part3;
		/// <summary>
		/// Built on the first read of Formats and then kept, so the list and its entries are shared
		/// by every caller.
		/// </summary>
		static List<PatientNameFormat> _formats;
		/// <summary>
		/// Last name, first name middle name.
		/// </summary>
		public static PatientNameFormat Default
		{
			get
			{
				// Returns a new instance on each read, so changing one copy's fields leaves other
				// users of Default untouched.
				return new PatientNameFormat(Part.LastName, Separator.Comma, Part.FirstName, Separator.Blank, Part.MiddleName);
			}
		}
		public static List<PatientNameFormat> Formats
		{
			get
			{
				// Lists the five choices offered, with Default first. The last three have Part3
				// None, which FormattedName skips.
				return _formats ?? (_formats = new List<PatientNameFormat>
				{
					Default,
					new PatientNameFormat(Part.FirstName, Separator.Blank, Part.MiddleName, Separator.Blank, Part.LastName),
					new PatientNameFormat(Part.LastName, Separator.Comma, Part.FirstName, Separator.None, Part.None),
					new PatientNameFormat(Part.FirstName, Separator.Blank, Part.LastName, Separator.None, Part.None),
					new PatientNameFormat(Part.LastName, Separator.Blank, Part.FirstName, Separator.None, Part.None)
				});
			}
		}
		string SeparatorToString(PatientNameFormat.Separator separator)
		{
			switch (separator)
			{
				case Separator.Comma: return ", ";
				case Separator.Blank: return " ";
				default: return string.Empty;
			}
		}
		string PartToString(PatientNameFormat.Part part, int languageID)
		{
			// None gives an empty string. Any other part is looked up by its enum name in this
			// assembly's localized resources.
			return part == Part.None ? string.Empty : new LocaleKeyValue(part.ToString()).GetLocaleKeyValue(typeof(PatientNameFormat).Assembly, languageID);
		}
		/// <summary>
		/// The format in words, for example "Last name, First name Middle name".
		/// </summary>
		public string ToString(int languageID)
		{
			// Passes the localized part names as the name values, so the result reads as the
			// format itself.
			return FormattedName(PartToString(Part.FirstName, languageID), PartToString(Part.MiddleName, languageID), PartToString(Part.LastName, languageID));
		}
		string Part2Name(PatientNameFormat.Part part, string firstName, string middleName, string lastName)
		{
			// Returns null for None or any other unmatched value, and FormattedName treats that
			// like an empty part.
			switch (part)
			{
				case Part.FirstName: return firstName;
				case Part.MiddleName: return middleName;
				case Part.LastName: return lastName;
				default: return null;
			}
		}
		/// <summary>
		/// The parts joined by their separators; an empty part is left out with the separator before
		/// it.
		/// </summary>
		public string FormattedName(string firstName, string middleName, string lastName)
		{
			// Example with Default, first "Ann", middle "" and last "Lee". Part1 gives "Lee", then
			// Comma and "Ann" give "Lee, Ann". The empty middle name is skipped together with its
			// Blank, which leaves "Lee, Ann".
			string result = Part2Name(Part1, firstName, middleName, lastName) ?? string.Empty;
			foreach (Tuple<Separator, Part> next in new[] { Tuple.Create(Separator1, Part2), Tuple.Create(Separator2, Part3) })
			{
				string name = Part2Name(next.Item2, firstName, middleName, lastName);
				if (!string.IsNullOrEmpty(name))
					result = result.Length == 0 ? name : result + SeparatorToString(next.Item1) + name;
			}
			return result;
		}

		public PatientNameFormat()
		{
		}

		public PatientNameFormat(Part part1, Separator separator1, Part part2, Separator separator2, Part part3)
		{
			Part1 = part1;
			Separator1 = separator1;
			Part2 = part2;
			Separator2 = separator2;
			Part3 = part3;
		}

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
	/// <summary>
	/// Describes one printed field: its patient member, the text its combobox shows and the caption
	/// printed before it. TrimCnfData keeps PatientMember in step with SelectedPatientMember.
	/// </summary>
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
			PatientMember = patienMember;
			ComboboxText = comboboxText;
			LabelText = labelText;
		}
	}
	/// <summary>
	/// This is the serialized configuration. XmlSerializer skips UserLogo, so the logo persists
	/// only as the PNG bytes in UserLogoBA.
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
			HeadLine1 = headLine1;
			HeadLine2 = headLine2;
			UserLogo = userLogo;
			PatientNameLabel = patientNameLabel;
			SelectedPatientMember = selectedPatientMember;
			ComboBoxSelections = comboBoxSelections;
			PatientNameLabel2 = patientNameLabel2;
			IncludeFooterOnAdditionalPages = includeFooterOnAdditionalPages;
		}

		public void ImageToBuffer()
		{
			// Must run before serializing, or a changed logo is not saved; PutCnf calls it. A null
			// UserLogo gives null bytes.
			UserLogoBA = ManufacturerData.ImageToBuffer(UserLogo);
		}
	}
	public class PrintConfiguration
	{
		/// <summary>
		/// Written into each saved record's header.
		/// </summary>
		static readonly int Version = 2;
		static readonly int NoOfComboboxSelections = 9;
		/// <summary>
		/// Static and set by every constructor, so GetString and the label lookups of all instances
		/// use the region and language of the last instance built.
		/// </summary>
		static int RegionID;
		public static int LanguageID;
		static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
		string ComponentName1;
		ComponentName ComponentName;
		IManufacturerDataAccess ManufacturerDataAccess;
		public PrintConfigurationData CnfData;
		public PrintConfiguration(IManufacturerDataAccess manufacturerDataAccess, int languageID, int regionID,
			ComponentName componentName, bool LoadDefaultCnf, bool ForceLoadXMLDefault, bool LoadDefaultUserLogo)
		{
			ManufacturerDataAccess = manufacturerDataAccess;
			LanguageID = languageID;
			RegionID = regionID;
			ComponentName = componentName;
			// Passed as the caller label to the header reader, so a record too short for its
			// header names this component in the exception message.
			ComponentName1 = "NoahInternalComponent/" + componentName;
			// ForceLoadXMLDefault wins over LoadDefaultCnf. With neither set, the user's record is
			// loaded with its fallbacks.
			if (ForceLoadXMLDefault)
				DefaultPrintConfiguration();
			else if (LoadDefaultCnf)
				GetDefaultCnf(LoadDefaultUserLogo);
			else
				GetCnf(LoadDefaultUserLogo);
		}
		/// <summary>
		/// The text of this assembly's resources in LanguageID; the ID itself when there is none.
		/// </summary>
		public static string GetString(string strID)
		{
			return new LocaleKeyValue(strID).GetLocaleKeyValue(ExecutingAssembly, LanguageID);
		}
		/// <summary>
		/// The field's name as the comboboxes list it.
		/// </summary>
		public static string GetStringFromName(PatientMemberName id)
		{
			return GetString(id.ToString());
		}
		/// <summary>
		/// The caption printed before the field: its name; none for None.
		/// </summary>
		public static string GetLabelTextFromName(PatientMemberName id)
		{
			return id == PatientMemberName.None ? string.Empty : GetStringFromName(id);
		}
		void MapNameEnumToComboboxText(PrintConfigurationComboBoxSelection[] comboSelections)
		{
			foreach (PrintConfigurationComboBoxSelection selection in comboSelections)
				selection.ComboboxText = GetStringFromName(selection.PatientMember);
		}
		void MapNameEnumToLabelText(PrintConfigurationComboBoxSelection[] comboSelections)
		{
			foreach (PrintConfigurationComboBoxSelection selection in comboSelections)
				selection.LabelText = GetLabelTextFromName(selection.PatientMember);
		}
		/// <summary>
		/// No headlines or logo, the region's field order from the profile (region 0 where the region
		/// has none), the default name format.
		/// </summary>
		void DefaultPrintConfiguration()
		{
			PatientMemberName[] selected;
			// Falls back to region 0 when the profile has no usable entry for RegionID.
			// GetComboboxSelectionsOrder already pads to nine, so both arrays here have
			// NoOfComboboxSelections entries.
			if (!PrintConfigurationXML.ReadPrintConfiguration(RegionID, out selected))
				PrintConfigurationXML.ReadPrintConfiguration(0, out selected);
			PrintConfigurationComboBoxSelection[] selections = selected.Select(m => new PrintConfigurationComboBoxSelection { PatientMember = m }).ToArray();
			MapNameEnumToComboboxText(selections);
			MapNameEnumToLabelText(selections);
			// Both name lines start with the localized "PatientName" label.
			CnfData = new PrintConfigurationData(string.Empty, string.Empty, null, GetString("PatientName"), selected, selections, GetString("PatientName"), false);
			CnfData.PatientNameFormat = PatientNameFormat.Default;
			CnfData.PatientNameFormat2 = PatientNameFormat.Default;
		}
		string MakeKey(bool Default)
		{
			// Keys have the form PrintConfiguration/<component>/Default for the company default,
			// and PrintConfiguration/<component>/<initials> for the current user. Each user and
			// component therefore has its own record.
			return Util.MakeManufacturerSetupKey(ManufacturerDataType.PrintConfiguration, ComponentName, new[] { Default ? "Default" : ManufacturerDataAccess.GetCurrentUserInitials() });
		}
		PrintConfigurationData GetPrintConfigurationData(byte[] ba)
		{
			int version;
			byte[] sha;
			// Throws InvalidDataException when the data is shorter than the header or its checksum
			// does not match.
			byte[] data = ManufacturerData.GetDataFromByteArrayWithHeader(ComponentName1, ba, out version, out sha);
			PrintConfigurationData cnf = (PrintConfigurationData)ManufacturerData.DecodeObjectXMLByteArray(data, typeof(PrintConfigurationData));
			// UserLogo is not serialized, so the image is rebuilt from the stored PNG bytes. With
			// no bytes, the logo is null.
			cnf.UserLogo = ManufacturerData.ImageFromBuffer(cnf.UserLogoBA);
			return cnf;
		}
		internal void SetComboBoxLabelText(PatientMemberName PatientMemberName, string Text)
		{
			// Matches the first selection with that member. With several None entries only the
			// first is changed, and a member that is not found is ignored.
			PrintConfigurationComboBoxSelection selection = CnfData.ComboBoxSelections.FirstOrDefault(s => s.PatientMember == PatientMemberName);
			if (selection != null)
				selection.LabelText = Text;
		}
		public string GetComboBoxLabelText(PatientMemberName PatientMemberName)
		{
			PrintConfigurationComboBoxSelection selection = CnfData.ComboBoxSelections.FirstOrDefault(s => s.PatientMember == PatientMemberName);
			return selection == null ? null : selection.LabelText;
		}
		/// <summary>
		/// The company default, else the built-in default; its logo only with LoadDefaultUserLogo.
		/// </summary>
		void GetDefaultCnf(bool LoadDefaultUserLogo)
		{
			if (!GetCompanyDefaultCnf())
				DefaultPrintConfiguration();
			// Clearing both the image and its bytes keeps a later PutCnf from writing the logo
			// back.
			if (!LoadDefaultUserLogo)
			{
				CnfData.UserLogo = null;
				CnfData.UserLogoBA = null;
			}
		}
		bool GetCompanyDefaultCnf()
		{
			byte[] ba = ManufacturerDataAccess.GetData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(true));
			if (ba == null)
				return false;
			CnfData = GetPrintConfigurationData(ba);
			// Trims before mapping, so all nine entries exist. Combobox texts are localized again
			// into the current language, while the stored captions stay as they were saved.
			TrimCnfData();
			MapNameEnumToComboboxText(CnfData.ComboBoxSelections);
			return true;
		}
		void TrimCnfData()
		{
			// Null arrays count as empty.
			PatientMemberName[] selected = CnfData.SelectedPatientMember ?? new PatientMemberName[0];
			PrintConfigurationComboBoxSelection[] selections = CnfData.ComboBoxSelections ?? new PrintConfigurationComboBoxSelection[0];
			CnfData.SelectedPatientMember = new PatientMemberName[NoOfComboboxSelections];
			CnfData.ComboBoxSelections = new PrintConfigurationComboBoxSelection[NoOfComboboxSelections];
			// Example: a record with eight members and eight selections keeps them and gets a
			// ninth entry, None, with an empty caption. A record with ten loses the tenth.
			for (int i = 0; i < NoOfComboboxSelections; i++)
			{
				CnfData.SelectedPatientMember[i] = i < selected.Length ? selected[i] : PatientMemberName.None;
				// A missing or null selection is rebuilt from its member with localized texts.
				CnfData.ComboBoxSelections[i] = i < selections.Length && selections[i] != null ? selections[i]
					: new PrintConfigurationComboBoxSelection(CnfData.SelectedPatientMember[i], GetStringFromName(CnfData.SelectedPatientMember[i]), GetLabelTextFromName(CnfData.SelectedPatientMember[i]));
				// SelectedPatientMember wins: each selection's member is overwritten from it, so
				// the two arrays agree at every index afterwards.
				CnfData.ComboBoxSelections[i].PatientMember = CnfData.SelectedPatientMember[i];
			}
			// A record without name formats gets a fresh Default for each.
			CnfData.PatientNameFormat = CnfData.PatientNameFormat ?? PatientNameFormat.Default;
			CnfData.PatientNameFormat2 = CnfData.PatientNameFormat2 ?? PatientNameFormat.Default;
		}
		/// <summary>
		/// The user's configuration, else the default one. A user configuration without a logo takes
		/// the company default's logo with LoadDefaultUserLogo.
		/// </summary>
		public void GetCnf(bool LoadDefaultUserLogo)
		{
			byte[] ba = ManufacturerDataAccess.GetData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(false));
			if (ba == null)
			{
				GetDefaultCnf(LoadDefaultUserLogo);
				// Trims here too, because the built-in default path does not trim by itself.
				TrimCnfData();
				return;
			}
			CnfData = GetPrintConfigurationData(ba);
			TrimCnfData();
			MapNameEnumToComboboxText(CnfData.ComboBoxSelections);
			// Only the logo is taken from the company default; its other settings are ignored,
			// though its checksum is still verified.
			if (LoadDefaultUserLogo && CnfData.UserLogoBA == null)
			{
				byte[] defaultBa = ManufacturerDataAccess.GetData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(true));
				if (defaultBa != null)
				{
					PrintConfigurationData defaultCnf = GetPrintConfigurationData(defaultBa);
					CnfData.UserLogo = defaultCnf.UserLogo;
					CnfData.UserLogoBA = defaultCnf.UserLogoBA;
				}
			}
		}
		public void PutCnf(bool Default)
		{
			// Trims, then turns the logo into bytes, since the serialized record keeps only
			// UserLogoBA.
			TrimCnfData();
			CnfData.ImageToBuffer();
			// With Default true this overwrites the company default record; with false it
			// overwrites the current user's record.
			ManufacturerDataAccess.PutData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(Default), ManufacturerData.MakeArrayWithHeader(ComponentName1, Version, CnfData));
		}
		public void DelCnf(bool Default)
		{
			// After the user's record is deleted, GetCnf falls back to the company default. After
			// that record is deleted too, it falls back to the built-in defaults.
			ManufacturerDataAccess.DeleteData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(Default));
		}
	}
}
