// Stand-in for BestHTTP's ConnectionBase, the base of the library's pooled connections. The
// stand-in's requests (HTTPRequest) run over System.Net.Http and keep no connections of their
// own, so nothing derives from it; the game's BestHTTP pieces name it in a delegate only.
namespace BestHTTP
{
    internal abstract class ConnectionBase
    {
    }
}
