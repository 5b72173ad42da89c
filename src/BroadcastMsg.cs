///<summary>消息数据,定义时间，播放类型和参数</summary>
public class BroadcastMsg
{
    /// <summary>
    /// 循环类型
    /// </summary>
    public BroadcastMsgType type;

    /// <summary>
    /// 提示时间 5分钟 或者 0分钟
    /// </summary>
    public int time;
    /// <summary>
    /// 固有参数
    /// </summary>
    public string param1;
    /// <summary>
    /// 固有参数
    /// </summary>
    public string param2;
    /// <summary>
    /// 固有参数
    /// </summary>
    public string param3;
}
