/*
 * Carries a patient's comments as a raw byte blob, together with the patient's ID and an int
 * format code. No code here decodes the bytes or checks the format against them; the object only
 * stores what it is given.
 */
using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for PatientComments.
    /// </summary>
    public class PatientComments
    {
        private int patientID;
        private int format;
        private byte[] comments;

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

        public int Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return format;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                format = value;
            }
        }

        /// <summary>
        /// Null until set, not an empty array; check for null before decoding.
        /// </summary>
        public byte[] Comments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return comments;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stores the array reference itself, so later changes the caller makes to that
                // array also show through Comments.
                comments = value;
            }
        }
        #endregion
    }
}
