/*
 * Holds an unbound action's data as public and private byte arrays.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class GetUnBoundActionDataResult
    {
        public byte[] PublicData { get; set; }
        public byte[] PrivateData { get; set; }
    }
}
