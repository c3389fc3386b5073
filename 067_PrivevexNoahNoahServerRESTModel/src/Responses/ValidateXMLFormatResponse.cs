/*
 * Carries a success flag and a message text from XML format validation.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class ValidateXMLFormatResponse
    {
        public bool Success { get; set; }
        public string ValidationMessage { get; set; }
    }
}
