using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using log4net;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahSystemCS_SharedLib;

namespace NoahCfgDatabaseInterface
{
    /// <summary>
    /// Public facade of the configuration database. An engine command (Noah4EngineCommand) that
    /// reaches HandleNoahEngineDataObject is handed to the access layer, and the command object is
    /// replaced by its result (null for commands that return nothing).
    /// Data of the commands: Noah4ConfigData for the ConfigTable (data type and keys),
    /// Noah4ConfigurationData (scope and blob) or a scope string for CfgValues,
    /// Noah4ConfigurationDataByPropertyValue for one property of a scope, an int for a row id,
    /// CfgScopeValues (ids and blobs) to update rows, a folder path to back up or restore.
    /// </summary>
    public class NoahCfgDatabaseIF : INoah4CfgDatabase, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        NoahCfgDatabaseAccesslayer _NoahCfgDatabaseAccesslayer;

        public NoahCfgDatabaseIF()
        {
            this._NoahCfgDatabaseAccesslayer = NoahCfgDatabaseAccesslayer.Instance;
        }

        public void HandleNoahEngineDataObject(ref object noahEngineDataObject)
        {
            Noah4EngineCommand cmd = (Noah4EngineCommand)noahEngineDataObject;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseIF.HandleNoahEngineDataObject: {0}", cmd.Command);
            }
            noahEngineDataObject = HandleCommand(cmd.Command, cmd.Data);
        }

        private object HandleCommand(Noah4EngineCommandEnum command, object data)
        {
            NoahCfgDatabaseAccesslayer db = this._NoahCfgDatabaseAccesslayer;
            Noah4ConfigData cfgData = data as Noah4ConfigData;
            Noah4ConfigurationDataByPropertyValue propertyValue = data as Noah4ConfigurationDataByPropertyValue;
            switch (command)
            {
                case Noah4EngineCommandEnum.DeleteConfigurationData:
                    db.DeleteConfigurationData(cfgData.DataType, cfgData.Key1, cfgData.Key2);
                    return null;
                case Noah4EngineCommandEnum.DeleteConfigurationDatabyScope:
                    db.DeleteConfigurationData(GetScope(data));
                    return null;
                case Noah4EngineCommandEnum.GetConfigurationData:
                    {
                        byte[] result;
                        if (cfgData != null)
                        {
                            db.GetConfigurationData(cfgData.DataType, cfgData.Key1, cfgData.Key2, out result);
                            return result;
                        }
                        if (propertyValue != null)
                        {
                            return GetPropertyValues(propertyValue.Scope);
                        }
                        db.GetConfigurationData(GetScope(data), out result);
                        return result;
                    }
                case Noah4EngineCommandEnum.PutConfigurationData:
                    if (cfgData != null)
                    {
                        db.PutConfigurationData(cfgData.DataType, cfgData.Key1, cfgData.Key2, cfgData.Data);
                    }
                    else
                    {
                        Noah4ConfigurationData scopeData = (Noah4ConfigurationData)data;
                        db.PutConfigurationData(scopeData.Scope, scopeData.ScopeValues);
                    }
                    return null;
                case Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue:
                    PutPropertyValue(propertyValue);
                    return null;
                case Noah4EngineCommandEnum.GetConfigurationDataObjects:
                    {
                        string[] scopes;
                        db.GetScopes(out scopes);
                        return scopes;
                    }
                case Noah4EngineCommandEnum.GetAllConfigurationDataByScope:
                    {
                        if (propertyValue != null)
                        {
                            return GetPropertyValues(propertyValue.Scope);
                        }
                        string scope = GetScope(data);
                        List<byte[]> values;
                        List<int> ids;
                        List<DateTime> lastMods;
                        db.GetAllConfigurationDataByScope(scope, out values, out ids, out lastMods);
                        return values == null ? null : new CfgScopeValues(scope, values, ids, lastMods);
                    }
                case Noah4EngineCommandEnum.DeleteConfigurationById:
                    db.DeleteConfigurationDatabyId((int)data);
                    return null;
                case Noah4EngineCommandEnum.UpdateConfigurrationDataById:
                    {
                        // One update a row; the result is the number of rows changed.
                        CfgScopeValues rows = (CfgScopeValues)data;
                        int changed = 0;
                        for (int i = 0; i < rows.Ids.Count; i++)
                        {
                            changed += db.UpdateConfigurrationDataById(rows.Ids[i], rows.Values[i]);
                        }
                        return changed;
                    }
                case Noah4EngineCommandEnum.PutConfigurationdataByScope:
                    {
                        Noah4ConfigurationData scopeData = (Noah4ConfigurationData)data;
                        db.PutConfigurationdataByScope(scopeData.Scope, scopeData.ScopeValues);
                        return null;
                    }
                case Noah4EngineCommandEnum.CreateCFGBackup:
                    return db.CreateBackUp((string)data);
                case Noah4EngineCommandEnum.CompactCFGDB:
                    return db.SetTotalTimeSecondaryAsync(data);
                case Noah4EngineCommandEnum.RepairCFGDB:
                    return db.DbRepair(data);
                case Noah4EngineCommandEnum.RestoreCFGDB:
                    return db.DbRestore((string)data);
                default:
                    // The other engine commands are not configuration database work.
                    log.WarnFormat("NoahCfgDatabaseIF.HandleNoahEngineDataObject: {0} is not handled here", command);
                    return null;
            }
        }

        private static string GetScope(object data)
        {
            if (data is Noah4ConfigurationDataByPropertyValue)
                return ((Noah4ConfigurationDataByPropertyValue)data).Scope;
            if (data is Noah4ConfigurationData)
                return ((Noah4ConfigurationData)data).Scope;
            return (string)data;
        }

        #region Properties of a scope
        // A property of a scope is one CfgValues row of the scope; its blob is the property and
        // value as XML (Noah4ConfigurationDataByPropertyValue).

        private static readonly XmlSerializer propertySerializer = new XmlSerializer(typeof(Noah4ConfigurationDataByPropertyValue));

        /// <summary>
        /// Writes the value of the property: the scope's row that holds the property is updated,
        /// else a row is added.
        /// </summary>
        private void PutPropertyValue(Noah4ConfigurationDataByPropertyValue propertyValue)
        {
            List<byte[]> values;
            List<int> ids;
            List<DateTime> lastMods;
            this._NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope(propertyValue.Scope, out values, out ids, out lastMods);
            byte[] blob;
            using (MemoryStream ms = new MemoryStream())
            {
                propertySerializer.Serialize(ms, propertyValue);
                blob = ms.ToArray();
            }
            for (int i = 0; values != null && i < values.Count; i++)
            {
                Noah4ConfigurationDataByPropertyValue stored = ToPropertyValue(values[i]);
                if (stored != null && stored.Property == propertyValue.Property)
                {
                    this._NoahCfgDatabaseAccesslayer.UpdateConfigurrationDataById(ids[i], blob);
                    return;
                }
            }
            this._NoahCfgDatabaseAccesslayer.PutConfigurationdataByScope(propertyValue.Scope, blob);
        }

        /// <summary>
        /// The properties stored in the scope; null when the scope holds none.
        /// </summary>
        private Noah4ConfigurationDataByPropertyValue[] GetPropertyValues(string scope)
        {
            List<byte[]> values;
            List<int> ids;
            List<DateTime> lastMods;
            this._NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope(scope, out values, out ids, out lastMods);
            if (values == null)
                return null;
            List<Noah4ConfigurationDataByPropertyValue> result = new List<Noah4ConfigurationDataByPropertyValue>();
            foreach (byte[] value in values)
            {
                Noah4ConfigurationDataByPropertyValue stored = ToPropertyValue(value);
                if (stored != null)
                    result.Add(stored);
            }
            return result.Count == 0 ? null : result.ToArray();
        }

        /// <summary>
        /// Null for a blob that holds no property (data put under the scope as a whole).
        /// </summary>
        private static Noah4ConfigurationDataByPropertyValue ToPropertyValue(byte[] blob)
        {
            if (blob == null)
                return null;
            try
            {
                using (MemoryStream ms = new MemoryStream(blob))
                    return (Noah4ConfigurationDataByPropertyValue)propertySerializer.Deserialize(ms);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// The access layer is shared by every facade of the process and stays open.
        /// </summary>
        public void Dispose()
        {
            this._NoahCfgDatabaseAccesslayer = null;
        }
    }
}
