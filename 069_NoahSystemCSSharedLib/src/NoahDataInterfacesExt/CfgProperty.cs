/*
 * Serializable holders for configuration data. CfgProperty pairs a property name with a value.
 * CfgScopeValues carries a scope string with three separate lists of byte arrays, integers and
 * DateTimes, plus a list of property arrays. SystemLevelFileValues carries a file name, two chunk
 * counters and a byte array. Each class only stores what it is given: every property reads or
 * writes its backing field directly, and no list or array is copied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace NoahDataInterfacesExt {
	[Serializable]
	public class CfgProperty {
		string m_Property;
		string m_Value;
		/// <summary>
		/// Stores both strings exactly as given; null is accepted for either one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CfgProperty(string property, string value) {
			m_Property = property;
			m_Value = value;
		}

		public string Property {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Property;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Property = value;
			}
		}

		public string Value {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Value = value;
			}
		}
	}

	/// <summary>
	/// The three lists are kept independently: nothing in this class ties their lengths or orders
	/// together.
	/// </summary>
	[Serializable]
	public class CfgScopeValues {
		string m_Scope;
		List<byte[]> m_ScopeValues;
		List<int> m_Ids;
		List<DateTime> m_LastMods;
		/// <summary>
		/// The scope's values read as property sets (the cloud configuration database fills it).
		/// </summary>
		public List<CfgProperty[]> scopePropertyList;

		/// <summary>
		/// Leaves every field, scopePropertyList included, null until it is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CfgScopeValues() {
		}

		/// <summary>
		/// Keeps the caller's list references, so later changes the caller makes to those lists
		/// show through Values, Ids and LastModificationDateTime. scopePropertyList is not set here
		/// and stays null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CfgScopeValues(string scope, List<byte[]> values, List<int> ids, List<DateTime> lastMods) {
			m_Scope = scope;
			m_ScopeValues = values;
			m_Ids = ids;
			m_LastMods = lastMods;
		}

		public string Scope {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Scope;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Scope = value;
			}
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, so callers that modify it change this
		/// object's contents.
		/// </summary>
		public List<byte[]> Values {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_ScopeValues;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_ScopeValues = value;
			}
		}

		public List<int> Ids {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Ids;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Ids = value;
			}
		}

		public List<DateTime> LastModificationDateTime {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_LastMods;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_LastMods = value;
			}
		}
	}

	[Serializable]
	public class SystemLevelFileValues {
		string m_FileName;
		int m_Chuncks;
		int m_ChunckNo;
		byte[] m_Chunck;
		/// <summary>
		/// Stores the four arguments unchanged, with no range check of chuncksNo against chuncks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemLevelFileValues(string fileName, int chuncks, int chuncksNo, byte[] chunck) {
			m_FileName = fileName;
			m_Chuncks = chuncks;
			m_ChunckNo = chuncksNo;
			m_Chunck = chunck;
		}

		public string FileName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_FileName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_FileName = value;
			}
		}

		public int Chuncks {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Chuncks;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Chuncks = value;
			}
		}

		public int ChunckNo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_ChunckNo;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_ChunckNo = value;
			}
		}

		public byte[] Chunck {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return m_Chunck;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				m_Chunck = value;
			}
		}
	}
}
