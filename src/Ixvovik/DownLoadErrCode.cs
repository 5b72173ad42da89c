/*
 * Download result codes: Unknow is -1, Success 0, Error 1, and the rest count on from 2.
 */
using UnityEngine;

namespace Ixvovik
{
    public enum DownLoadErrCode
    {
        Unknow = -1,
        Success = 0,
        Error = 1,
        ConnectTimeOut,
        TimeOut,
        Abort,
        InitUrlIsEmpty,
    }
}
