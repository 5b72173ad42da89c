/*
 * General helpers: flattening JSON into int or Hashtable maps, MD5 hex digests, hex colour
 * parsing, and conversion between Unity Vector3 and the protocol's NTVector3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Globalization;
using System.Text;

//通用工具函数,非游戏函数
public class Util
{
	/// <summary>
	/// Reads the JSON token stream and pairs consecutive non-null token values as key then value,
	/// so {"3":10,"7":20} gives {3:10, 7:20}. Property names count as values, and every value must
	/// convert to int.
	/// </summary>
	public static Dictionary<int, int> ParseJsonData(LitJson.JsonData data){
		Dictionary<int, int> dic = new Dictionary<int, int>();
		LitJson.JsonReader r = new LitJson.JsonReader(data.ToJson());		
		int key = -1;
		int value = -1;
		while(r.Read()){
			if(r.Value != null){
				if(key == -1){
					key = System.Convert.ToInt32(r.Value);
				}else if(value == -1){
					value = System.Convert.ToInt32(r.Value);
					dic.Add(key, value);
					key = -1;
					value = -1;
				}
			}
		}
		return dic;
	}

	public static Hashtable ParseJsonDataToHashTable(LitJson.JsonData data){
		Hashtable htable = new Hashtable();
		foreach(string k in data.Keys){
			htable.Add(k, data[k.ToString()]);
		}
		return htable;
	}

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two lowercase hex digits,
    /// giving 32 characters.
    /// </summary>
    public static string MD5(string strIn)
    {
        //需要加密的字符串
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] from = Encoding.GetEncoding("UTF-8").GetBytes(strIn);
        //计算MD5值
        byte[] data = md5.ComputeHash(from);
        string strOut = string.Empty;
        for (int i = 0; i < data.Length; ++i)
        {
            strOut += data[i].ToString("x2");
        }

        return strOut;
    }

	/// <summary>
	/// Accepts an optional "#" or "0x" prefix, then reads the first six hex digits as red, green
	/// and blue: "#FF8000" gives (255,128,0) with full alpha. Further digits are ignored, and fewer
	/// than six throw.
	/// </summary>
	public static Color Parse(string hexstring){
		if (hexstring.StartsWith("#")){
			hexstring = hexstring.Substring(1);
        }
		if (hexstring.StartsWith("0x")){
			hexstring = hexstring.Substring(2);
        }
		byte r = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 0xFF);
	}

	/**
	 *	@brief 将服务端的Vector3输入结构转换为客户端的Vector3
	 *	@param from 服务端的Vector3输入结构
	 *	@return 客户端的Vector3
	*/
	public static Vector3 NTVector3ToVector3(Ixvovik.Protocol.NTVector3 from)
	{
		Vector3 to = Vector3.zero;
		to.x = from.x;
		to.y = from.y;
		to.z = from.z;
		return to;
	}

	/**
	 *	@brief 将客户端的Vector3输入结构转换为服务端的Vector3
	 *	@param from 客户端的Vector3输入结构
	 *	@return 服务端的Vector3
	*/
	public static Ixvovik.Protocol.NTVector3 Vector3ToNTVector3(Vector3 from)
	{
		Ixvovik.Protocol.NTVector3 to = new Ixvovik.Protocol.NTVector3();
		to.x = from.x;
		to.y = from.y;
		to.z = from.z;
		return to;
	}

	/**
	 *	@brief 将服务端的Vector3数组转换为客户端的Vector3数组
	 *	@param from 服务端的Vector3数组
	 *	@return 客户端的Vector3数组
	*/
	public static Vector3[] NTVector3ToVector3Array(Ixvovik.Protocol.NTVector3[] from)
	{
		// Array elements start as zero vectors and are filled in place, which works because
		// Vector3 is a struct stored in the array.
		Vector3[] arr = new Vector3[from.Length];
		for (int i = 0; i < from.Length; i++)
		{
			arr[i].x = from[i].x;
			arr[i].y = from[i].y;
			arr[i].z = from[i].z;
		}
		return arr;
	}
}
