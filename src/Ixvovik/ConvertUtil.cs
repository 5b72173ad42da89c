/*
 * Static helpers that format numbers as display strings, with two decimals and optionally a
 * percent sign, an explicit sign or scaling by 100.
 */
using UnityEngine;

namespace Ixvovik
{
  public class ConvertUtil
  {
		// 把传入的浮点数转换为2位小数点字符串并且带上%
	    public static string ConvertPercentString(float num, bool bSign = false)
	    {
		    if (!bSign)
		    {
			    return string.Format("{0:0.00}%", num);
		    }
		    // The positive section of the format adds a plus: 12.5 gives "+12.50%", -3 gives
		    // "-3.00%" and 0 gives "+0.00%".
		    return string.Format("{0:+0.00;-0.00}%", num);
	    }

		// 把传入的浮点数转换为2位小数点字符串。用于之前策划有说明输入的数据是0-1的浮点数，要乘以100再显示
	    public static string ConvertPercentStringMultiply100(float num, bool bSign = false)
	    {
		    if (!bSign)
		    {
			    // The input is a fraction, so 0.256 gives "25.60%".
			    return string.Format("{0:0.00}%", num * 100);
		    }
		    return string.Format("{0:+0.00;-0.00}%", num * 100);
	    }
	    
	    // 把传入的浮点数转换为2位小数点字符串
	    public static string ConvertFloatString(float num, bool bSign = false)
	    {
		    if (!bSign)
		    {
			    return string.Format("{0:0.00}", num);
		    }

		    return string.Format("{0:+0.00;-0.00}", num);
	    }

	    public static string ConvertFloatStringMultiply100(float num, bool bSign = false)
	    {
		    if (!bSign)
		    {
			    return string.Format("{0:0.00}", num*100);
		    }
		    return string.Format("{0:+0.00;-0.00}", num * 100);
	    }

	    // 直接转换为整形
	    public static string ConvertIntString(int num)
	    {
		    return string.Format("{0}", num);
	    }

	    public static string ConvertIntString(float num)
	    {
		    // The cast truncates toward zero, so 3.9 gives "3" and -3.9 gives "-3".
		    return string.Format("{0}", (int)num);
	    }
  }
}
