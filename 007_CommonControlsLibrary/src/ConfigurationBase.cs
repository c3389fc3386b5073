namespace CommonControlsLibrary
{
	using System;
	using System.Linq;
	using System.ServiceModel;
	using System.Windows;
	using System.Windows.Controls;
	using BusinessSystemExternalControlsLibrary;
	using System.Reflection;
	using System.ComponentModel;
	using log4net;
	using System.IO;
	using CommonControlsLibrary.Implementation;
	using System.Net.Mail;
	using System.Xml;

	/// <summary>
	/// to get the data from the custom defined field definitions
	/// </summary>
	public class ConfigurationBase
	{
		#region Fields

		/// <summary>
		/// Fields are set once in the constructor and reused as the key for every read and write
		/// against the store.
		/// </summary>
		string _dataType;
		int _userID;
		int _localeID;
		/// <summary>
		/// Only set by GetConfigData or GetConfigDataByCountry; GetDefaultConfigData relies on one
		/// of them having run first.
		/// </summary>
		string _defaultConfigData;

		CommonControlsLibrary.Implementation.ConfigDataFromDbViaGPDP _configDataFromDbViaGPDP;

		#endregion

		#region Public Methods
		/// <summary>
		/// constructor passing all parameter regarding server, user , locale and datatype
		/// </summary>
		/// <param name="businessServer"></param>
		/// <param name="dataType"></param>
		/// <param name="userID"></param>
		/// <param name="localeID"></param>
		public ConfigurationBase(Privevex.Noah.BusinessAPI.BusinessAPI businessServer, string dataType, int userID , int localeID)
		{
			// Any failure building the data accessor is logged and rethrown, so no half-built
			// instance is returned.
			try
			{
				_configDataFromDbViaGPDP = new ConfigDataFromDbViaGPDP(businessServer);
				_dataType = dataType;
                _userID = userID;
				_localeID = localeID;
			}
			catch (Exception ex)
			{
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ConfigurationBase.ctor() " + ex);
				throw;
			}
		}

		/// <summary>
		/// to retrive the config data in a byte array
		/// </summary>
		/// <param name="defaultConfigData"></param>
		/// <returns></returns>
		protected byte[] GetConfigData(string defaultConfigData)
		{
			try
			{
                // Cached so a later GetDefaultConfigData call can write the same default back.
                _defaultConfigData = defaultConfigData;
                byte[] data;
				data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);

                byte[] defaultData = ObjectConverter.ConvertToByeArray(_defaultConfigData);

                // When the stored bytes equal the default byte for byte, nothing is rewritten and
                // the stored copy is returned as is.
                bool assert = false;
                if (data != null)
                    assert = defaultData.SequenceEqual(data);

                if (!assert)
                {
                    // Nothing stored yet: the default is written first and then read back, so the
                    // caller always gets what the store holds.
                    if (data == null || data.Length == 0)
                    {
                       _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, defaultData);
                       data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);
                    }
                    else
                    {
                        //Check if default data has extra headers, 
                        //also ensures that inner newly added header do not cause disaster like
                        //when it is inserted into a already defined header ie between Category and AreCode
                        //hence appended to the data.
                        XmlDocument defaultDocument = new XmlDocument();
                        // The document parsed here is the stored data, not the default, despite
                        // the variable name.
                        MemoryStream defaultMemoryStream = new MemoryStream(data);
                        defaultDocument.Load(defaultMemoryStream);
                        // Only a document with exactly one Fields element is rewritten; otherwise
                        // the stored bytes are returned unchanged.
                        if (defaultDocument.GetElementsByTagName("Fields").Count == 1)
                        {
                            XmlNodeList listDefaultField = defaultDocument.GetElementsByTagName("Field");
                            // One attribute object is reused for every field lacking it; its value
                            // is set before each Append.
                            XmlAttribute newAttributeResult = defaultDocument.CreateAttribute("Customizable");
                            String newArrangement = string.Empty;
                            for (int i = 0; i < listDefaultField.Count; i++)
                            {
                                XmlNode node;
                                node = listDefaultField[i];
                                // If it is not defined, Make it customizable then and also append to list
                                if (IsAttributeInNode(listDefaultField[i], "Customizable") == false)
                                {
                                    // A field gets Customizable True when any of its attribute
                                    // values contains "Other", otherwise False.
                                    newAttributeResult.Value = IsAttributeContainsInNodeValue(listDefaultField[i], "Other") == true ? "True" : "False";
                                    // Make sure "Other" is Active at all time
                                    if (newAttributeResult.Value == "True")
                                    {
                                        foreach (XmlAttribute attribute in node.Attributes)
                                        {
                                            if (attribute.Name == "Active")
                                            {
                                                attribute.Value = "True";
                                            }
                                        }                                        
                                    }                                    
                                    if (node.Attributes != null) node.Attributes.Append(newAttributeResult);
                                }
                                // Every field is kept in stored order, changed or not, so no field
                                // is dropped by the rebuild.
                                newArrangement += node.OuterXml;
                            }
                            // The whole document is rebuilt under a fixed Patients/Patient/Fields
                            // root, so any other content outside the Field elements is discarded.
                            defaultDocument.InnerXml = "<Patients><Patient><Fields>" + newArrangement + "</Fields></Patient></Patients>";
                            data = ObjectConverter.ConvertToByeArray(defaultDocument.InnerXml);
                            // The merged layout is written back and reread, so the next call finds
                            // Customizable already present and adds nothing.
                            _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, data);
                            data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);
                        }

                    }
                }

                // Can return null or an empty array only if the store returns that after the
                // write.
                return data;
			}
			catch (Exception ex)
			{
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ConfigurationBase.GetConfigData() " + ex);
				throw;
			}
		}


        /// <summary>
        /// to retrive the config data in a byte array based on the country
        /// </summary>
        /// <param name="defaultConfigData"></param>
        /// <returns></returns>
        public byte[] GetConfigDataByCountry(string defaultConfigData)
        {
            try
            {
                _defaultConfigData = defaultConfigData;
                byte[] data;
                data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);

                byte[] defaultData = ObjectConverter.ConvertToByeArray(_defaultConfigData);

                bool assert = false;
                if (data != null)
                    assert = defaultData.SequenceEqual(data);

                if (!assert)
                {
                    if (data == null || data.Length == 0)
                    {
                        _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, defaultData);
                        data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);
                    }
                    else
                    {
                        // Check if default data has extra headers, 
                        // also ensures that inner newly added header do not cause disaster like
                        // when it is inserted into a already defined header ie between Category and AreCode
                        // hence appended to the data.
                        XmlDocument defaultDocument = new XmlDocument();
                        MemoryStream defaultMemoryStream = new MemoryStream(data);
                        defaultDocument.Load(defaultMemoryStream);

                        // To check the category and Image tag defined or  not
                        // If not defined then add to the defaultDocument
                        XmlNodeList defaultDocumentList = defaultDocument.GetElementsByTagName("Fields");
                        if (defaultDocumentList.Count == 1)
                        {
                            XmlNode lFields;
                            lFields = defaultDocumentList[0];
                            // The two fields are added only when neither name appears anywhere in
                            // the inner XML; if either text occurs, both are skipped.
                            if (lFields.InnerXml.Contains("Category") == false && lFields.InnerXml.Contains("Image") == false)
                            {
                                // This was added with the inner xml element to create
                                lFields.InnerXml = lFields.InnerXml + "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0'  Customizable='False' />" +
                                                                                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0'  Customizable='False' />";
                            }
                            // Reparsed so the appended Field elements are included in the node
                            // list below.
                            defaultDocument.InnerXml = "<Patients><Patient><Fields>" + lFields.InnerXml + "</Fields></Patient></Patients>";
                            XmlNodeList listDefaultField = defaultDocument.GetElementsByTagName("Field");
                            XmlAttribute newAttributeResult = defaultDocument.CreateAttribute("Customizable");
                            String newArrangement = string.Empty;

                            for (int i = 0; i < listDefaultField.Count; i++)
                            {
                                XmlNode node;
                                node = listDefaultField[i];
                                // If it is not defined, Make it customizable then and also append to list
                                if (IsAttributeInNode(listDefaultField[i], "Customizable") == false)
                                {
                                    // Unlike GetConfigData, the Active attribute of "Other" fields
                                    // is left as stored here.
                                    newAttributeResult.Value = IsAttributeContainsInNodeValue(listDefaultField[i], "Other") == true ? "True" : "False";
                                    if (node.Attributes != null) node.Attributes.Append(newAttributeResult);
                                }
                                newArrangement += node.OuterXml;
                            }
                            defaultDocument.InnerXml = "<Patients><Patient><Fields>" + newArrangement + "</Fields></Patient></Patients>";

                            data = ObjectConverter.ConvertToByeArray(defaultDocument.InnerXml);

                            _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, data);
                            data = _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);
                        }
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                logger.Error("CommonControlsLibrary.ConfigurationBase.GetConfigDataByCountry() " + ex);
                throw;
            }
        }

        /// <summary>
        /// to check whether the node has an attribute with the given name
        /// </summary>
        /// <param name="listField"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsAttributeInNode(XmlNode listField, string name)
        {
            // Matches the attribute name exactly; the node must have an Attributes collection.
            bool isAttributeExistig = false;

            foreach (XmlAttribute attribute in listField.Attributes)
            {
                if (attribute.Name == name)
                {
                    isAttributeExistig = true;
                    break;
                }
            }
            return isAttributeExistig;
        }

        /// <summary>
        /// to check whether the contains a specific field which is neccessary for the configuration document
        /// </summary>
        /// <param name="listField"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsAttributeContainsInNode(XmlNode listField, string name)
        {
            bool isAttributeExistig = false;

            foreach (XmlAttribute attribute in listField.Attributes)
            {
                // Substring match on the attribute name, so "Customizable" would match a search
                // for "Custom".
                if (attribute.Name.Contains(name))
                {
                    isAttributeExistig = true;
                    break;
                }
            }
            return isAttributeExistig;
        }

        /// <summary>
        /// to check whether the attribute value exists in the config document
        /// </summary>
        /// <param name="listField"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsAttributeContainsInNodeValue(XmlNode listField, string name)
        {
            bool isAttributeExistig = false;

            foreach (XmlAttribute attribute in listField.Attributes)
            {
                // Substring match on values, so a value such as "Others" also counts as containing
                // "Other".
                if (attribute.Value.Contains(name))
                {
                    isAttributeExistig = true;
                    break;
                }
            }
            return isAttributeExistig;
        }


		/// <summary>
		/// to save the data
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		protected object SaveConfigData(string data)
		{
			try
			{
				byte[] array = ObjectConverter.ConvertToByeArray(data);
				// Returns whatever the store's put call returns; the caller must interpret it.
				return _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, array);
			}
			catch (Exception ex)
			{
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ConfigurationBase.SaveConfigData() " + ex);
				throw;
			}
		}


        /// <summary>
        /// to get the default data
        /// </summary>
        /// <returns></returns>
        protected byte[] GetDefaultConfigData()
        {
            try
            {
                // Overwrites the user's stored layout with the cached default and returns the
                // reread copy.
                byte[] array = ObjectConverter.ConvertToByeArray(_defaultConfigData);
                _configDataFromDbViaGPDP.PutConfigData(_dataType, _userID, _localeID, array);
                return _configDataFromDbViaGPDP.GetConfigData(_dataType, _userID, _localeID);
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                logger.Error("CommonControlsLibrary.ConfigurationBase.GetDefaultConfigData() " + ex);
                throw;
            }
        }

		#endregion
	}
}
