namespace Ixvovik
{
	/// <summary>
	/// 对于MonoBehaviour.SendMessage的通用融合结构
	/// </summary>
	public class NTCommonData
	{
		/// <summary>
		/// 协议名
		/// </summary>
		public int _dataID;

		/// <summary>
		/// 服务器网络包ID
		/// </summary>
		public int _netID;
		/// <summary>
		/// 结构体
		/// </summary>
		public object _data;

		/// <summary>
		/// 初始化
		/// </summary>
		public NTCommonData()
		{
		}
    }
}
