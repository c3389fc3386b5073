using System;
using System.Globalization;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privevex.Utility
{
	/// <summary>
	/// 這定義了一個存儲在SettingsCollection中的資料項目
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(string[]))]
	public sealed class DataItem : ISerializable
	{
		#region Member Variables
		/// <summary>
		/// 這是與這個鍵配對的值。
		/// </summary>
		private object _data;
		/// <summary>
		/// 設置為true代表這個鍵 Data在導出和讀取過程中就會是混淆的而且在
		/// 檔案中會是不可識別的。
		/// </summary>
		private bool _hidden;
		/// <summary>
		/// 設置為true只有在內部用來判斷這個值最終是否需要被刪除 -
		/// 而他不會被輸出到儲存的檔案中。
		/// </summary>
		private bool _removed;
		/// <summary>
		/// The section a caller named when it set the value (SetSetting); kept in the file only.
		/// </summary>
		private string _section;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        public DataItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataItem"/> class.
		/// </summary>
		/// <param name="data">
		/// Value paired with the key.
		/// </param>
		public DataItem(object data)
		{
			_data = data;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataItem"/> class.
		/// </summary>
		/// <param name="data">
		/// Value paired with the key.
		/// </param>
		/// <param name="hidden">
		/// If true, the value paired with the key will be obfuscated.
		/// </param>
		public DataItem(object data, bool hidden)
		{
			_data = data;
			_hidden = hidden;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataItem"/> class from
		/// serialized data.
		/// </summary>
		/// <param name="info">
		/// The information.
		/// </param>
		/// <param name="context">
		/// The context.
		/// </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		private DataItem(SerializationInfo info, StreamingContext context)
		{
			_data = info.GetValue("Data", typeof(object));
			_hidden = info.GetBoolean("Hidden");
			_section = info.GetString("Section");
		}
        #endregion

        #region Properties
        /// <summary>
        /// The value paired with the key.
        /// </summary>
        public object Data
		{
			get { return _data; }
			set { _data = value; }
		}
		/// <summary>
		/// The value as text, for callers that parse the stored value themselves.
		/// </summary>
		public string Value
		{
			get { return Convert.ToString(_data, CultureInfo.InvariantCulture); }
		}
		/// <summary>
		/// The section named when the value was set; null when none was given.
		/// </summary>
		[XmlAttribute("Section")]
		public string Section
		{
			get { return _section; }
			set { _section = value; }
		}
		/// <summary>
		/// 設置為true代表這個鍵 Data在導出和讀取過程中就會是混淆的而且在
		/// 檔案中會是不可識別的。
		/// </summary>
		[XmlAttribute("Hidden")]
		public bool Hidden
		{
			// Written as an XML attribute so the flag sits on the item element itself.
			get { return _hidden; }
			set { _hidden = value; }
		}
		/// <summary>
		/// 設置為true只有在內部用來判斷這個值最終是否需要被刪除 -
		/// 而他不會被輸出到儲存的檔案中。
		/// </summary>
		[XmlIgnore]
		public bool Removed
		{
			// XmlIgnore keeps this flag out of the settings file, so a removed item is only
			// dropped at save time.
			get { return _removed; }
			set { _removed = value; }
		}
		#endregion

		#region Protected/Public Methods
		/// <summary>
		/// Explicit interface implementation, so serialization state is only reachable through
		/// ISerializable.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Data", _data);
			info.AddValue("Hidden", _hidden);
			info.AddValue("Section", _section);
		}
		#endregion
	}
}
