/*
 * Finds and runs the converter that turns a block of Noah data of one data type from one format
 * into another, and answers lookups about which data types can become XML. The static constructor
 * builds one combined list: COM converters read from a registered COM component, followed by
 * converters from ActionConverterHost. It rebuilds that list each time the host raises Updated.
 * Convert goes through Convert2, which uses FindStartStopIndex to pick a range of that list and
 * hands the first matching entry to COMConvert or NETConvert. The lists and the XML lookup are
 * static and shared by all callers, and conversions run one at a time under their own lock.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

using PRIVEVEX.Noah.NoahDataInterface;
using PRIVEVEX.Noah.CommonUtil;
using CommonUtil;
using CommonProcessingPackage.ActionConverter;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static class ActionConvert
    {
        /// <summary>
        /// Held for the whole of Convert2, so only one conversion, including any COM call it makes,
        /// runs at a time across all threads.
        /// </summary>
        static readonly object ConvertDataLockObject = new object();

        /// <summary>
        /// Indices from FindStartStopIndex point into this list, and GetText and
        /// UpdateXMLConverterDic read it; each reload replaces it with a new list rather than
        /// editing it in place.
        /// </summary>
        static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> ActionConvertersCOM = null;
        /// <summary>
        /// Only the converters from ActionConverterHost; GetActionConverters hands out this list,
        /// so its callers see no COM entries.
        /// </summary>
        static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> ActionConverters = null;
        /// <summary>
        /// Maps each data type that has a converter to XML onto that target format code;
        /// UpdateXMLConverterDic rebuilds it whole.
        /// </summary>
        static Dictionary<Int16, Int16> XMLConverterDic = null;
        /// <summary>
        /// Guards the swap of both converter lists in ReloadActionConverterInfNET and the lazy load
        /// in GetActionConverterInfNET.
        /// </summary>
        static object ActionConvertersNETLock = new object();
        /// <summary>
        /// The Noah data format code of XML.
        /// </summary>
        const Int16 XMLDataFormat = 500;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check; handlers run on
        /// whichever thread did the reload.
        /// </summary>
        public static event EventHandler Updated = (a, e) => { };

        /// <summary>
        /// Runs once, on first use of the class: reads the converters the host has loaded, and
        /// every later host update rebuilds the .NET converter list.
        /// </summary>
        static ActionConvert()
        {
            // From here on, every host update calls the reload directly, on whatever thread raises
            // the host event.
            ActionConverterHost.Instance.Updated += ReloadActionConverterInfNET;
            // The first load runs inside the static constructor, so an exception escaping it
            // surfaces as a TypeInitializationException on the first use of the class.
            ReloadActionConverterInfNET(null, EventArgs.Empty);
        }

        #region COM CONVERTERS
        /// <summary>
        /// Asks the registered COM component for its converter list and returns it. Returns null
        /// when the component can't be created, its call fails or parsing fails; every failure is
        /// reported and swallowed here.
        /// </summary>
        internal static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> GetActionConverterInfCOM(bool reduceLoging)
        {
            try
            {
                LoggerManager.ProcessDataLogger.Info("Attempt to create a COM Converter.");

                // Without a registration for this ProgID the lookup gives null and CreateInstance
                // throws, which lands in the catch below.
                Type m_typeDataProcess = Type.GetTypeFromProgID("PRIVEVEX.DataConversion.ActionConverter");
                IPrivevexDataProcess actionConverter = (IPrivevexDataProcess)Activator.CreateInstance(m_typeDataProcess);
                // The component returns all its converters as one byte blob, which PublicVariables
                // parses below.
                byte[] data = actionConverter.ActionConverters();

                LoggerManager.ProcessDataLogger.Info("Converter created:\r\n" + data);

                /*
                 *Get converters from supplied converted data.
                 */
                var publicVariables = new PublicVariables();
                publicVariables.ReadData(data);
                return publicVariables.GetActionConverterInfCOM(reduceLoging);
            }
            catch (Exception e)
            {
                string _version = null;
                try
                {
                    //get the version details
                    FileVersionInfo _versionInfo = FileVersionInfo.GetVersionInfo(typeof(CommonProcessingPackage.ActionConverter.PublicVariables).Assembly.Location);
                    // The version reported is that of the assembly holding PublicVariables, not
                    // this one; failing to read it only changes the text of the report.
                    _version = _versionInfo.FileVersion;
                }
                catch (Exception)
                {
                    _version = "FAILED TO DETERMINE VERSION";
                }

                string _error = "Failed to load the Action Converters COM!\r\n\r\n\r\nVer: " + _version + ".\r\n\r\n" + e.StackTrace;


                // With no logger the error goes to a modal message box, which blocks the calling
                // thread until it is dismissed.
                if (LoggerManager.ProcessDataLogger != null)
                    LoggerManager.ProcessDataLogger.Info(_error);
                else
                    MessageBox.Show(_error);
            }

            // Null, not an empty list, is what ReloadActionConverterInfNET treats as no COM
            // converters.
            return null;
        }
        #endregion

        #region NET CONVERTERS
        /// <summary>
        /// Order matters: the lists are swapped under the lock first, then the log and XML lookup
        /// are refreshed from them, outside the lock. ActionConvertersCOM, the list Convert
        /// searches, holds the COM converters (where the COM registry is there) and then the .NET
        /// ones. Updated tells the subscribers last.
        /// </summary>
        public static void ReloadActionConverterInfNET(object sender, EventArgs e)
        {
            lock (ActionConvertersNETLock)
            {
                ActionConverters = LoadActionConverterInfNET(true);
                // A null COM result becomes an empty list. COM entries come first, so when a COM
                // and a .NET converter share a data type and both formats, FindIndex in
                // FindStartStopIndex picks the COM one.
                ActionConvertersCOM = (GetActionConverterInfCOM(true) ?? new List<CActionConverter>()).Concat(ActionConverters).ToList();
            }

            // Runs after the lock is released and reads the freshly assigned fields; with false it
            // logs the .NET count and each .NET ProgID before rebuilding XMLConverterDic.
            UpdateActionConverterInf(false);
            Updated(null, EventArgs.Empty);
        }

        /// <summary>
        /// Every host converter (data type, from, to, validate) is mapped as a non-COM entry with
        /// an empty path and ProgID.
        /// </summary>
        internal static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> LoadActionConverterInfNET(bool reduceLoging)
        {
            List<PRIVEVEX.Noah.CommonUtil.CActionConverter> result = new List<PRIVEVEX.Noah.CommonUtil.CActionConverter>();

            //namespace qualify!
            foreach (var ac in ActionConverterHost.Instance.GetActionConverterInf())
            {
                result.Add(new CActionConverter(false, "", "", ac.Item1, ac.Item2, ac.Item3, ac.Item4));
            }
            return result;
        }

        /// <summary>
        /// Returns the shared .NET list, loading it first if no reload has set it. On a load
        /// failure the error is reported and null is returned; the field stays null, so the next
        /// call tries again.
        /// </summary>
        internal static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> GetActionConverterInfNET(bool reducedLogging)
        {
            lock (ActionConvertersNETLock)
            {
                if (ActionConverters == null)
                {
                    try
                    {
                        ActionConverters = LoadActionConverterInfNET(reducedLogging);
                    }
                    catch (Exception e)
                    {
                        string _version = null;
                        try
                        {
                            //get the version details
                            FileVersionInfo _versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                            // Unlike the COM path, this reports the version of the executing
                            // assembly.
                            _version = _versionInfo.FileVersion;
                        }
                        catch (Exception)
                        {
                            _version = "FAILED TO DETERMINE VERSION";
                        }

                        string _error = "Failed to load the Action Converters!\r\n\r\n\r\nVer: " + _version + ".\r\n\r\n" + e.StackTrace;

                        if (LoggerManager.ProcessDataLogger != null)
                            LoggerManager.ProcessDataLogger.Info(_error);
                        else
                            MessageBox.Show(_error);
                    }
                }
                return ActionConverters;
            }
        }

        /// <summary>
        /// Creates a fresh COM object from the converter's ProgID on each call, calls its Convert
        /// method late-bound with one packaged byte array, and returns the byte array it gives
        /// back.
        /// </summary>
        private static byte[] COMConvert(CActionConverter actionConverter, byte[] data)
        {
            byte[] result = null;

            object o = null;

            try
            {

                // Passing true makes an unknown ProgID throw at once instead of returning null.
                System.Type type = Type.GetTypeFromProgID(actionConverter.ProgID, true);
                o = Activator.CreateInstance(type);

                // Package type data for the converter DLL to read
                byte[] packagedData = PackageData.Package(actionConverter.DataType, actionConverter.FromDataFmt, actionConverter.ToDataFmt, data);
                // PackageData bundles the data type and both formats with the data, because the
                // COM Convert method takes a single argument.
                Object[] args = new Object[1] { packagedData };

                // Late binding by name means the COM object needs no interface known at compile
                // time, only a method called Convert.
                Object retvalue = type.InvokeMember("Convert", BindingFlags.InvokeMethod, null, o, args);

                // Released here on success and in the catch on failure, so the COM object is not
                // held until the garbage collector runs.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(o);

                result = (byte[])retvalue;
            }
            catch (Exception ex)
            {
                if (LoggerManager.ProcessDataLogger != null)
                    LoggerManager.ProcessDataLogger.Info("Failed on converter:" + actionConverter.ProgID);

                string err = "";

                if (o != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(o);

                // A failure inside the COM method arrives wrapped in TargetInvocationException, so
                // its inner message is the one that describes it.
                if (ex is System.Reflection.TargetInvocationException)
                    err = ((System.Reflection.TargetInvocationException)ex).InnerException.Message;
                else
                    err = ex.Message;

                // The message carries this assembly's version and the converter's error text;
                // Convert2 then replaces it with its own message.
                throw new Exception("Failed to convert data: " + Assembly.GetExecutingAssembly().GetName().Version + ". " + err);
            }
            return  result;
        }

        /// <summary>
        /// The host hands the data type and formats to its converters beside the data, so no
        /// packaging is needed here.
        /// </summary>
        private static byte[] NETConvert(CActionConverter actionConverter, byte[] data)
        {
            byte[] result = null;

            try
            {
                result = ActionConverterHost.Instance.ConvertData(actionConverter.DataType, actionConverter.FromDataFmt, actionConverter.ToDataFmt, data);
            }
            catch (Exception ex)
            {
                // Host converters are built with an empty ProgID, so this log line names no
                // converter.
                if (LoggerManager.ProcessDataLogger != null)
                    LoggerManager.ProcessDataLogger.Info("Failed on converter:" + actionConverter.ProgID);

                string err = "";

                if (ex is System.Reflection.TargetInvocationException)
                    err = ((System.Reflection.TargetInvocationException)ex).InnerException.Message;
                else
                    err = ex.Message;

                throw new Exception("Failed to convert data: " + Assembly.GetExecutingAssembly().GetName().Version + ". " + err);
            }

            return result;
        }

        /// <summary>
        /// Looks up the converter range, walks it and converts with the first entry whose data type
        /// and formats match. Returns null when no list exists, no converter exists for this type
        /// and these formats, or no entry in the range matches.
        /// </summary>
        private static byte[] Convert2(List<CDataType> dataTypes, Int16 dataTypeCode, Int16 fromFormat, Int16 toFormat, byte[] data)
        {
            byte[] result = null;

            lock (ConvertDataLockObject)
            {
                LoggerManager.ProcessDataLogger.Info("COM Convert Converting data....");

                // Return the data as is
                if (data.Length == 0)
                {
                    // Empty input returns the same array unchanged and no converter is called;
                    // data must not be null, because the length check runs outside the try.
                    return data;
                }

                try
                {
                    //There can only be one converter for each data type!
                    if (ActionConvertersCOM != null)
                    {
                        //Data type must exist and the direction must exist!

                        int startIndex;
                        int stopIndex;
                        CDataType dataType;

                        // When a converter exists, FindStartStopIndex looks up dataTypeCode with
                        // First, which throws if it is missing; the catch below turns that into a
                        // Conversion failed exception.
                        if (FindStartStopIndex(dataTypes, dataTypeCode, fromFormat, toFormat, out startIndex, out stopIndex, out dataType))
                        {
                            
                            int i = startIndex;
                            while (i <= stopIndex)
                            {
                                var actionConverter = ActionConvertersCOM[i];

                                LoggerManager.ProcessDataLogger.Info("Looking for dataType: " + dataTypeCode.ToString());
                                LoggerManager.ProcessDataLogger.Info("Looking for dataFormat: " + fromFormat.ToString());
                                LoggerManager.ProcessDataLogger.Info("Looking for toFormat: " + toFormat.ToString());

                                LoggerManager.ProcessDataLogger.Info("Found dataType: " + actionConverter.DataType.ToString());
                                LoggerManager.ProcessDataLogger.Info("Found fromDataFmt: " + actionConverter.FromDataFmt.ToString());
                                LoggerManager.ProcessDataLogger.Info("Found toDataFmt: " + actionConverter.ToDataFmt.ToString());
                                LoggerManager.ProcessDataLogger.Info("Found ProgID: " + actionConverter.ProgID.ToString());

                                //To dataformat must equal XML or the supplied Hex format!
                                if (actionConverter.DataType == dataTypeCode
                                    && (dataType.Formats[1] == actionConverter.FromDataFmt || fromFormat == 0)
                                    && (dataType.Formats[0] == actionConverter.ToDataFmt || toFormat == 0)
                                )
                                {
                                    // An entry matches against the data type's own format list,
                                    // not fromFormat and toFormat: Formats[1] must equal its
                                    // source and Formats[0] its target, unless the caller passed 0
                                    // for that side, which accepts any. Example: Formats {500, 7}
                                    // and a 7->500 converter for the same type match. Formats
                                    // needs at least two entries, or the indexing throws into the
                                    // catch.
                                    LoggerManager.ProcessDataLogger.Info("Converting data....");
                                    LoggerManager.ProcessDataLogger.Info("A - " + actionConverter.DataType.ToString());
                                    LoggerManager.ProcessDataLogger.Info("B - " + actionConverter.ProgID);
                                    LoggerManager.ProcessDataLogger.Info("C - " + actionConverter.FromDataFmt.ToString());
                                    LoggerManager.ProcessDataLogger.Info("D - " + actionConverter.ToDataFmt.ToString());

                                    LoggerManager.ProcessDataLogger.Info("Converting data with action converter from: " + actionConverter.ProgID);
                                    // Only the first match is used: COM entries go through
                                    // COMConvert and host entries through NETConvert, and an
                                    // exception from either is caught below.
                                    if (actionConverter.isCOMConverter)
                                    {
                                        result = COMConvert(actionConverter, data);
                                        break;
                                    }

                                    result = NETConvert(actionConverter, data);
                                    break;
                                }
                                else
                                {
                                    try
                                    {
                                        // Wrapped so a failure while building this log line can't
                                        // stop the walk.
                                        LoggerManager.ProcessDataLogger.Info("Data doesn't appear to match, check " + actionConverter.ProgID + " conversion: " + dataType.Code + ", can convert: " + actionConverter.DataType + ", " + dataType.Formats[1] + ", can convert: " + actionConverter.FromDataFmt + ", " + dataType.Formats[0] + ", can convert: " + actionConverter.ToDataFmt);
                                    }
                                    catch
                                    { }
                                }

                                i++;
                            }
                            //possibly empty string converted to base 64
                            if (result == null)
                            {
                                //some combinations were rejected, this can happen when they're not supported by convertion utilities!
                                if (toFormat == XMLDataFormat)
                                {
                                    // This is only logged; result stays null and is returned as
                                    // null to the caller.
                                    LoggerManager.ProcessDataLogger.Warn("Padding Data with character for empty packet indicator: " + Assembly.GetExecutingAssembly().GetName().Version);
                                }
                            }
                        }
                        else
                        {
                            string message = "";
                            try
                            {
                                message = String.Format("Supplied DataType was not found. Data type: {0}, dataformat: {1}", dataTypeCode, fromFormat);
                            }
                            catch
                            { }

                            LoggerManager.ProcessDataLogger.Info(message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = "";
                    try
                    {
                        message = String.Format("Conversion failed. DataType: {0}, dataformat: {1}", dataTypeCode, fromFormat);
                        LoggerManager.ProcessDataLogger.Info(message + "\r\n" + ex.ToString());
                    }
                    catch
                    { }
                    // The caller gets only the data type and source format in this message; the
                    // original exception, including any from COMConvert or NETConvert, survives
                    // only in the log.
                    throw new Exception(message);
                }
            }
            return result;
        }

        /// <summary>
        /// Describes one entry of the combined list as text; for example, DataType 3, 7 to 500 and
        /// ProgID X give "3: 7-&gt;500: X". An index outside the list throws.
        /// </summary>
        private static string GetText(int index)
        {
            if (ActionConvert.ActionConvertersCOM == null)
                return "";

            CActionConverter p = (CActionConverter)ActionConvert.ActionConvertersCOM[index];
            return p.DataType.ToString() + ": " + p.FromDataFmt.ToString() + "->" + p.ToDataFmt.ToString() + ": " + p.ProgID;
        }
        #endregion

        /// <summary>
        /// Returns false unless some entry has exactly this data type, source and target format. If
        /// fromFormat is the second entry of the data type's Formats, the range is the whole list.
        /// Otherwise the range is the run of consecutive entries, from that first match, that keep
        /// the same source and target format whatever their data type, which Convert2 then filters.
        /// </summary>
        private static bool FindStartStopIndex(List<CDataType> dataTypes, Int16 dataTypeCode, Int16 fromFormat, Int16 toFormat,
        out int startIndex, out int stopIndex, out CDataType dataType)
        {
            int festIndex = ActionConvert.ActionConvertersCOM.FindIndex(x => x.DataType == dataTypeCode && x.FromDataFmt == fromFormat && x.ToDataFmt == toFormat);
            if (festIndex == -1)
            {
                startIndex = 0;
                stopIndex = 0;
                dataType = null;
                return false;
            }

            dataType = dataTypes.First(dt => dt.Code == dataTypeCode);
            int findIndex = dataType.Formats.ToList().FindIndex(item => item == fromFormat);
            // Example: Formats {500, 7} with fromFormat 7 gives index 1, so the search spans 0 to
            // Count-1; fromFormat 500 gives 0 and takes the narrow range.
            if (findIndex == 1)
            {
                //special handling for data types with single format
                startIndex = 0;
                stopIndex = ActionConvertersCOM.Count - 1;
            }
            else
            {
                startIndex = festIndex;
                stopIndex = startIndex;
                int dataTypeFormatIndex = dataType.Formats.ToList().FindIndex(item => item == fromFormat);
                int dataTypeFormat = dataType.Formats.ToList().FindIndex(dataTypeFormatIndex, item => item == toFormat);
                // Stops at the first entry whose formats differ or at the end of the list, one
                // past the run, which the decrement undoes. Example: matches at 4, 5 and 6 and a
                // different entry at 7 give start 4, stop 6.
                while (stopIndex < ActionConvertersCOM.Count && ActionConvertersCOM[stopIndex].FromDataFmt == fromFormat && ActionConvertersCOM[stopIndex].ToDataFmt == toFormat)
                    ++stopIndex;
                --stopIndex;
            }
            return true;
        }

        /// <summary>
        /// dataTypes must hold dataTypeCode with its formats.
        /// </summary>
        public static byte[] Convert(List<CDataType> dataTypes, Int16 dataTypeCode, Int16 fromFmt, Int16 toFmt, byte[] data)
        {
            return Convert2(dataTypes, dataTypeCode, fromFmt, toFmt, data);
        }

        /// <summary>
        /// Accepts empty data. Otherwise the bytes must survive a UTF-8 round trip and
        /// DoElementsHaveNamespacePrefixes must return false.
        /// </summary>
        public static bool IsPublicBlobXmlDataValid(byte[] publicData)
        {
            if (publicData.Length == 0)
            {
                return true;
            }

            // 1. Check the encoding is UTF-8 compatible
            LoggerManager.ProcessDataLogger.Debug("IsPublicBlobXmlDataValid: About to check encoding");
            if (!IsUtf8CompatibleEncoding(publicData))
            {
                return false;
            }

            // 2. Check that no elements are prefixed
            LoggerManager.ProcessDataLogger.Debug("IsPublicBlobXmlDataValid: About to check elements not prefixed with namespaces");
            return !DoElementsHaveNamespacePrefixes(publicData);
        }

        /// <summary>
        /// Invalid UTF-8 decodes to replacement characters that re-encode as different bytes; a
        /// lone 0xFF byte comes back as the three bytes EF BF BD, so the comparison fails.
        /// </summary>
        private static bool IsUtf8CompatibleEncoding(byte[] bytes)
        {
            // Check that the public blob data can be represented using UTF-8 and that no characters are lost
            var convertedData = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes));
            return bytes.SequenceEqual(convertedData);
        }

        private static bool DoElementsHaveNamespacePrefixes(byte[] publicData)
        {
            // Check that there are no prefixed elements within the public data.
            using (var reader = new System.IO.MemoryStream(publicData))
            using (var validator = new XmlDataValidation(reader))
            {
                // Both the stream and XmlDataValidation are disposed when the check returns.
                return validator.NamespaceIdentifiersPresenceInElement();
            }
        }

        /// <summary>
        /// Reports 2 whenever the combined list exists, which it does after any completed reload,
        /// including the one in the static constructor.
        /// </summary>
        public static int ActionConverterPackageVersion
        {
            get
            {
                if (ActionConvert.ActionConvertersCOM != null)
                    return 2;

                return 1;
            }
        }

        #region NET Converters
        /// <summary>
        /// Rebuilds the lookup from scratch from the combined list. Only entries whose target is
        /// XMLDataFormat count, and the first entry for a data type wins. Example: entries
        /// 4:7-&gt;500 and 4:8-&gt;500 leave one key, 4, with value 500.
        /// </summary>
        private static void UpdateXMLConverterDic()
        {
            XMLConverterDic = new Dictionary<short, short>();
            //get a list of datatypes that can be encoded to xml!
            foreach (var actionConverter in PRIVEVEX.Noah.CommonUtil.ActionConvert.ActionConvertersCOM)
            {
                if (actionConverter.ToDataFmt == XMLDataFormat)
                {
                    try
                    {
                        if (!XMLConverterDic.ContainsKey(actionConverter.DataType))
                            XMLConverterDic.Add(actionConverter.DataType, actionConverter.ToDataFmt);
                    }
                    catch (Exception e)
                    {
                        LoggerManager.ProcessDataLogger.Error("Failed to update action converter dictionary.", e);
                    }
                }
            }
        }

        /// <summary>
        /// Called from ReloadActionConverterInfNET after both lists are set. With reduceLogging
        /// false it logs the .NET count and their ProgIDs, then rebuilds the XML lookup.
        /// </summary>
        private static void UpdateActionConverterInf(bool reduceLogging)
        {
            if (PRIVEVEX.Noah.CommonUtil.ActionConvert.ActionConvertersNETLock != null)
            {
                if (reduceLogging == false)
                {
                    LoggerManager.ProcessDataLogger.Info("Updating Action Converter Information.");
                    LoggerManager.ProcessDataLogger.Info("Loaded Converters: " + PRIVEVEX.Noah.CommonUtil.ActionConvert.ActionConverters.Count);
                }

                if (PRIVEVEX.Noah.CommonUtil.ActionConvert.ActionConverters != null)
                {
                    if (reduceLogging == false)
                        foreach (CActionConverter actionConverter in PRIVEVEX.Noah.CommonUtil.ActionConvert.ActionConverters)
                        {
                            LoggerManager.ProcessDataLogger.Info(actionConverter.ProgID);
                        }
                }

                PRIVEVEX.Noah.CommonUtil.ActionConvert.UpdateXMLConverterDic();
            }
        }

        /// <summary>
        /// Returns the format code stored for the data type, which is always XMLDataFormat, or 0
        /// when no converter to XML is known. The static constructor's reload fills the lookup
        /// first.
        /// </summary>
        public static Int16 ConvertionToXMLExists(Int16 dataType)
        {
            if (PRIVEVEX.Noah.CommonUtil.ActionConvert.XMLConverterDic.ContainsKey(dataType))
                return PRIVEVEX.Noah.CommonUtil.ActionConvert.XMLConverterDic[dataType];
            else
                return 0;
        }

        /// <summary>
        /// Returns the .NET-only list, not the combined one that Convert searches.
        /// </summary>
        public static List<PRIVEVEX.Noah.CommonUtil.CActionConverter> GetActionConverters(bool reduceLogging)
        {
            // this solves a design problem. For COM converters, the information about these was loaded 
            // with a checker thread every x seconds and it there was a difference in the number you got
            // MessageBPox from the main window.
            // This solves he problem.
            return PRIVEVEX.Noah.CommonUtil.ActionConvert.GetActionConverterInfNET(reduceLogging);
        }
        #endregion
    }
}
