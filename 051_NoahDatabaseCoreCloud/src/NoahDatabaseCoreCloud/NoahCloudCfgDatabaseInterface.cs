/*
 * Exposes the configuration access layer through public methods and turns stored byte buffers into
 * CfgProperty arrays. Deletes, writes and keyed reads go straight to the layer. Scope reads fetch
 * the raw buffer, decode it through ByteToXMLDoc into an XML document and pass that to
 * NoahEngineDataObjectFactory, keeping the items only when the result is a CntSet of CfgProperty.
 * One layer instance, given at construction, serves every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Xml;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahServerLib;
using BO = Velnelin.Cloud.App.Public.Model;

namespace NoahDatabaseCoreCloud
{
    public partial class NoahCloudCfgDatabaseInterface
    {
        NoahCloudCfgDatabaseAccesslayer _NoahCfgDatabaseAccesslayer;

        public NoahCloudCfgDatabaseInterface(NoahCloudCfgDatabaseAccesslayer cfgDatabaseAccesslayer)
        {
            this._NoahCfgDatabaseAccesslayer = cfgDatabaseAccesslayer;
        }

        //DATABASEINTERFACE(1)
        public void HandleNoahEngineDataObject(ref object noahEngineDataObject)
        {
        }

        public async Task DeleteConfigurationDataAsync(string dataType, int key1, int key2)
        {
            await this._NoahCfgDatabaseAccesslayer.DeleteConfigurationDataAsync(dataType, key1, key2);
        }

        public async Task DeleteConfigurationDatabyIdAsync(int id)
        {
            await _NoahCfgDatabaseAccesslayer.DeleteConfigurationDatabyIdAsync(id);
        }

    

        /// <summary>
        /// Runs synchronously: the layer read and the XML processing both block, so the returned
        /// task is already complete. Returns null when the scope has no buffer or the processed
        /// result is not a CfgProperty set.
        /// </summary>
        public async Task<CfgProperty[]> GetConfigurationDataAsync(string scope)
        {
            Byte[] scopeValues = null;
            CfgProperty[] result = null;

            GetConfigurationData(scope, out scopeValues);

            if (scopeValues != null)
            {
                // If we have a valid buffer => map it to the strongtyped structure CfgProperty[]
                XmlDocument doc = ByteToXMLDoc(scopeValues);

                var task = NoahEngineDataObjectFactory.ProcessXmlDocumentAsync(doc);
                task.Wait();

                if ((task.Result != null) && (task.Result is CntSet<CfgProperty>))
                {
                    var cntset = (CntSet<CfgProperty>)task.Result;
                    result = cntset.GetItems();
                }
            }
            return result;
        }        
        
        private void GetConfigurationData(string scope, out Byte[] scopeValues)
        {
            this._NoahCfgDatabaseAccesslayer.GetConfigurationData(scope, out scopeValues);
        }

        public void GetAllConfigurationDataByScope(string scope, out CfgScopeValues scopeValues)
        {
            List<byte[]> scopeVals;
            List<int> ids;
            List<DateTime> lastMods;
            this._NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope(scope, out scopeVals, out ids, out lastMods);

            // A null list from the layer, as for any unsupported scope, gives a null
            // CfgScopeValues rather than an empty one.
            if (scopeVals != null)
            {
                scopeValues = new CfgScopeValues();
                scopeValues.scopePropertyList = new List<CfgProperty[]>();

                for (int i = 0; i < scopeVals.Count; i++)
                {
                    var task = NoahEngineDataObjectFactory.ProcessXmlDocumentAsync(ByteToXMLDoc(scopeVals[i]));
                    task.Wait();

                    // A direct cast, unlike the type test in GetConfigurationDataAsync: a result
                    // of another type throws InvalidCastException, while a null result is skipped,
                    // leaving the list shorter than the number of buffers.
                    var cfgSet = (CntSet<CfgProperty>)task.Result;

                    if (cfgSet != null)
                    {                        
                        scopeValues.scopePropertyList.Add(cfgSet.GetItems());                        
                    }
                }
            }
            else
            {
                scopeValues = null;
            }
        }

        public void GetConfigurationData(string dataType, int key1, int key2, out byte[] data)
        {
            this._NoahCfgDatabaseAccesslayer.GetConfigurationData(dataType, key1, key2, out data);
        }

        //PutConfigurationData() with 4 params
        public async Task PutConfigurationDataAsync(string dataType, int key1, int key2, byte[] data)
        {
            await this._NoahCfgDatabaseAccesslayer.PutConfigurationDataAsync(dataType, key1, key2, data);
        }

        public async Task PutConfigurationdataByScopeAsync(string scope, byte[] scopeValues)
        {
            await this._NoahCfgDatabaseAccesslayer.PutConfigurationdataByScopeAsync(scope, scopeValues);
        }

        public async Task UpdateConfigurrationDataByIdAsync(int id, byte[] scopeValues)
        {
            await _NoahCfgDatabaseAccesslayer.UpdateConfigurrationDataByIdAsync(id, scopeValues);
        }

        private XmlDocument ByteToXMLDoc(byte[] ScopeValues)
        {
            XmlDocument retVal = null;
            try
            {
                EncodingUtil encUtil = new EncodingUtil();
                // Unwraps the transport encoding first; a null or empty result leaves retVal null.
                byte[] xmlBuf = encUtil.DecodeMessageBlockTransport(ScopeValues);
                if ((xmlBuf != null) && (xmlBuf.Length > 0))
                {
                    retVal = new XmlDocument();
                    // No resolver, so DTDs and external entities referenced by the stored XML are
                    // not fetched while loading.
                    retVal.XmlResolver = null;
                    string xmlDocStr = NoahEngineTranslator.GetSubMessageStr(xmlBuf);
                    // With an empty string the document is returned unloaded, not null.
                    if (xmlDocStr.Length > 0)
                    {
                        retVal.LoadXml(xmlDocStr);
                    }
                }
            }
            catch (XmlException xex)
            {
                // Only XML parse errors are caught and traced; the document created before LoadXml
                // is then returned unloaded, and any other exception propagates.
                DatabaseTrace.DataLayerTrace(DataLayerTraceLevel.ERR, "Error occurred when converting byte to XML" + xex.Message);
            }
            return retVal;
        }

    }
}
