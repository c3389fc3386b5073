using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace NoahDataInterfacesExt {
	/// <summary>
	/// Serializable so it can travel between client and server; a configuration entry pairs a
	/// property name with its value as strings.
	/// </summary>
	[Serializable]
	public class CfgProperty {
		string m_Property;
		string m_Value;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CfgProperty(string property, string value) {
		}

		public string Property {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public string Value {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}
	}

	/// <summary>
	/// Values, Ids and LastModificationDateTime are parallel lists for one scope, so entry i of
	/// each describes the same configuration value and they should keep the same length and order.
	/// </summary>
	[Serializable]
	public class CfgScopeValues {
		string m_Scope;
		/// <summary>
		/// Each value is kept as raw bytes, so its format is left to whoever reads the scope.
		/// </summary>
		List<byte[]> m_ScopeValues;
		List<int> m_Ids;
		List<DateTime> m_LastMods;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CfgScopeValues(string scope, List<byte[]> values, List<int> ids, List<DateTime> lastMods) {
		}

		public string Scope {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public List<byte[]> Values {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public List<int> Ids {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public List<DateTime> LastModificationDateTime {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}
	}

	/// <summary>
	/// Carries one chunk of a file that is sent in several pieces; Chuncks is the total count and
	/// ChunckNo identifies this piece.
	/// </summary>
	[Serializable]
	public class SystemLevelFileValues {
		string m_FileName;
		int m_Chuncks;
		int m_ChunckNo;
		byte[] m_Chunck;
		/// <summary>
		/// The constructor parameter for the chunk number is named chuncksNo, while the matching
		/// property is ChunckNo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemLevelFileValues(string fileName, int chuncks, int chuncksNo, byte[] chunck) {
		}

		public string FileName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public int Chuncks {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return default;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public int ChunckNo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return default;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public byte[] Chunck {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}
	}
}
