/*
 * Holds the data shapes used by import and export. The first is a flat copy of an action record,
 * with read and write properties, filled from a Noah4Action. The second reads per-locale field
 * tables from ClientFieldMapper.xml beside the assembly each time a ClientFields is constructed,
 * and lookups fall back to the table with LCID 0. The last is a fixed 96-byte patient record laid
 * out for raw binary reading and writing through marshalling.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PatientManagerServer.ImportExport {
  internal class Action4XML {
    #region members
    private int _SessionID;
    private int _UserID;
    private string _UserInitials;
    private int _ModuleID;
    private string _Description;
    private short _DeviceType;
    private short _DataTypeCode;
    private short _DataFmtStd;
    private short _DataFmtExt;
    private System.DateTime _LastModifiedDate;
    private System.DateTime _CreateDate;
    private byte[] _PublicBlob;
    private byte[] _ConvertedBlob;
    private bool _Removed;
    private bool _Hidden;
    private System.DateTime _ActionGroup;
    private string _XmlString;
    #endregion members
    #region constructors
    public Action4XML() {
    }
    /// <summary>
    /// Copies the action field by field; null initials and description become empty strings,
    /// PublicBlob shares the same array reference, and ConvertedBlob and XmlString are left unset.
    /// </summary>
    public Action4XML(NoahSystemCS_SharedLib.Noah4Action action) {
      SessionID = action.SessionID;
      UserID = action.UserID;
      UserInitials = action.UserInitials ?? string.Empty;
      ModuleID = action.ModuleID;
      Description = action.Description ?? string.Empty;
      DeviceType = action.DeviceType;
      DataTypeCode = action.DataTypeCode;
      DataFmtStd = action.DataFmtStd;
      DataFmtExt = action.DataFmtExt;
      LastModifiedDate = action.LastModifiedDate;
      PublicBlob = action.PublicBlob;
      Removed = action.Removed;
      Hidden = action.Hidden;
      ActionGroup = action.ActionGroup;
      CreateDate = action.CreateDate;
    }
    #endregion constructors
    #region properties
    public System.DateTime CreateDate {
      get { return _CreateDate; }
      set { _CreateDate = value; }
    }

    public string XmlString {
      get { return _XmlString; }
      set { _XmlString = value; }
    }
    public int SessionID {
      get { return _SessionID; }
      set { _SessionID = value; }
    }

    public int UserID {
      get { return _UserID; }
      set { _UserID = value; }
    }

    public string UserInitials {
      get { return _UserInitials; }
      set { _UserInitials = value; }
    }

    public int ModuleID {
      get { return _ModuleID; }
      set { _ModuleID = value; }
    }

    public string Description {
      get { return _Description; }
      set { _Description = value; }
    }

    public short DeviceType {
      get { return _DeviceType; }
      set { _DeviceType = value; }
    }

    public short DataTypeCode {
      get { return _DataTypeCode; }
      set { _DataTypeCode = value; }
    }

    public short DataFmtStd {
      get { return _DataFmtStd; }
      set { _DataFmtStd = value; }
    }

    public short DataFmtExt {
      get { return _DataFmtExt; }
      set { _DataFmtExt = value; }
    }

    public System.DateTime LastModifiedDate {
      get { return _LastModifiedDate; }
      set { _LastModifiedDate = value; }
    }

    public byte[] PublicBlob {
      get { return _PublicBlob; }
      set { _PublicBlob = value; }
    }

    public bool Removed {
      get { return _Removed; }
      set { _Removed = value; }
    }

    public bool Hidden {
      get { return _Hidden; }
      set { _Hidden = value; }
    }

    public System.DateTime ActionGroup {
      get { return _ActionGroup; }
      set { _ActionGroup = value; }
    }

    public byte[] ConvertedBlob {
      get { return _ConvertedBlob; }
      set { _ConvertedBlob = value; }
    } 
    #endregion properties
  }

  public class ClientFields {
    /// <summary>
    /// The field table of the first converter whose LCID is 0; it stays null if the map has none,
    /// and GetStrings can then return null.
    /// </summary>
    private ClientFieldMappingConvertersConverterField[] m_DefaultStrings;
    private ClientFieldMappingConvertersConverter[] m_Converters;
    #region public methods
    public ClientFields() {
      LoadMapFile();
    }
    #endregion

    #region private methods
    /// <summary>
    /// Only the converters of the first Converters element are kept; a missing file or a document
    /// that fails to deserialize throws out of the constructor.
    /// </summary>
    private void LoadMapFile() {
      // CodeBase is a file URI; its local path names the folder the map file lies in.
      StreamReader reader = new StreamReader(Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "ClientFieldMapper.xml"));
      XmlSerializer mapSerializer = new XmlSerializer(typeof(ClientFieldMapping));
      ClientFieldMapping fieldMapper = (ClientFieldMapping)mapSerializer.Deserialize(reader);
      ClientFieldMappingConverters[] converters = fieldMapper.Items;
      m_Converters = converters[0].Converter;
      foreach (ClientFieldMappingConvertersConverter convert in m_Converters) {
        // The LCID must convert to an integer, or Convert.ToInt32 throws while the file is being
        // loaded.
        if (System.Convert.ToInt32(convert.LCID) == 0) {
          m_DefaultStrings = convert.Field;

          break;
        }
      }
    }

    /// <summary>
    /// Returns the fields of the first converter whose LCID matches; asking for 1031 when only 0
    /// and 1033 are mapped returns the LCID 0 table.
    /// </summary>
    public ClientFieldMappingConvertersConverterField[] GetStrings(int LCID) {
      ClientFieldMappingConvertersConverterField[] resultStrings = null;
      foreach (ClientFieldMappingConvertersConverter convert in m_Converters) {
        if (System.Convert.ToInt32(convert.LCID) == LCID) {
          resultStrings = convert.Field;
          break;
        }
      }
      if (resultStrings == null) {
        resultStrings = m_DefaultStrings;
      }
      return resultStrings;
    }
    #endregion

  }

  /// <summary>
  /// The layout totals 96 bytes: with the default ANSI marshalling the four strings take 21+31+31+9
  /// = 92 bytes, and FileOffset fills bytes 92 to 95. Each ByValTStr keeps one byte for its
  /// terminating null, so PatientNo holds at most 20 characters and longer values are cut off.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 96)]
  [Serializable]
  public struct PatientSectionClientInfo {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
    public string PatientNo;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
    public string FirstName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
    public string LastName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
    public string BirthDay;
    [MarshalAs(UnmanagedType.I4)]
    public int FileOffset;
    /// <summary>
    /// Reports the marshalled size, the declared 96, which is what RawSerialize produces and
    /// RawDeserialize needs for this type.
    /// </summary>
    internal static int Size {
      get { return Marshal.SizeOf(typeof(PatientSectionClientInfo)); }
    }
  }
}
