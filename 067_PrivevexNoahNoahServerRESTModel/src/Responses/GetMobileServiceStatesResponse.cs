/*
 * Reports, with two flags, whether the internet and local services are running.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class GetMobileServiceStatesResponse
    {
        public bool InternetServiceRunning { get; set; }
        public bool LocalServiceRunning { get; set; }
    }
}
