/*
 * Request body carrying the user setup as a single string.
 */
namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class UpdateUserSetup
    {
        public string UserSetup { get; set; }
    }
}
