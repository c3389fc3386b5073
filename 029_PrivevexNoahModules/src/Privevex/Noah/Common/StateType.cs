/*
 * Draft is zero and Undefined is set to -1, below the range 0 to 4.
 */
namespace Privevex.Noah.Common
{
    public enum StateType
    {
        Draft,
        Closed,
        Queued,
        Open,
        Cancelled,
        Undefined = -1,
    }
}
