namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    /// <summary>The version values of the REM Standard data (attribute Version).</summary>
    public static class EnumPRIVEVEXRemStandard {
        public const string RemStandardVersion = "501";
    }
}
