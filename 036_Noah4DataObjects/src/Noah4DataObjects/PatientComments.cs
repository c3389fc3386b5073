using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for PatientComments.
    /// </summary>
    public class PatientComments
    {
        /// <summary>
        /// Comment text is kept as raw bytes, with Format beside it telling how to read them.
        /// </summary>
        private int patientID;
        private int format;
        private byte[] comments;

        #region properties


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

        /// <summary>
        /// Reads give 0 on every call, so all comments look like the same format.
        /// </summary>
        public int Format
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
        /// Reads give null, not an empty array; check for null before decoding.
        /// </summary>
        public byte[] Comments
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
