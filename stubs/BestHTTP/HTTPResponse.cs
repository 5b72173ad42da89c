// Stand-in for BestHTTP's HTTPResponse: the status line of a reply and, for a streamed request,
// the body fragments received since the game last took them.
using System.Collections.Generic;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private List<byte[]> _fragments = new List<byte[]>();

        public int StatusCode { get; internal set; }

        public string Message { get; internal set; }

        /// <summary>
        /// True once the whole body has been read and handed out as fragments.
        /// </summary>
        public bool IsStreamingFinished { get; internal set; }

        /// <summary>
        /// Takes the fragments waiting, oldest first; null when there are none.
        /// </summary>
        public List<byte[]> GetStreamedFragments()
        {
            lock (_fragments)
            {
                if (_fragments.Count == 0)
                {
                    return null;
                }
                List<byte[]> taken = new List<byte[]>(_fragments);
                _fragments.Clear();
                return taken;
            }
        }

        internal void AddFragment(byte[] fragment)
        {
            lock (_fragments)
            {
                _fragments.Add(fragment);
            }
        }
    }
}
