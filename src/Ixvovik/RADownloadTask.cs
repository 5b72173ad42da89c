/*
 * Holds one caller's download request, recording its URL, target location, callbacks and ID.
 * Several such requests may share one saveFullPath, and the manager notifies each of them.
 */
using System;

namespace Ixvovik
{
    public class RADownloadTask
    {
        public string url = string.Empty;
        public string savePath = string.Empty;
        public string fileName = string.Empty;
        public string saveFullPath = string.Empty;
        public Action<RADownloadTask, int, int> progressFunc = null;
        public Action<RADownloadTask, DownloadResponse> endFunc = null;
        public int taskID = 0;

        public RADownloadTask()
        {

        }
    }
}
