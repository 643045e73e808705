// Stand-in for LWF's NGUI widget UILWFObject: holds an LWFObject on a child object and, once path is set, loads that LWF
// on the next frame through the loaders it was given, then calls the load callback.
using System;
using UnityEngine;

public class UILWFObject : MonoBehaviour
{
	public float zOffset;
	public LWFObject lwfObject { get; private set; }

	string _path;
	bool _pathChanged;
	Func<string, byte[]> _dataLoader;
	Func<string, Texture2D> _textureLoader;
	Action<Texture2D> _textureUnloader;
	Action<LWFObject> _loadCallback;

	public string path
	{
		get { return _path; }
		set
		{
			_path = value;
			_pathChanged = true;
		}
	}

	void Awake()
	{
		GameObject child = new GameObject("LWFObject");
		child.transform.parent = transform;
		child.layer = gameObject.layer;
		lwfObject = child.AddComponent<LWFObject>();
	}

	public void SetDataLoader(Func<string, byte[]> dataLoader)
	{
		_dataLoader = dataLoader;
	}

	public void SetTextureLoader(Func<string, Texture2D> textureLoader)
	{
		_textureLoader = textureLoader;
	}

	public void SetTextureUnLoader(Action<Texture2D> textureUnloader)
	{
		_textureUnloader = textureUnloader;
	}

	public void SetLoadCallback(Action<LWFObject> loadCallback)
	{
		_loadCallback = loadCallback;
	}

	void Update()
	{
		if (!_pathChanged || string.IsNullOrEmpty(_path)) {
			return;
		}
		_pathChanged = false;
		lwfObject.dataLoader = _dataLoader;
		lwfObject.textureLoader = _textureLoader;
		lwfObject.textureUnloader = _textureUnloader;
		if (lwfObject.Load(_path) && _loadCallback != null) {
			_loadCallback(lwfObject);
		}
	}
}
