/*
 * Declares the advanced search types: a static entry point that takes the SQL Server data manager
 * and an AdvancedSearchData, a search class for device data, a search class for hearing loss
 * curves, and two record types for device blob formats. DevicesSearch and HearinglossSearch are
 * both built over the data manager and expose Search(asd, ref finalResultList), which returns a
 * bool and can replace the caller's list through ref. Both of those classes keep a list of int
 * lists and a SearchHelper. The device record types are filled either from an InternBlobReader or
 * from a raw byte array through their static ParseData.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRIVEVEX.Noah.CommonUtil;
using NOAHDatabaseCore;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using NoahDatabaseCore.Audiogram;
using AudiometerManufacturerIds = PRIVEVEX.Noah.CommonUtil.AudiometerManufacturerIds;
using AudiogramAccess = NoahDatabaseCore.Audiogram.AudiogramAccess;
using NoahDataInterfaces;


namespace NoahDatabaseCore.AdvancedSearch
{
    /// <summary>
    /// The actual service for executing Advanced Searches
    /// </summary>
    internal class AdvancedSearch
{
    /// <summary>
    /// Because this field is static, every caller and thread that uses AdvancedSearch shares the
    /// same list; readonly fixes only the reference, so items can still be added to it or cleared
    /// from it.
    /// </summary>
    private static readonly List<int> _finalResultList = new List<int>();

    /// <summary>
    /// This is a static entry point, so it needs no instance, only the data manager and the search
    /// parameters, and it hands back a list of ints.
    /// </summary>
    public static List<int> Search(MSSQL2000DataManager mgr, AdvancedSearchData asd)
    {
        return null;
    }
}
    internal class DevicesSearch
{
    private readonly List<List<int>> _multiResultList;
    private readonly SearchHelper _searchHelper;

    /// <summary>
    /// The readonly fields _multiResultList and _searchHelper can be assigned only in this
    /// constructor or in their declarations.
    /// </summary>
    public DevicesSearch(MSSQL2000DataManager mgr)
    {

    }

    /// <summary>
    /// Because finalResultList is passed by ref, the method may give the caller a new list instance
    /// rather than only edit the one passed in.
    /// </summary>
    internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
    {
        return true;
    }

    private List<int> GetPatientsFromDevicesDataBasedOnManufacturerId(AdvancedSearchData asd)
    {
        return null;
    }

    private List<int> GetPatientsFromDevicesDataBasedOnSessionDate(AdvancedSearchData asd)
    {
        return null;
    }

    private List<int> SearchDeviceActions(AdvancedSearchData asd, List<int> reducedPatientIDList)
    {
        return null;
    }

    /// <summary>
    /// Being static, this method reads no instance state and depends only on the string it is
    /// given.
    /// </summary>
    private static string RemoveAccents(string input)
    {
        return null;
    }

    private bool MatchingRemoteDeviceFound(NoahDataObjects.Action action,  AdvancedSearchData asd)
    {
        return true;
    }

    private bool MatchingDeviceFound(NoahDataObjects.Action action,  AdvancedSearchData asd)
    {
        return true;
    }
}
    internal class THIDevDataFmt100
    {
        public string TypeName;
        public UInt16 DeviceCategory;
        public UInt16 VentType;
        public UInt16 EarMoldForm;
        public UInt16 SoundCanalType;
        public UInt16 BatteryType;
        public string EarMoldText;
        public string SearialNumber;
        public string Reserved;

        internal THIDevDataFmt100(InternBlobReader _reader)
        {
        }

        /// <summary>
        /// This is the static alternative to the constructor: it starts from the raw bytes rather
        /// than from an existing reader.
        /// </summary>
        internal static THIDevDataFmt100 ParseData(byte[] _data)
        {
            return null;
        }

    }

    internal class TRCDevDataFmt100
    {
        public string TypeName;
        public string SearialNumber;
        public UInt16 BatteryType;
        public string Reserved;

        internal TRCDevDataFmt100(InternBlobReader _reader)
        {
        }

        internal static TRCDevDataFmt100 ParseData(byte[] _data)
        {
            return null;
        }
    }

    internal class HearinglossSearch
{
    /// <summary>
    /// The values are implicit: AC is 0 and BC is 1.
    /// </summary>
    private enum CurveType
    {
        AC,
        BC
    }
    private readonly List<List<int>> _multiResultList;
    private readonly SearchHelper _searchHelper;

    /// <summary>
    /// Being static and void, this method can pass its work back to the caller only through the asd
    /// object it is given or through other shared state.
    /// </summary>
    private static void NormalizeHearingLossData(AdvancedSearchData asd)
    {
    }

    /// <summary>
    /// Zentrale Suchklasse der Erweiterten Suche
    /// </summary>
    /// <param name="mgr">MSSQL2000 DataManager, der auch zum Editieren der Patienten genutzt wird.</param>
    public HearinglossSearch(MSSQL2000DataManager mgr)
	{
	}

	/// <summary>
    /// Überprüft alle HörverlustCurves der Patienten, auf ein übereinstimmendes Audiogramm.
	/// </summary>
	/// <param name="asd">Such-Parameter-Objekt</param>	
    /// <param name="finalResultList">Übereinstimmung</param>	
    internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
    {
        return true;
    }

    /// <summary>
    /// Überprüft alle HörverlustCurves der Patienten, auf ein übereinstimmendes Audiogramm.
    /// </summary>
    /// <param name="asd">Such-Parameter-Objekt</param>	
    /// <param name="reducedPatientIDList">Liste an PatientIds die bereits auf Übereinstimmung geprüft wurden, null entspricht allen möglichen Patienten-Ids.</param>	
    private List<int> GetPatientsFromHearinglossData(AdvancedSearchData asd, List<int> reducedPatientIDList)
    {
        return null;
    }



    /// <summary>
    /// The method is static, and the audiogram is typed as object, so it depends on no instance
    /// state and accepts whatever representation the caller passes.
    /// </summary>
    private static int MatchFound(object latestAudiogram, List<AudioDataSet> valueList, CurveType curveType)
    {
        return 0;
    }
}
}
