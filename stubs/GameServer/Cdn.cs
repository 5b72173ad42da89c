// Stand-in for the game's CDN: a folder of its own, made at start, that the version reply lists and /cdn/ serves.
// The language packs are zips of the game's shipped language files (DynamicLangRes downloads, checks and unzips
// them); the loading background is an image drawn here (LoginManager.DownloadLoadingBgs fetches it).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>The files the CDN serves, under Dir: lang/NAME.zip and loading/NAME.</summary>
	public class Cdn : IDisposable
	{
		public readonly string Dir = Directory.CreateTempSubdirectory("gameserver-cdn").FullName;
		public readonly List<string> Loading = new List<string>();
		readonly List<string> langs = new List<string>();

		/// <summary>Zips each language file the game lists (Resources/Languages/languages.txt) and draws one loading background.</summary>
		public Cdn(string assetsDir)
		{
			// Gone with the process too (a test's server is never disposed).
			AppDomain.CurrentDomain.ProcessExit += (o, e) => Dispose();
			Directory.CreateDirectory(Path.Combine(Dir, "lang"));
			string languages = assetsDir == null ? null : Path.Combine(assetsDir, "Resources", "Languages");
			if (languages != null && File.Exists(Path.Combine(languages, "languages.txt")))
			{
				foreach (string line in File.ReadAllLines(Path.Combine(languages, "languages.txt")))
				{
					string name = line.Split(',')[0].Trim();
					string text = Path.Combine(languages, name + ".txt");
					if (name.Length == 0 || !File.Exists(text)) continue;
					using (ZipArchive zip = ZipFile.Open(Path.Combine(Dir, "lang", name + ".zip"), ZipArchiveMode.Create))
					{
						zip.CreateEntryFromFile(text, name + ".txt");
					}
					langs.Add(name);
				}
			}
			Directory.CreateDirectory(Path.Combine(Dir, "loading"));
			File.WriteAllBytes(Path.Combine(Dir, "loading", "loading_bg1.png"), Png(64, 36));
			Loading.Add("loading_bg1.png");
		}

		/// <summary>BeginUpdateDB's group: each language pack as "md5,size" (version "0": the unversioned folder),
		/// and no plot tables.</summary>
		public JsonObject LangGroup()
		{
			JsonObject data = new JsonObject();
			foreach (string name in langs)
			{
				string file = Path.Combine(Dir, "lang", name + ".zip");
				using (FileStream f = File.OpenRead(file))
				{
					data[name] = Convert.ToHexString(MD5.HashData(f)).ToLowerInvariant() + "," + new FileInfo(file).Length;
				}
			}
			return new JsonObject { ["ver"] = "0", ["data"] = data };
		}

		/// <summary>The file at a path under /cdn, or null.</summary>
		public byte[] Read(string path)
		{
			string full = Path.GetFullPath(Path.Combine(Dir, path.TrimStart('/')));
			return full.StartsWith(Dir + Path.DirectorySeparatorChar) && File.Exists(full) ? File.ReadAllBytes(full) : null;
		}

		/// <summary>A PNG of a dark vertical gradient.</summary>
		static byte[] Png(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					raw.Write(new[] { (byte)(20 + y), (byte)(30 + y), (byte)(40 + 2 * y) }, 0, 3);
				}
			}
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v)
		{
			return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(BigEndian(data.Length), 0, 4);
			png.Write(typed, 0, typed.Length);
			png.Write(BigEndian((int)Crc32(typed)), 0, 4);
		}

		static uint Crc32(byte[] bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}

		public void Dispose()
		{
			try { Directory.Delete(Dir, true); } catch (IOException) { }
		}
	}
}
