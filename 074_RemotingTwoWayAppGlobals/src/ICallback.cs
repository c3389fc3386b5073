/*
 * Contract for receiving a status string through one callback method.
 */
namespace RemotingTwoWay.App.Globals
{
    public interface ICallback
    {
        void Callback(string status);
    }
}
