/*
 * Lists the states a connection can be in, Initial through Closed (values 0 to 9), and the
 * callback type that receives a recycled connection.
 */
using System.Net.Security;
using System. Threading;

namespace BestHTTP
{
    internal enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed
    }

    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
