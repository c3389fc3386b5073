using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for PatientSetup.
    /// </summary>
    public class PatientSetup
    {
		/// <summary>
		/// Setup data is keyed by patient and module, one blob per pair.
		/// </summary>
		private int patientID;
		private int moduleID;
		private byte[] setupData;

		#region properties


		/// <summary>
		/// Reads always give 0, whatever was assigned.
		/// </summary>
		public int PatientID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int ModuleID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Reads give null, not an empty array, so callers must check before taking Length.
		/// </summary>
		public byte[] SetupData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(byte[]);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		#endregion
	}
}
