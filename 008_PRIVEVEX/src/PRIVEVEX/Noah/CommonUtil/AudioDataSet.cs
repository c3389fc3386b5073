/*
 * Serializable holder for one frequency with an optional minimum and maximum level at that
 * frequency. The constructor and the three properties read and write the three fields directly,
 * with no range checks, and the fields are hidden from the debugger so it shows only the
 * properties.
 */
namespace PRIVEVEX.Noah.CommonUtil {
	using System;
	[Serializable]
	public class AudioDataSet {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int frequency;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Nullable<int> minSPLevel;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Nullable<int> maxSPLevel;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AudioDataSet(int frequency, Nullable<int> minSPLevel, Nullable<int> maxSPLevel) {
			this.frequency = frequency;
			this.minSPLevel = minSPLevel;
			this.maxSPLevel = maxSPLevel;
		}
		public int Frequency {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return frequency;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				frequency = value;
			}
		}
		public Nullable<int> MinSPLevel {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return minSPLevel;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				minSPLevel = value;
			}
		}
		public Nullable<int> MaxSPLevel {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return maxSPLevel;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				maxSPLevel = value;
			}
		}
	}
}
