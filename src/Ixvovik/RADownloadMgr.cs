/*
 * Runs a lazily created singleton download queue with a fixed pool of RADownloader workers. Tasks
 * are keyed by their full save path. A second request for the same path and URL joins the existing
 * entry and shares one transfer, while a different URL for that path is rejected. DealQueueTask
 * pairs queued paths with idle workers. Each worker reports progress and completion back here,
 * where the result fans out to every task on that path before the entry is dropped. A worker then
 * calls DealQueueTask again to start the next path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ixvovik
{
    public class RADownloadMgr
    {
        /// <summary>
        /// Read only in the constructor, so changing it after Instance() has run does not resize
        /// the pool.
        /// </summary>
        public static int maxDownloader = 3;
        public static float connectTimeOut = 10f;//10s
        public static float timeOut = 60f;//60s
        /// <summary>
        /// 512 * 1024 = 524288 bytes, used by RADownloader as the streamed fragment size it writes
        /// to disk.
        /// </summary>
        public static int minSizeToSave = 512 * 1024;//流式下载分片大小阀值

        private static RADownloadMgr _mgr;
        /// <summary>
        /// Pre-incremented before use, so the first task ID is 1. Since -1 signals rejection, a
        /// valid ID is always positive.
        /// </summary>
        private static int _uniqueTaskID = 0;

        //currently not a queue use simple list instead
        private List<string> _taskIndexQueue;//task full path
        /// <summary>
        /// Maps each full save path to every task sharing it, and the first task's URL is the one
        /// downloaded. _taskIndexQueue holds paths still waiting in arrival order. It can keep
        /// paths whose entry was removed, and GetRADownLoadTaskWithFirst discards those.
        /// </summary>
        private Dictionary<string, List<RADownloadTask>> _taskDic;
        private List<RADownloader> _downloaderPool;

        RADownloadMgr()
        {
            _taskIndexQueue = new List<string>();
            _taskDic = new Dictionary<string, List<RADownloadTask>>();
            _downloaderPool = new List<RADownloader>();

            for (int i = 0; i < maxDownloader; ++i)
            {
                RADownloader dl = new RADownloader();
                _downloaderPool.Add(dl);
            }
        }

        public static RADownloadMgr Instance()
        {
            if (_mgr == null)
            {
                _mgr = new RADownloadMgr();
            }

            return _mgr;
        }

        public int AddDownloadTask(string url, string savePath, string fileName, Action<RADownloadTask, int, int> progressFunc, Action<RADownloadTask, DownloadResponse> endFunc)
        {
            string fullPath = Path.Combine(savePath, fileName);

            //如果存在相同的文件下载但url不一样则打印错误并返回-1
            if (_taskDic.ContainsKey(fullPath))
            {
                // Only the first task's URL is compared. Any task with the same path and URL is
                // later accepted as a sharer.
                List<RADownloadTask> tasks = _taskDic[fullPath];
                if (tasks.Count > 0)
                {
                    RADownloadTask t = tasks[0];
                    if (t.url != url)
                    {
                        Debug.LogError(string.Format("url different savePath same, url={0} fullPath={1}", url, fullPath));
                        return -1;
                    }
                }
            }

            ++_uniqueTaskID;
            RADownloadTask task = new RADownloadTask();
            task.url = url;
            task.savePath = savePath;
            task.fileName = fileName;
            task.progressFunc = progressFunc;
            task.endFunc = endFunc;
            task.taskID = _uniqueTaskID;
            task.saveFullPath = fullPath;

            //如果已经有相同的下载任务，则直接添加到相应的完成回调列表中
            if (_taskDic.ContainsKey(task.saveFullPath))
            {
                // The path is already queued or downloading, so the new task is not queued again.
                // It only receives the same callbacks.
                _taskDic[task.saveFullPath].Add(task);
            }
            else
            {
                //否则添加到不重复的任务列表中，并且添加到等待下载的队列中
                List<RADownloadTask> list = new List<RADownloadTask>();
                list.Add(task);
                _taskDic.Add(task.saveFullPath, list);
                _taskIndexQueue.Add(task.saveFullPath);
            }

            // Tries to start work at once, which only succeeds while a pooled worker is idle.
            DealQueueTask();

            return task.taskID;
        }

        /// <summary>
        /// 移除一个task，如果已经存在相同的url并且正在下载，
        /// 则只会通知最后一个传入的回调，并不会对其他的taskID进行任何操作
        /// </summary>
        public void RemoveDownloadTask(int taskID)
        {
            // Negative IDs, such as the -1 returned on rejection, are ignored.
            if (taskID < 0)
            {
                return;
            }

            // Keys are collected here and removed after the loop because changing a Dictionary
            // while enumerating it throws.
            List<string> keyRemoveList = new List<string>();
            foreach (var tasks in _taskDic)
            {
                List<RADownloadTask> list = tasks.Value;
                for (int i = 0; i < list.Count; ++i)
                {
                    RADownloadTask t = list[i];
                    if (t.taskID != taskID)
                    {
                        continue;
                    }

                    // With other tasks on the same path, only this task stops getting callbacks
                    // and the shared download continues.
                    if (list.Count > 1)
                    {
                        list.Remove(t);
                        return;
                    }
                    else
                    {
                        // A sole task that is still queued is taken out of the queue and its key
                        // is removed after the loop, so it is never downloaded.
                        _taskIndexQueue.Remove(t.saveFullPath);
                        keyRemoveList.Add(t.saveFullPath);
                        for (int k = 0; k < _downloaderPool.Count; k++)
                        {
                            RADownloader dl = _downloaderPool[k];
                            // Only a file that is already downloading is stopped.
                            if (dl.IsDownloading && t.saveFullPath == dl.FullPath)
                            {
                                // StopTask resets the worker without calling the end delegate, so
                                // no task on this path is told the download ended.
                                dl.StopTask();
                                keyRemoveList.Add(t.saveFullPath);
                                // The stopped worker is idle again, so queued paths can use it.
                                // The path was already taken off the queue above, so it is not
                                // picked up again.
                                DealQueueTask();
                                break;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < keyRemoveList.Count; i++)
            {
                _taskDic.Remove(keyRemoveList[i]);
            }
        }

        /// <summary>
        /// 从_taskIndexQueue取出一个fullpath,通过_taskDic查找并启动一个下载
        /// </summary>
        public void DealQueueTask()
        {
            // Runs until the queue is empty or every worker is busy. Starting one worker per
            // queued path in order.
            RADownloadTask nextTask = GetRADownLoadTaskWithFirst();
            RADownloader dl = GetRADownloader();
            while (nextTask != null && dl != null)
            {
                // Only the first task's URL and file name are used. The progress and end callbacks
                // look tasks up by path, so every sharer is notified.
                dl.StartTask(nextTask.url, nextTask.savePath, nextTask.fileName, OnProgressCallback, OnEndCallback);
                // GetRADownLoadTaskWithFirst leaves the valid path at index 0, so this removes
                // exactly the path just started.
                _taskIndexQueue.RemoveAt(0); // dq
                nextTask = GetRADownLoadTaskWithFirst();
                dl = GetRADownloader();
            }
        }

        private RADownloader GetRADownloader()
        {
            // Returns the first idle worker in pool order, or null when all are busy.
            for (int i = 0; i < _downloaderPool.Count; ++i)
            {
                RADownloader dl = _downloaderPool[i];
                if (!dl.IsDownloading)
                {
                    return dl;
                }
            }

            return null;
        }

        private RADownloadTask GetRADownLoadTaskWithFirst()
        {
            if (_taskIndexQueue.Count <= 0)
            {
                return null;
            }

            string key = _taskIndexQueue[0];
            bool contain = _taskDic.ContainsKey(key);
            // Drops queue heads whose entry has been removed until it finds a live path or the
            // queue runs dry.
            while (!contain)
            {
                _taskIndexQueue.RemoveAt(0);
                if (_taskIndexQueue.Count <= 0)
                {
                    return null;
                }
                key = _taskIndexQueue[0];
                contain = _taskDic.ContainsKey(key);
            }

            List<RADownloadTask> list = _taskDic[key];
            if (list.Count <= 0)
            {
                return null;
            }

            // The path stays at the head of the queue. The caller dequeues it only after starting
            // the worker.
            return list[0];
        }

        private void OnProgressCallback(string url, string saveFullPath, int current, int total)
        {
            // A path removed through RemoveDownloadTask no longer has an entry, so its late
            // progress reaches no one.
            if (_taskDic.ContainsKey(saveFullPath))
            {
                List<RADownloadTask> list = _taskDic[saveFullPath];
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].progressFunc != null)
                    {
                        list[i].progressFunc(list[i], current, total);
                    }
                }
            }
        }

        private void OnEndCallback(string url, string saveFullPath, DownloadResponse dr)
        {
            if (_taskDic.ContainsKey(saveFullPath))
            {
                List<RADownloadTask> list = _taskDic[saveFullPath];
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].endFunc != null)
                    {
                        list[i].endFunc(list[i], dr);
                    }
                }

                // The entry is removed after every callback has run. A later AddDownloadTask for
                // the same path then starts a fresh entry and queues it again.
                _taskDic.Remove(saveFullPath);
            }
        }


    }
}
