/*
 * Supplies the default order of the nine printed patient fields for each region. A built-in table
 * can be written out as an XML profile, with a matching XSD, under shared or per-user application
 * data. Reading uses that file when it exists, and otherwise the same XML generated in memory.
 * ReadPrintConfiguration loads the document, finds the Region element with the given RegionID and
 * turns its names into an array padded with None. If that fails, it reports failure so that the
 * caller can try region 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using Privevex.Noah.ExternalComponents;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Holds one region's built-in field order. RegionID matches the RegionID attribute in the
	/// profile XML.
	/// </summary>
	public class RegionSelectionXML
	{
		public int RegionID;
		public PatientMemberName[] PatientMemberNames;

		public RegionSelectionXML(int regionID, PatientMemberName[] patientMemberNames)
		{
			RegionID = regionID;
			PatientMemberNames = patientMemberNames;
		}
	}
	public static class PrintConfigurationXML
	{
		/// <summary>
		/// GetComboboxSelectionsOrder pads and cuts each region's list to this count, and the XSD
		/// caps a Region's names at it.
		/// </summary>
		public static int NoOfComboboxSelections = 9; // it is put additional here for fast access in generating the xml file !
		/// <summary>
		/// Written as the root's Version attribute; reading does not check it.
		/// </summary>
		static int XMLFileVersion = 1;
		/// <summary>
		/// Each built-in list has eight names and is padded to nine when read. Region 0 is the
		/// fallback that DefaultPrintConfiguration uses.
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
		/// This is the value count of PatientMemberName less five; NotInComboBoxSelect lists five
		/// names.
		/// </summary>
		public static int NoPatientMemberUsedInComboBoxSelect = Enum.GetValues(typeof(PatientMemberName)).Length - 5;
		/// <summary>
		/// Read at every ProfilePath call, so changing it switches the file used by later reads and
		/// writes.
		/// </summary>
		public static bool UseSharedProfile = true;
		static string UseProfileName = "PrintConfiguration";
		/// <summary>
		/// The patient fields the name line and the database keys take; they are not offered in the
		/// comboboxes.
		/// </summary>
		static readonly PatientMemberName[] NotInComboBoxSelect = { PatientMemberName.Id, PatientMemberName.Guid, PatientMemberName.FirstName, PatientMemberName.MiddleName, PatientMemberName.LastName };
		/// <summary>
		/// The profile (XML and XSD) lives in CommonApplicationData\PRIVEVEX\Noah when shared, else
		/// in the user's ApplicationData.
		/// </summary>
		static string ProfilePath(string extension)
		{
			string folder = Environment.GetFolderPath(UseSharedProfile ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData);
			return Path.Combine(folder, "PRIVEVEX", "Noah", UseProfileName + extension);
		}
		static void CreateSchemaEnumDef<T>(StreamWriter sw)
		{
			// Emits an xs:simpleType named after T that accepts exactly T's names as strings.
			sw.WriteLine("  <xs:simpleType name=\"" + typeof(T).Name + "\">");
			sw.WriteLine("    <xs:restriction base=\"xs:string\">");
			foreach (string name in Enum.GetNames(typeof(T)))
				sw.WriteLine("      <xs:enumeration value=\"" + name + "\" />");
			sw.WriteLine("    </xs:restriction>");
			sw.WriteLine("  </xs:simpleType>");
		}
		public static void WritePrintconfigurationXSD()
		{
			// Creates the folder first. The StreamWriter then overwrites any existing schema.
			Directory.CreateDirectory(Path.GetDirectoryName(ProfilePath(".xsd")));
			using (StreamWriter sw = new StreamWriter(ProfilePath(".xsd"), false, Encoding.UTF8))
			{
				sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				sw.WriteLine("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">");
				CreateSchemaEnumDef<PatientMemberName>(sw);
				sw.WriteLine("  <xs:element name=\"PrintConfiguration\">");
				sw.WriteLine("    <xs:complexType><xs:sequence>");
				sw.WriteLine("      <xs:element name=\"Region\" minOccurs=\"0\" maxOccurs=\"unbounded\">");
				sw.WriteLine("        <xs:complexType><xs:sequence>");
				// Reading below loads the XML without this schema, so these limits are not checked
				// on read.
				sw.WriteLine("          <xs:element name=\"PatientMemberName\" type=\"PatientMemberName\" maxOccurs=\"" + NoOfComboboxSelections + "\" />");
				sw.WriteLine("        </xs:sequence><xs:attribute name=\"RegionID\" type=\"xs:int\" use=\"required\" /></xs:complexType>");
				sw.WriteLine("      </xs:element>");
				sw.WriteLine("    </xs:sequence><xs:attribute name=\"Version\" type=\"xs:int\" /></xs:complexType>");
				sw.WriteLine("  </xs:element>");
				sw.WriteLine("</xs:schema>");
			}
		}
		/// <summary>
		/// Writes the built-in orders (RegionSelectionXML) as the profile, to be edited there.
		/// </summary>
		public static void WritePrintConfigurationXML()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(ProfilePath(".xml")));
			// File.Create overwrites an existing profile, so any edits made there are lost.
			using (FileStream fs = File.Create(ProfilePath(".xml")))
				MakePrintConfigurationXML().Save(fs);
		}
		static XmlDocument MakePrintConfigurationXML()
		{
			// Produces, for example, <PrintConfiguration Version="1"><Region
			// RegionID="0"><PatientMemberName>Address1</PatientMemberName>…, with one element per
			// name, None included.
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("PrintConfiguration");
			root.SetAttribute("Version", XMLFileVersion.ToString());
			doc.AppendChild(root);
			foreach (RegionSelectionXML region in RegionSelectionXML)
			{
				XmlElement regionNode = doc.CreateElement("Region");
				regionNode.SetAttribute("RegionID", region.RegionID.ToString());
				foreach (PatientMemberName name in region.PatientMemberNames)
					regionNode.AppendChild(doc.CreateElement("PatientMemberName")).InnerText = name.ToString();
				root.AppendChild(regionNode);
			}
			return doc;
		}
		public static bool PatientMemberUsedInXML(PatientMemberName patientmmMemberName)
		{
			// True for every member except the five in NotInComboBoxSelect.
			return !NotInComboBoxSelect.Contains(patientmmMemberName);
		}
		/// <summary>
		/// The profile file where there is one, else the built-in orders.
		/// </summary>
		public static Stream GetPrintConfigurationProfileStream()
		{
			// The caller owns the returned stream and must dispose of it.
			if (File.Exists(ProfilePath(".xml")))
				return File.OpenRead(ProfilePath(".xml"));
			MemoryStream ms = new MemoryStream();
			MakePrintConfigurationXML().Save(ms);
			// Rewinds so that Load reads from the start of the generated XML.
			ms.Position = 0;
			return ms;
		}
		/// <summary>
		/// The fields of the region's entry, padded with None to NoOfComboboxSelections; null when the
		/// region has no entry or names an unknown field.
		/// </summary>
		public static PatientMemberName[] GetComboboxSelectionsOrder(XmlNode Node, int RegionID)
		{
			// The XPath picks the first Region whose RegionID attribute equals the number written
			// as text.
			XmlNode region = Node.SelectSingleNode("Region[@RegionID='" + RegionID + "']");
			if (region == null)
				return null;
			// Starts with all None, so a shorter list ends padded. For built-in region 0, eight
			// names fill indices 0 to 7 and index 8 stays None. Names past the ninth are ignored.
			PatientMemberName[] selected = Enumerable.Repeat(PatientMemberName.None, NoOfComboboxSelections).ToArray();
			XmlNodeList names = region.SelectNodes("PatientMemberName");
			for (int i = 0; i < names.Count && i < NoOfComboboxSelections; i++)
			{
				PatientMemberName name;
				// Enum.TryParse here is case-sensitive and also accepts numbers, so IsDefined
				// rejects a number such as 99 that names no value. Either failure discards the
				// whole region.
				if (!Enum.TryParse(names[i].InnerText.Trim(), out name) || !Enum.IsDefined(typeof(PatientMemberName), name))
					return null;
				selected[i] = name;
			}
			return selected;
		}
		public static bool ReadConfigurationXML(XmlNode Node, int RegionID, out PatientMemberName[] selectedPatientMember)
		{
			selectedPatientMember = GetComboboxSelectionsOrder(Node, RegionID);
			return selectedPatientMember != null;
		}
		public static bool ReadPrintConfiguration(int RegionID, out PatientMemberName[] SelectedPatientMember)
		{
			XmlDocument doc = new XmlDocument();
			using (Stream stream = GetPrintConfigurationProfileStream())
				doc.Load(stream);
			return ReadConfigurationXML(doc.DocumentElement, RegionID, out SelectedPatientMember);
		}
	}
}
