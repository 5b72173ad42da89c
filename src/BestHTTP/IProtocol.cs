/*
 * Contract for a protocol object: a closed flag and an event-handling call.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}
