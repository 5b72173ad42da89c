using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprites that the UI loads by resource path, so each is loaded once. It comes from the
/// Prefabs/ImageCache prefab that GameRoot creates and lives across scenes.
/// </summary>
public class ImageCache : MonoBehaviour
{
	public static ImageCache Instance { get; private set; }

	Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Sprite GetSpriteByPath(string path)
	{
		Sprite sprite;
		if (!_sprites.TryGetValue(path, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(path);
			_sprites[path] = sprite;
		}
		return sprite;
	}
}
