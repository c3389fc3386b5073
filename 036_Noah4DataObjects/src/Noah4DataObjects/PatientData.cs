using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for PatientData.
    /// </summary>
    public class PatientData
    {
        #region public variables
        /// <summary>
        /// Plain public fields, unlike the other classes, so values assigned here are kept and read
        /// back as set.
        /// </summary>
        public int PatientID;
        public int DataType;
        /// <summary>
        /// Starts as null until assigned; DataType tells how to read the bytes.
        /// </summary>
        public byte[] Data;
        #endregion
    }
}
