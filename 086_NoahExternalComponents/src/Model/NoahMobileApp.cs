namespace Privevex.Noah.ExternalComponents.Model
{
    /// <summary>
    /// A Noah Mobile app as the configuration shows it; AccessLevel is what the user grants it.
    /// </summary>
    public class NoahMobileApp
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public bool IsServiceApp { get; set; }
        public AccessLevel AccessLevel { get; set; }
        public NoahMobilePermission[] Permissions { get; set; }
    }

    /// <summary>
    /// A permission held by a Noah Mobile app.
    /// </summary>
    public class NoahMobilePermission
    {
    }
}
