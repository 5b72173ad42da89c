/*
 * Connection lifecycle states; None is explicitly zero, so an unset field reads as None.
 */
namespace Ixvovik
{
    public enum ConnectState
    {
        None = 0,
        Connection,
        Success,
        Fail,
        Running,
        Close
    }
}
