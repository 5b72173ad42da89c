/*
 * Downloads one URL over HTTP with streaming, resuming from where an earlier attempt stopped. Data
 * goes into a file named fileName plus ".tmp". A Range header starts from that temp file's current
 * length. After a complete 200 or 206 response, the temp file is renamed to the real name.
 * DownloadEnd closes the stream, reports through the end delegate, clears the worker's state and
 * asks the manager to start queued work. Timeouts and fragment size come from RADownloadMgr's
 * static settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

namespace Ixvovik
{
    public class DownloadResponse
    {
        public DownLoadErrCode errCode;
        /// <summary>
        /// DownloadEnd always overwrites this default with its own text.
        /// </summary>
        public string info = "Successed";
    }

    public class RADownloader
    {
        /// <summary>
        /// Set true when a request starts and false in ResetData. The manager hands tasks only to
        /// workers where this is false.
        /// </summary>
        public bool IsDownloading = false;
        public string FullPath { get { return _fullPath; } }

        private string _url = string.Empty;
        private string _savePath = string.Empty;
        private string _fileName = string.Empty;
        private string _fullPath = string.Empty;
        private string _tempExt = ".tmp";

        private HTTPRequest _httpRequest = null;
        private Action<string, string, int, int> _progressDelegate = null;
        private Action<string, string, DownloadResponse> _endDelegate = null;
        private FileStream _tempFS = null;
        /// <summary>
        /// Number of bytes already in the temp file when the request was sent. It is added to
        /// reported progress and is reset when the server ignores the range.
        /// </summary>
        private long _fileBreakpoint = 0;

        public RADownloader()
        {

        }

        public void StartTask(string url, string savePath, string fileName,
            Action<string, string, int, int> progDelegate,
            Action<string, string, DownloadResponse> endDelegate)
        {
            // Starting a worker that is still busy fails the assertion instead of replacing its
            // request.
            Assert.Be(!IsDownloading, "RADownloader StartTask Error: it is Downloading a task, can't start another task !");

            // Rejected input is reported through DownloadEnd with InitUrlIsEmpty and never reaches
            // the network.
            if (url == null || url == string.Empty || savePath == null || savePath == string.Empty ||
                fileName == null || fileName == string.Empty)
            {
                DownloadEnd(DownLoadErrCode.InitUrlIsEmpty, "StartTask error");
                return;
            }

            _url = url;
            _savePath = savePath;
            _fileName = fileName;
            _fullPath = Path.Combine(_savePath, _fileName);
            _progressDelegate = progDelegate;
            _endDelegate = endDelegate;

            string path = Path.Combine(_savePath, _fileName);
            // The finished file from an earlier run is deleted before downloading, so File.Move
            // can later create it. The old copy is gone even if this attempt fails.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            DownloadStart();
        }

        private void DownloadStart()
        {
            IsDownloading = true;

            _httpRequest = new HTTPRequest(new Uri(_url), (request, response) =>
            {
                // StopTask nulls _httpRequest, so the Aborted callback of a stopped request is
                // ignored here. It then reports nothing and does not restart the queue.
                if (request != _httpRequest)
                {
                    return;
                }

                switch (request.State)
                {
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        // Error, timeout and abort endings keep the temp file, so the next
                        // StartTask for the same file resumes from its length.
                        string info = request.Exception != null ? request.Exception.Message : string.Empty;
                        DownloadEnd(DownLoadErrCode.Error, "errMsg:" + info);
                        break;
                    case HTTPRequestStates.ConnectionTimedOut:
                        DownloadEnd(DownLoadErrCode.ConnectTimeOut, "ConnectTimeOut");
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        Debug.Log("Downloader Is TimeOut");
                        DownloadEnd(DownLoadErrCode.TimeOut, "TimeOut");
                        break;
                    case HTTPRequestStates.Aborted:
                        Debug.Log("Downloader Is Aborted");
                        DownloadEnd(DownLoadErrCode.Abort, "Aborted");
                        break;
                    // Processing the response, streaming content to the client. Without streaming the request's State never goes to this state.
                    case HTTPRequestStates.Processing:
                        if (response != null)
                        {
                            // Fragments are written as they arrive, so an interrupted transfer
                            // still leaves resumable bytes on disk.
                            RestartTempFileIfFullResponse(response);
                            List<byte[]> fragments = response.GetStreamedFragments();
                            if (fragments != null)
                            {
                                SaveDataToTempFile(fragments);
                            }
                        }
                        break;
                    // Finished processing the request.
                    case HTTPRequestStates.Finished:
                        // 200 means the whole file and 206 means the requested range. Any other
                        // code, such as 416 for a range beyond the file, deletes the temp file so
                        // the next attempt starts from zero.
                        int statusCode = response.StatusCode;

                        //下载成功时的状态码为200全部数据从开头开始下载，206为分片下载
                        //HttpRequest.Response.StatusCode == 416 the set range is incorrectly configured or outside a file
                        if (statusCode == 200 || statusCode == 206)
                        {
                            RestartTempFileIfFullResponse(response);
                            List<byte[]> fragments = response.GetStreamedFragments();
                            if (fragments != null)
                            {
                                SaveDataToTempFile(fragments);
                            }

                            // A finished response whose stream did not complete also discards the
                            // temp file and reports Unknow.
                            if (response.IsStreamingFinished)
                            {
                                MoveTempFileToRealPath();
                                DownloadEnd(DownLoadErrCode.Success, statusCode + ":" + response.Message);
                            }
                            else
                            {
                                RemoveTempFile();
                                DownloadEnd(DownLoadErrCode.Unknow, statusCode + ":" + response.Message);
                            }
                        }
                        else
                        {
                            RemoveTempFile();
                            DownloadEnd(DownLoadErrCode.Error, statusCode + ":" + response.Message);
                        }
                        break;
                    default:
                        Debug.Log("Download ===>HTTPRequestStates:" + request.State);
                        DownloadEnd(DownLoadErrCode.Unknow, "Download ===>HTTPRequestStates:" + request.State);
                        break;
                }
            });

            _httpRequest.IsKeepAlive = false;
            // The timeout also applies while data is streaming, so a stalled transfer ends as
            // TimedOut.
            _httpRequest.EnableTimoutForStreaming = true;
            _httpRequest.ConnectTimeout = TimeSpan.FromSeconds(RADownloadMgr.connectTimeOut);
            _httpRequest.Timeout = TimeSpan.FromSeconds(RADownloadMgr.timeOut);
            _httpRequest.UseStreaming = true;
            _httpRequest.StreamFragmentSize = RADownloadMgr.minSizeToSave;
            _httpRequest.DisableCache = true;
            _httpRequest.OnProgress = (HttpRequest, downloaded, totalLength) =>
            {
                //进度回调时，进度数据加上断点续传的进度
                if (_progressDelegate != null)
                {
                    // For a range reply, the server's total is the remaining length, so the offset
                    // is added to both numbers. For example, 200000 bytes already saved and an
                    // 800000-byte reply give progress out of 1000000.
                    _progressDelegate(_url, _fullPath, (int)downloaded + (int)_fileBreakpoint, (int)totalLength + (int)_fileBreakpoint);
                }
            };

            //断点续传，这里由于两端平台的临时文件后缀为.cache会导致校验出错，故使用第三方自定义的后缀
            _fileBreakpoint = CheckAndGetTempFileDownloaded();
            // An offset of 0 requests the file from its start.
            _httpRequest.SetRangeHeader((int)_fileBreakpoint);
            _httpRequest.Send();
        }

        public void StopTask()
        {
            // The temp file and its bytes stay on disk for a later resume.
            _httpRequest.Abort();
            ResetData();
        }

        private void ResetData()
        {
            _url = string.Empty;
            _fullPath = string.Empty;
            _httpRequest = null;
            IsDownloading = false;
            _fileBreakpoint = 0;
            CloseFileStream();
        }

        private void TimeOut()
        {
            DownloadEnd(DownLoadErrCode.TimeOut, "TimeOut");
        }

        /// <summary>
        /// The stream is closed before reporting so the file handle is released. ResetData clears
        /// IsDownloading before DealQueueTask runs, so this same worker can take the next queued
        /// path.
        /// </summary>
        private void DownloadEnd(DownLoadErrCode errCode, string info)
        {
            //清理
            CloseFileStream();
            
            //返回结果
            if (_endDelegate != null)
            {
                DownloadResponse dr = new DownloadResponse();
                dr.errCode = errCode;
                dr.info = info;

                if (_endDelegate != null)
                {
                    _endDelegate(_url, _fullPath, dr);
                }
            }

            //清理数据
            ResetData();

            //启动任务队列中其他下载任务
            RADownloadMgr.Instance().DealQueueTask();
        }

        /// <summary>
        /// 开始下载之前校验已经下载的断点数据
        /// </summary>
        /// <returns>已经下载的数据大小</returns>
        private long CheckAndGetTempFileDownloaded()
        {

            // Any stream from an earlier attempt is closed before the temp file is reopened.
            CloseFileStream();

            string savePath = _savePath;
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            string path = Path.Combine(savePath, _fileName + _tempExt);
            // Append mode creates the temp file when it is missing and positions writes at its
            // end, so its length is the resume offset, or 0 for a new file.
            _tempFS = new FileStream(path, FileMode.Append);
            return _tempFS.Length;
        }

        private void SaveDataToTempFile(List<byte[]> fragments)
        {
            //忘记Open了？保险处理下。
            if (_tempFS == null)
            {
                // Reopens the temp file in append mode when no stream is open, so fragments are
                // never written to a null stream.
                CheckAndGetTempFileDownloaded();
            }

            foreach (byte[] data in fragments)
            {
                _tempFS.Write(data, 0, data.Length);
            }
        }

        private void MoveTempFileToRealPath()
        {
            CloseFileStream();

            string path = Path.Combine(_savePath, _fileName + _tempExt);
            string realPath = Path.Combine(_savePath, _fileName);

            if (!Directory.Exists(_savePath))
            {
                Directory.CreateDirectory(_savePath);
            }

            // The target was deleted in StartTask, which File.Move needs because it throws when
            // the destination already exists.
            File.Move(path, realPath);
        }

        private void CloseFileStream()
        {
            // Safe to call repeatedly, because the field is nulled after the stream closes.
            if (_tempFS != null)
            {
                _tempFS.Flush();
                _tempFS.Close();
            }
            _tempFS = null;
        }

        private void RestartTempFileIfFullResponse(HTTPResponse response)
        {
            // The server ignored the Range header and sent the whole file. For example, with 300
            // KB already saved, appending would put the full body after that partial data. The
            // temp file is therefore truncated and the offset reset to 0.
            if (response.StatusCode == 200 && _fileBreakpoint > 0)
            {
                CloseFileStream();
                _tempFS = new FileStream(Path.Combine(_savePath, _fileName + _tempExt), FileMode.Create);
                _fileBreakpoint = 0;
            }
        }

        private void RemoveTempFile()
        {
            // The stream is closed before deleting so the open handle does not block removal.
            CloseFileStream();
            
            string path = Path.Combine(_savePath, _fileName + _tempExt);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
