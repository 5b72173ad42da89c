/*
 * GetImage answers from three places in turn: the in-memory dictionary keyed by URL, then a file
 * named by the URL's MD5 in the caller's subfolder, then a RADownloadMgr download whose completion
 * reads that same file. LoadSprite alone decodes bytes and fills the dictionary, so the disk and
 * download paths both warm the memory cache. The public getters differ only in folder and
 * extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Ixvovik;

/// <summary>
/// Downloads player icons and advert images by URL through RADownloadMgr and keeps them: in
/// memory as sprites and on disk under persistentDataPath/ImageCache, so a later request answers at
/// once. Requests return a task id (0 when answered at once) that RemoveDownloadTask cancels.
/// </summary>
public class ImageCacheManager
{
	static ImageCacheManager _instance;

	public static ImageCacheManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ImageCacheManager();
			}
			return _instance;
		}
	}

	Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

	public int GetPlayerIcon(string url, Action<GetImageErrCode, Sprite> callback)
	{
		return GetImage(url, "icon", ".jpg", callback);
	}

	public int GetADVImage(string url, Action<GetImageErrCode, Sprite> callback)
	{
		return GetImage(url, "adv", ".jpg", callback);
	}

	public int GetADVImagePng(string url, Action<GetImageErrCode, Sprite> callback)
	{
		return GetImage(url, "adv", ".png", callback);
	}

	/// <summary>
	/// The callback of a removed task is never called.
	/// </summary>
	public void RemoveDownloadTask(int taskId)
	{
		RADownloadMgr.Instance().RemoveDownloadTask(taskId);
	}

	int GetImage(string url, string folder, string ext, Action<GetImageErrCode, Sprite> callback)
	{
		if (string.IsNullOrEmpty(url))
		{
			if (callback != null) callback(GetImageErrCode.fail, null);
			return 0;
		}
		Sprite sprite;
		// An entry that is present but null, as Unity reports for a destroyed sprite, falls
		// through to disk.
		if (_sprites.TryGetValue(url, out sprite) && sprite != null)
		{
			if (callback != null) callback(GetImageErrCode.success, sprite);
			return 0;
		}
		string dir = Path.Combine(Path.Combine(Application.persistentDataPath, "ImageCache"), folder);
		// The MD5 name is the same for a URL every time, so a second request finds the file the
		// first one saved.
		string fileName = Md5(url) + ext;
		string fullPath = Path.Combine(dir, fileName);
		if (File.Exists(fullPath))
		{
			sprite = LoadSprite(url, fullPath);
			if (callback != null) callback(sprite != null ? GetImageErrCode.success : GetImageErrCode.fail, sprite);
			return 0;
		}
		Directory.CreateDirectory(dir);
		return RADownloadMgr.Instance().AddDownloadTask(url, dir, fileName, null, (RADownloadTask task, DownloadResponse resp) =>
		{
			// Only a Success response is read from disk; any other code reports fail with a null
			// sprite.
			Sprite sp = resp.errCode == DownLoadErrCode.Success ? LoadSprite(url, fullPath) : null;
			if (callback != null) callback(sp != null ? GetImageErrCode.success : GetImageErrCode.fail, sp);
		});
	}

	Sprite LoadSprite(string url, string path)
	{
		byte[] bytes = FileUtil.ReadFile(path);
		if (bytes == null || bytes.Length == 0)
		{
			return null;
		}
		// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
		Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
		if (!texture.LoadImage(bytes))
		{
			return null;
		}
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		// Only a decoded sprite is cached, so an unreadable file is read again on the next
		// request.
		_sprites[url] = sprite;
		return sprite;
	}

	static string Md5(string text)
	{
		using (var md5 = System.Security.Cryptography.MD5.Create())
		{
			return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
		}
	}
}
