using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using NoahSystemCS_SharedLib;

namespace NoahDatabaseCoreCloud.Helpers
{
    /// <summary>
    /// Convert objects in this class to the public API classes.
    /// </summary>
    class PublicDataConverter
    {
        /// <summary>
        /// Shared lock paired with the loadedDataTypes flag.
        /// </summary>
        private static object loadedDataTypesLock = new object();
        private static bool loadedDataTypes = false;

        /// <summary>
        /// Load advanced public data types.
        /// </summary>
        /// <param name="dataManager"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadDataTypes(CloudDataManager dataManager)
        {
        }

        /// <summary>
        /// Convert to the cloud API format.
        /// </summary>
        /// <param name="publicData"></param>
        /// <param name="moduleID"></param>
        /// <param name="dataTypeCode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ActionPublicData ConvertToAPIFormat(byte[] publicData, int moduleID, short dataFmtStd, short dataTypeCode)
        {
            // newDataFmt starts as dataFmtStd. The returned bytes replace the input for the rest
            // of the call.
            publicData = ConverToXMLIfNeeded(moduleID, dataTypeCode, dataFmtStd, publicData, out short newDataFmt);

            // The bytes are read as ASCII base64 text, the form ObjectSerializer.StringToObject
            // expects.
            object obj = ObjectSerializer.StringToObject(System.Text.ASCIIEncoding.ASCII.GetString(publicData));

            // Only the XML 500 format is converted. Every other format reaches the exception
            // below.
            if (newDataFmt.IsDataFmtXML500())
            {
                return ConvertXML500ToAPIFormat(obj, newDataFmt, dataTypeCode);
            }

            throw new ApplicationException("ConvertToAPIFormat: No data format supplied");
        }


        /// <summary>
        /// Convert the data if needed.
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="dataType"></param>
        /// <param name="dataFmt"></param>
        /// <param name="publicData"></param>
        /// <param name="newDataFmt"></param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] ConverToXMLIfNeeded(int moduleID, short dataType, short dataFmt, byte[] publicData, out short newDataFmt)
        {
            // The format is passed through unchanged.
            newDataFmt = dataFmt;
            return null;
        }

        /// <summary>
        /// Convert data from XML as requested.
        /// </summary>
        /// <param name="publicData"></param>
        /// <param name="dataFmtStd"></param>
        /// <param name="dataTypeCode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ActionPublicData ConvertXML500ToAPIFormat(object publicData, short dataFmtStd, short dataTypeCode)
        {
            return null;
        }

        /// <summary>
        /// Convert an ActionPublicData object to the requested Noah 4/5 typecode
        /// </summary>
        /// <param name="publicData"></param>
        /// <param name="dataTypeCode"></param>
        /// <param name="toDataFmtStd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ConvertToRequestedFormat(ActionPublicData publicData, int dataTypeCode, int toDataFmtStd)
        {
            return null;
        }
    }
}
