/*
 * Lists five return kinds with fixed integer values 0 through 4.
 */
namespace AppDomain.Controls
{
    public enum ReturnType
    {
        Go = 0,
        Next = 1,
        Done = 2,
        Send = 3,
        Search = 4
    }
}
