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


		public int PatientID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return patientID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				patientID = value;
			}
		}

		public int ModuleID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return moduleID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				moduleID = value;
			}
		}

		/// <summary>
		/// Null until set, not an empty array, so callers must check before taking Length.
		/// </summary>
		public byte[] SetupData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return setupData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				setupData = value;
			}
		}
		#endregion
	}
}
