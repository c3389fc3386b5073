namespace PatientManagerServer
{
    /// <summary>
    /// The kind of a patient's data blob (Noah4PatientData.DataType); callers pass the number.
    /// </summary>
    public enum PatientDataTypesEnum
    {
        Image = 1
    }

    /// <summary>
    /// The format of a patient comment (Noah4PatientComment.Format): 1 is plain text (UTF-16).
    /// </summary>
    public enum ClinicalCommentFormatEnum
    {
        Text = 1
    }

    /// <summary>
    /// The gender codes of Noah4Patient.Gender (0 unknown).
    /// </summary>
    public static class PatientGenderCode
    {
        public const short GN_MALE = 1;
        public const short GN_FEMALE = 2;
    }
}
