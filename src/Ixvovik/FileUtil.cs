using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Ixvovik
{
	public class FileUtil
	{

		/// <summary>
		/// 文件或者文件夹是否存在
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool IsExist(String path)
		{
			return Directory.Exists(path) || File.Exists(path);
		}
		
		/// <summary>
		/// 计算一个文件的md5值
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetMD5(string path)
		{
			//判断是否存在
			if (!IsExist(path))
				return string.Empty;

			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
 
	        //创建文件
		    FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 8192);

		    md5.ComputeHash(fs);
		    fs.Close();
		    
		    //获取字节数组
		    byte[] hashByte = md5.Hash;
 
		    StringBuilder sb = new StringBuilder();
		    //格式化字节数组为字符串
		    foreach (byte b in hashByte)
		    {
		        // x2 pads each byte to two lowercase hex digits, so 10 becomes "0a".
		        sb.Append(string.Format("{0:x2}", b));
		    }
 
		    return sb.ToString();
		}

		/// <summary>
		/// 写文件
		/// </summary>
		/// <param name="file"></param>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public static void WriteFile(string file, byte[] bytes)
		{
			// FileMode.Create truncates an existing file before writing.
			FileStream fs = new FileStream(file, System.IO.FileMode.Create);

			fs.Write(bytes, 0, bytes.Length);
			fs.Flush();
            fs.Close();
		}

		/// <summary>
		/// 读文件
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static byte[] ReadFile(string file)
		{
			if (IsExist(file))
			{
				FileStream f = File.OpenRead(file);
				byte[] array = new byte[f.Length];
				f.Read(array, 0, array.Length);
				f.Close();
				return array;
			}
			return null;
		}

		/// <summary>
		/// 读文件string
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static string GetContent(string file)
		{
			return File.ReadAllText(file);
		}

		/// <summary>
		/// 获取文件大小
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static int GetSize(string file)
		{
			FileInfo fi = new FileInfo(file);
			return (int)fi.Length;
		}
		
		/// <summary>
		/// 创建文件夹
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool CreateDir(string path)
		{
			if (!IsExist(path))
				return (Directory.CreateDirectory(path) != null);

			return true;
		}

		
		/// <summary>
		/// 删除文件
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static bool DelFile(string file)
		{
			if (IsExist(file))
			{
				File.Delete(file);
			}
			return false;
		}
		
		/// <summary>
		/// 创建ab包
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static AssetBundle CreateAssetBundleFromFile(string path)
		{
			// The whole file is read into memory before the bundle is loaded.
			FileStream fs = System.IO.File.OpenRead(path);
			byte[] array = new byte[fs.Length];
			fs.Read(array, 0, array.Length);
			fs.Close();

			AssetBundle assetBundle = AssetBundle.LoadFromMemory(array);

			return assetBundle;
		}

		/// <summary>
		/// 解压文件
		/// </summary>
		/// <param name="file"></param>
		public static void Decompress(string file)
		{

			ZipFile zFile = null;
			
			try
			{
				FileStream fs = File.OpenRead(file);

				zFile = new ZipFile(fs);
				
				foreach (ZipEntry zipEntry in zFile)
				{
					if (!zipEntry.IsFile)
						continue; // Ignore directories

					String entryFileName = zipEntry.Name;
					
					// Manipulate the output filename here as desired.
					String fullZipToPath = Path.Combine(Application.persistentDataPath,entryFileName);

					// Entry names such as "../x" resolve outside the data directory, and those
					// entries are skipped.
					if (!IsInsideDir(Application.persistentDataPath, fullZipToPath))
						continue;
					
					byte[] buffer = new byte[4096]; // 4K is optimum
					Stream zipStream = zFile.GetInputStream(zipEntry);

					string directoryName = Path.GetDirectoryName(fullZipToPath);

					// 创建文件目录
					if (directoryName.Length > 0)
						Directory.CreateDirectory(directoryName);

					// Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
					// of the file, but does not waste memory.
					// The "using" will close the stream even if an exception occurs.
					using (FileStream streamWriter = File.Create(fullZipToPath))
					{
						StreamUtils.Copy(zipStream, streamWriter, buffer);
					}
				}
			}
			finally
			{
				if (zFile != null)
				{
					// zFile was built on fs. Owning the stream makes Close release the file handle
					// too.
					zFile.IsStreamOwner = true; // Makes close also shut the underlying stream
					zFile.Close(); // Ensure we release resources
				}
			}
		}

		/// <summary>
		/// Compares fully resolved paths. Appending the separator stops a sibling such as "dataX"
		/// from matching the base "data".
		/// </summary>
		private static bool IsInsideDir(string baseDir, string path)
		{
			string fullBase = Path.GetFullPath(baseDir);
			if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				fullBase += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			// Ordinal comparison is case-sensitive.
			return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
		}
	}
}
