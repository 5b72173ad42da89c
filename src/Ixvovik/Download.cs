/*
 * Two enums for a task's kind and its progress; both start at Task_None, value zero, so unset
 * fields read as no task.
 */
using System.Net.Cache;
using System.Net.Sockets;
using UnityEngine;

namespace Ixvovik
{
    public enum TaskType
    {
        Task_None = 0,
        Task_Http,
    }
    public enum TaskState
    {
        Task_None = 0,
        Task_Init,
        Task_Running,
        Task_Finish,
    }
}
