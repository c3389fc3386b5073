namespace Privevex.Noah.NoahServerRESTModel.Domain
{
    /// <summary>
    /// A permission a mobile app can be given; Type is the value type of the permission
    /// (0 date/time, 1 short, 2 int, 3 string).
    /// </summary>
    public class AppPermission
    {
        public int PermissionID { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public bool Required { get; set; }
        public bool Default { get; set; }
        public bool ReadOnly { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
    }
}
