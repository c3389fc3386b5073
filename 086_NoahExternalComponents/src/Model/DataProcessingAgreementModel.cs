namespace Privevex.Noah.ExternalComponents.Model
{
    /// <summary>
    /// The data-processing agreement for a country, and who accepts it.
    /// </summary>
    public class DataProcessingAgreementModel
    {
        public int DocumentVersionNumber { get; set; }
        public byte[] Document { get; set; }
        public int CountryLCID { get; set; }
        public int LanguageLCID { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
    }
}
