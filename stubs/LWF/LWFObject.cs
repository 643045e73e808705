// Stand-in for LWF's LWFObject component: loads an LWF through the data and texture loaders it is given, runs it one
// frame per engine frame and calls the movie and event handlers set on it. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using LWF.UnityRenderer;

public class LWFObject : MonoBehaviour
{
	static Func<string, byte[]> _sharedDataLoader;
	static Func<string, Texture2D> _sharedTextureLoader;
	static Action<Texture2D> _sharedTextureUnloader;

	internal Func<string, byte[]> dataLoader;
	internal Func<string, Texture2D> textureLoader;
	internal Action<Texture2D> textureUnloader;

	public LWF.LWF lwf { get; private set; }
	public Vector2 scale = new Vector2(1f, 1f);

	string _path;
	readonly List<string> _cacheKeys = new List<string>();
	readonly List<MovieHandlers> _movieHandlers = new List<MovieHandlers>();
	readonly List<KeyValuePair<string, LWF.MovieEventHandler>> _movieLoadHandlers = new List<KeyValuePair<string, LWF.MovieEventHandler>>();
	readonly List<Action<LWF.LWF>> _pendingEventHandlers = new List<Action<LWF.LWF>>();
	readonly Dictionary<string, LWFObject> _attached = new Dictionary<string, LWFObject>();

	class MovieHandlers
	{
		public string instanceName;
		public LWF.MovieEventHandler load, postLoad, unload, enterFrame;
		public bool loaded, postLoaded;
	}

	// The loaders every LWFObject uses unless it was given its own.
	public static void SetLoader(Func<string, byte[]> lwfDataLoader = null, Func<string, Texture2D> textureLoader = null, Action<Texture2D> textureUnloader = null)
	{
		_sharedDataLoader = lwfDataLoader;
		_sharedTextureLoader = textureLoader;
		_sharedTextureUnloader = textureUnloader;
	}

	// Loads the LWF named path; false when the loader has no data for it.
	public bool Load(string path, string texturePrefix = "", string fontPrefix = "", float zOffset = 0f, float zRate = 1f, int renderQueueOffset = 0, Camera camera = null, bool autoUpdate = true, bool useAdditionalColor = false, Action<LWFObject> lwfLoadCallback = null)
	{
		Func<string, byte[]> loadData = dataLoader ?? _sharedDataLoader;
		byte[] data = loadData != null ? loadData(path) : null;
		if (data == null) {
			Debug.LogWarning("LWFObject.Load: no data for " + path);
			return false;
		}
		_path = path;
		lwf = new LWF.LWF(path, data);
		Func<string, Texture2D> loadTexture = textureLoader ?? _sharedTextureLoader;
		foreach (string texture in lwf.textures) {
			Texture2D loaded = loadTexture != null ? loadTexture(texturePrefix + texture) : null;
			string key = path + "/" + texture;
			ResourceCache.SharedInstance().textureCache[key] = new CacheItem<TextureContext>(new TextureContext(loaded));
			_cacheKeys.Add(key);
		}
		foreach (Action<LWF.LWF> apply in _pendingEventHandlers) {
			apply(lwf);
		}
		_pendingEventHandlers.Clear();
		foreach (MovieHandlers handlers in _movieHandlers.ToArray()) {
			RunLoad(handlers);
		}
		foreach (KeyValuePair<string, LWF.MovieEventHandler> pair in _movieLoadHandlers.ToArray()) {
			pair.Value(lwf.SearchMovieInstance(pair.Key));
		}
		_movieLoadHandlers.Clear();
		if (lwfLoadCallback != null) {
			lwfLoadCallback(this);
		}
		return true;
	}

	public void SetMovieEventHandler(string instanceName, LWF.MovieEventHandler load = null, LWF.MovieEventHandler postLoad = null, LWF.MovieEventHandler unload = null, LWF.MovieEventHandler enterFrame = null, LWF.MovieEventHandler update = null, LWF.MovieEventHandler render = null, LWF.MovieEventHandler postUpdate = null)
	{
		MovieHandlers handlers = new MovieHandlers();
		handlers.instanceName = instanceName;
		handlers.load = load;
		handlers.postLoad = postLoad;
		handlers.unload = unload;
		handlers.enterFrame = enterFrame ?? update;
		_movieHandlers.Add(handlers);
		if (lwf != null) {
			RunLoad(handlers);
		}
	}

	// Calls handler with the named movie once the LWF is loaded (at once if it is), or with null when it has none.
	public void AddMovieLoadHandler(string instanceName, LWF.MovieEventHandler handler, bool immortal = false)
	{
		if (lwf != null) {
			handler(lwf.SearchMovieInstance(instanceName));
		} else {
			_movieLoadHandlers.Add(new KeyValuePair<string, LWF.MovieEventHandler>(instanceName, handler));
		}
	}

	public void SetEventHandler(string eventName, LWF.EventHandler eventHandler, string instanceName = null)
	{
		if (lwf != null) {
			lwf.SetEventHandler(eventName, eventHandler, instanceName);
		} else {
			_pendingEventHandlers.Add(l => l.SetEventHandler(eventName, eventHandler, instanceName));
		}
	}

	// Places another LWFObject's LWF in the movie attachName of this one; the attached LWF keeps running on its own.
	public void AttachLWF(string attachName, LWFObject attachLWFObject, string attachLWFName, int attachDepth = -1, bool reorder = false)
	{
		_attached[attachLWFName] = attachLWFObject;
	}

	public void ScaleTo(float x, float y)
	{
		scale = new Vector2(x, y);
	}

	public void SetColorTransform(LWF.ColorTransform colorTransform)
	{
	}

	void RunLoad(MovieHandlers handlers)
	{
		if (handlers.loaded) {
			return;
		}
		LWF.Movie movie = lwf.SearchMovieInstance(handlers.instanceName);
		if (movie == null) {
			return;
		}
		handlers.loaded = true;
		if (handlers.load != null) {
			handlers.load(movie);
		}
	}

	void Update()
	{
		if (lwf == null) {
			return;
		}
		// postLoad handlers run on the first frame after both the LWF and the handler are there.
		foreach (MovieHandlers handlers in _movieHandlers.ToArray()) {
			if (handlers.loaded && !handlers.postLoaded) {
				handlers.postLoaded = true;
				if (handlers.postLoad != null) {
					handlers.postLoad(lwf.SearchMovieInstance(handlers.instanceName));
				}
			}
		}
		lwf.Exec();
		foreach (MovieHandlers handlers in _movieHandlers.ToArray()) {
			if (handlers.loaded && handlers.enterFrame != null) {
				handlers.enterFrame(lwf.SearchMovieInstance(handlers.instanceName));
			}
		}
	}

	void OnDestroy()
	{
		if (lwf == null) {
			return;
		}
		foreach (MovieHandlers handlers in _movieHandlers) {
			if (handlers.loaded && handlers.unload != null) {
				handlers.unload(lwf.SearchMovieInstance(handlers.instanceName));
			}
		}
		Action<Texture2D> unloadTexture = textureUnloader ?? _sharedTextureUnloader;
		foreach (string key in _cacheKeys) {
			CacheItem<TextureContext> item;
			if (ResourceCache.SharedInstance().textureCache.TryGetValue(key, out item)) {
				ResourceCache.SharedInstance().textureCache.Remove(key);
				Texture2D texture = item.Entity().material.mainTexture as Texture2D;
				if (unloadTexture != null && texture != null) {
					unloadTexture(texture);
				}
			}
		}
		_cacheKeys.Clear();
		lwf = null;
	}
}
