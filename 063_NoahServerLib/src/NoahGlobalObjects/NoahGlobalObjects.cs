/*
 * Six serializable data holders carry category, manufacturer, protocol, data type and storage
 * version values behind the shared interfaces. Each property simply reads or writes a private
 * field, with no checks, so any value is accepted. Array properties hand out the stored array
 * itself, so callers who change it change the object.
 */
using System;

namespace NoahGlobalObjects
{
  [Serializable()] public class ActionCategory : NoahDataInterfaces.IActionCategory
  {
    private string        name;
    private string        description;
    private string        iconPath;
    private int           code;
    /// <summary>
    /// Any int is stored, including zero or negative values.
    /// </summary>
    private int           ear;

    public int   Code
    {
      get { return code; }
      set { code = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    public string IconPath
    {
      get { return iconPath; }
      set { iconPath = value; }
    }

    public int   Ear
    {
      get { return ear; }
      set { ear = value; }
    }
  }

  [Serializable()] public class ModuleCategory : NoahDataInterfaces.IModuleCategory
  {
    private string  name;
    private int     code;
    /// <summary>
    /// Zero until set; nothing keeps it positive or checks it against other values.
    /// </summary>
    private int     cardinality;

    public int Code
    {
      get { return code; }
      set { code = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public int Cardinality
    {
      get { return cardinality; }
      set { cardinality = value; }
    }
  }  

  [Serializable()] public class Manufacturer : NoahDataInterfaces.IManufacturer
  {
    private string          name;
    private int             code;

    public int Code
    {
      get { return code; }
      set { code = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }
  }  
  
  [Serializable()] public class Protocol : NoahDataInterfaces.IProtocol
  {
    private short             code;
    /// <summary>
    /// Null until assigned, so callers must test for null before reading Length.
    /// </summary>
    private short[]           dataTypes;

    public short Code
    {
      get { return code; }
      set { code = value; }
    }

    /// <summary>
    /// The getter returns the same array instance; writing an element changes this Protocol.
    /// </summary>
    public short[] DataTypes
    {
      get { return dataTypes; }
      set { dataTypes = value; }
    }
  }  

  [Serializable()] public class DataType : NoahDataInterfaces.IDataType
  {
    private short             code;
    private short[]           formats;

    public short Code
    {
      get { return code; }
      set { code = value; }
    }

    /// <summary>
    /// The same array is shared with the caller, as with Protocol.DataTypes.
    /// </summary>
    public short[] Formats
    {
      get { return formats; }
      set { formats = value; }
    }
  }

  [Serializable()] public class StgVersion : NoahDataInterfaces.IStgVersion
  {
    private int               code;
    /// <summary>
    /// The version number is kept apart from Code; the two are never compared or checked against
    /// each other.
    /// </summary>
    private int               versionNo;

    public int Code
    {
      get { return code; }
      set { code = value; }
    }

    public int VersionNo
    {
      get { return versionNo; }
      set { versionNo = value; }
    }
  }  
}
