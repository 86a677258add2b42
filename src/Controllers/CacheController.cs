/*
 * Caches remote icon sprites in memory and as .jpg files under persistentDataPath/LocaleCache.
 * Initialized creates the folder and reloads each id listed in Prefs.CacheIds. Both request
 * methods return a cached sprite at once. Otherwise they start one download per key, and
 * concurrent requests for that key are merged into a single callback in _waitDownload. LoadIcon
 * finishes the download: it caches the sprite, saves the bytes, records the id and calls the
 * waiting callbacks.
 */
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace MainApplication.Controllers
{
	public class CacheController : UnitySingleton<CacheController>, IInitialized
	{
		private Prefs _prefs;

		private const string Jpg = ".jpg";
		private readonly string _cacheKey = "_cacheKey";
		private readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();
		/// <summary>
		/// A key is present only while its download is in flight; requests that arrive meanwhile
		/// add their callbacks here instead of downloading again.
		/// </summary>
		private readonly Dictionary<string, Action<Sprite>> _waitDownload = new Dictionary<string, Action<Sprite>>();
		public void Initialized()
		{
			_prefs = Singleton<Prefs>.Instance;
			var cachePath = Application.persistentDataPath + "/" + "LocaleCache";
			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}
			
			Loading();
		}

		private void Loading()
		{
			var cachePath = Application.persistentDataPath + "/" + "LocaleCache" + "/";
			foreach (var cacheId in _prefs.CacheIds)
			{
				try
				{
					var bytes = File.ReadAllBytes(cachePath + cacheId + Jpg);
					// The 256x256 size is only a placeholder; LoadImage resizes the texture to the
					// decoded image.
					var texture = new Texture2D(256, 256);
					texture.LoadImage(bytes);
					// Centered pivot, 10 pixels per unit, matching LoadIcon.
					var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 10.0f);
					_cache.Add(cacheId, sprite);
				}
				catch (Exception e)
				{
					// A missing or unreadable file is logged and skipped; its id stays in
					// Prefs.CacheIds.
					Debug.Log(e.Message);
				}
			}
		}

		public void LoadIconUrl(string key, string url, Action<Sprite> returnResult)
		{
			// An empty key or URL returns without calling returnResult.
			if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(key))
				return;

			if (_cache.ContainsKey(key))
			{
				if (returnResult != null)
				{
					returnResult(_cache[key]);
				}
			}
			else
			{
				if (_waitDownload.ContainsKey(key))
				{
					_waitDownload[key] += returnResult;
				}
				else
				{
					_waitDownload.Add(key, returnResult);
					StartCoroutine(LoadIcon(key, url));
				}
			}
		}

		public void LoadIconFriends(BaseSocialPlatform baseSocialPlatform, string idIcon, Action<Sprite> returnResult)
		{
			if (string.IsNullOrEmpty(idIcon))
				return;

			if (_cache.ContainsKey(idIcon))
			{
				if (returnResult != null)
				{
					returnResult(_cache[idIcon]);
				}
			}
			else
			{
				// The URL is fetched first, so the pending-download check happens inside the
				// callback. An empty URL drops the request without calling returnResult.
				baseSocialPlatform.GetUserProfilePictureUrl(idIcon,
					url =>
					{
						if (!string.IsNullOrEmpty(url))
						{
							if (_waitDownload.ContainsKey(idIcon))
							{
								_waitDownload[idIcon] += returnResult;
							}
							else
							{
								_waitDownload.Add(idIcon, returnResult);
								StartCoroutine(LoadIcon(idIcon, url));
							}
						}
					});
			}
		}

		private IEnumerator LoadIcon(string id, string url)
		{
			using var www = new WWW(url);
			yield return www;

			// A failed download gives no sprite, so nothing is cached or saved and a later request
			// tries again.
			var sprite = string.IsNullOrEmpty(www.error) ? Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 10.0f) : null;
			if (sprite == null)
			{
				if (_waitDownload.ContainsKey(id))
				{
					// On failure the waiting callbacks are discarded without being called.
					_waitDownload.Remove(id);
				}
				yield break;
			}
			
			// Guards against the id having been cached already, since Add would throw on a
			// duplicate.
			if (!_cache.ContainsKey(id))
			{
				_cache.Add(id, sprite);
			}
			Save(id, www.bytes);

			if (_waitDownload.ContainsKey(id))
			{
				// Every merged callback receives the same sprite.
				_waitDownload[id]?.Invoke(sprite);
				_waitDownload.Remove(id);
			}
		}

		private void Save(string nameSprite, byte[] bytes)
		{
			var path = new StringBuilder()
				.Append(Application.persistentDataPath)
				.Append("/LocaleCache/")
				.Append(nameSprite)
				.Append(Jpg).ToString();

			try
			{
				File.WriteAllBytes(path, bytes);

				// The list is read, extended and assigned back through the CacheIds setter. A
				// failed write skips this, so no id is recorded for a missing file.
				var cacheIds = _prefs.CacheIds;
				cacheIds.Add(nameSprite);
				_prefs.CacheIds = cacheIds;
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}
	}
}
