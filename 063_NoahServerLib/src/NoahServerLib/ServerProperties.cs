/*
 * Serializable containers describe a server: its version, database blob sizes and global setting
 * strings, security policy flags, and a record of an accepted data processing agreement.
 * ServerProperties groups a ServerVersion and a DatabaseBlobs by reference, and both are null
 * until assigned. None of the classes check their values; fields keep their default zero, false or
 * null until a caller sets them.
 */
using System;
using NoahDataInterfaces;

namespace NoahServerLib
{
  [Serializable()]
  public class ServerVersion
  {
    /// <summary>
    /// versionMS backs both VersionMS and MajorVersion, and versionLS backs both VersionLS and
    /// MinorVersion. For example, after MajorVersion = 5, VersionMS returns 5.
    /// </summary>
    private int           versionMS;
    private int           versionLS;

    public int VersionMS
    {
      get { return versionMS; }
      set { versionMS = value; }
    }

    public int VersionLS
    {
      get { return versionLS; }
      set { versionLS = value; }
    }

    /// <summary>
    /// This public field is separate from the two version numbers and stays null until set.
    /// </summary>
    public string PatchVersion;

    // The server sets the major and minor version; clients read them as VersionMS and VersionLS.
    public int MajorVersion
    {
      get { return versionMS; }
      set { versionMS = value; }
    }

    public int MinorVersion
    {
      get { return versionLS; }
      set { versionLS = value; }
    }
  }

  [Serializable()]
  public class PortalInfo
  {
    private string name;
    /// <summary>
    /// The field is named value, so the setter must write this.value. Without this., the statement
    /// would assign the setter's value parameter to itself and the field would never change.
    /// </summary>
    private string value;

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string Value
    {
      get { return this.value; }
      set { this.value = value; }
    }
  }

  [Serializable()]
  public class DatabaseBlobs
  {
    /// <summary>
    /// The six sizes are plain ints, zero by default; nothing stops a negative value.
    /// </summary>
    private int      publicDataSize;
    private int      privateDataSize;
    private int      clientSetupSize;
    private int      userSetupSize;
    private int      manufacturerSetupSize;
    private int      fastViewSize;

    public int PublicDataSize
    {
      get { return publicDataSize; }
      set { publicDataSize = value; }
    }

    public int PrivateDataSize
    {
      get { return privateDataSize; }
      set { privateDataSize = value; }
    }

    public int ClientSetupSize
    {
      get { return clientSetupSize; }
      set { clientSetupSize = value; }
    }

    public int UserSetupSize
    {
      get { return userSetupSize; }
      set { userSetupSize = value; }
    }

    public int ManufacturerSetupSize
    {
      get { return manufacturerSetupSize; }
      set { manufacturerSetupSize = value; }
    }

    public int FastViewSize
    {
      get { return fastViewSize; }
      set { fastViewSize = value; }
    }

    // The server's global files and settings as stored in the database.
    public string defaultGlobalAttributorNames;
    public string serverGlobalAttributorNames;
    public string serverGlobalStageFile;
    public string serverSettings;
    public string serverSpecificSet;
    public string globalCHRSettings;
    public string globalMDBDicomHapiFile;
    public string globalOAxDicomHapiFile;
  }

  [Serializable()]
  public class ServerProperties
  {
    /// <summary>
    /// The getters return the stored instances, so a change made through
    /// ServerProperties.ServerVersion or DatabaseBlobs changes this object's state.
    /// </summary>
    private ServerVersion serverVersion;
    private string        dbManagedAssemblyName;
    private string        serverMachineName;
    private DatabaseBlobs databaseBlobs;

    public ServerVersion ServerVersion
    {
      get { return serverVersion; }
      set { serverVersion = value; }
    }

    public string DBManagedAssemblyName
    {
      get { return dbManagedAssemblyName; }
      set { dbManagedAssemblyName = value; }
    }

    public string ServerMachineName
    {
      get { return serverMachineName; }
      set { serverMachineName = value; }
    }

    public DatabaseBlobs DatabaseBlobs
    {
      get { return databaseBlobs; }
      set { databaseBlobs = value; }
    }

    // Password and security policy read from the server-specific settings.
    public int  passwordExpirationDurationInDays;
    public bool useMcAfeeCrypto;
    /// <summary>
    /// These counts default to zero when they are not read from the settings.
    /// </summary>
    public int  passwordHistoryMaintenanceCount;
    public int  failedLoginLockCount;
    public bool useOwnOAChecking;
    public bool useDBResourceSecurity;
  }

  /// <summary>
  /// Records which agreement document version was accepted, for which country and language, and by
  /// whom.
  /// </summary>
  [Serializable()]
  public class AcceptDataProcessingAgreement
  {
    private int    documentVersionAccepted;
    /// <summary>
    /// The country and language LCIDs are stored as ints with no check.
    /// </summary>
    private int    countryLCIDAccepted;
    private int    languageLCIDAccepted;
    private string title;
    private string name;
    private string company;
    private string email;

    public int DocumentVersionAccepted
    {
      get { return documentVersionAccepted; }
      set { documentVersionAccepted = value; }
    }

    public int CountryLCIDAccepted
    {
      get { return countryLCIDAccepted; }
      set { countryLCIDAccepted = value; }
    }

    public int LanguageLCIDAccepted
    {
      get { return languageLCIDAccepted; }
      set { languageLCIDAccepted = value; }
    }

    public string Title
    {
      get { return title; }
      set { title = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string Company
    {
      get { return company; }
      set { company = value; }
    }

    public string Email
    {
      get { return email; }
      set { email = value; }
    }

    /// <summary>
    /// Unlike the other members, AcceptCode has no field written out in the class; it is null until
    /// assigned.
    /// </summary>
    public string AcceptCode { get; set; }
  }
}
