/*
 * Request body with a single host name, marked Required for data-annotation validation.
 */
namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class AddNameToRemoteHostRequest
    {
        [System.ComponentModel.DataAnnotations.Required]
        public string HostName { get; set; }
    }
}
