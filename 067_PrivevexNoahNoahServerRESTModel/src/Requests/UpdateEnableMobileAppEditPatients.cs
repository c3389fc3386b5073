/*
 * Request body carrying a single boolean Enable flag.
 */
namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class UpdateEnableMobileAppEditPatients
    {
        public bool Enable { get; set; }
    }
}
