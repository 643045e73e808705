/*
 * Unity behaviour that fills its GUIText with the body of a plain HTTP GET on Start and, on each
 * left click, points jsonrpc_client at an endpoint and sets the version fields in DATAPOOL.root.
 * It implements all three callback interfaces, so jsonrpc_client's notifications reach it and
 * replace the text on error or retry.
 */
using UnityEngine;

using System.Net;
using System.IO;
using System;


public class loadandtext : MonoBehaviour, IServerResponseCallback,IServerResponseErrorCallback, IServerErrorRetryingCallback 
{
	string getcontent_url="http://203.0.113.10/svn/sample/";
	void Start()
	{
			// The GET runs synchronously here, so Start waits until the whole body arrives.
			guitext_reload_from_url();
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0)) {
			// ボタン押したらプロトコルでリロード
			guitext_reload_by_protocol1();
		}
	}
	
	void guitext_reload_from_url()
	{
		string uri=getcontent_url;
	    HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(new Uri(uri));
		
	    using (Stream respStrm = wr.GetResponse().GetResponseStream())
	    {
	        StreamReader sr = new StreamReader(respStrm);
	        string response = sr.ReadToEnd();
	        sr.Close();
	        respStrm.Close();
	        guiText.text = response;
	    }
	}
	
	void guitext_reload_by_protocol1()
	{
		// Only configures the endpoint and versions; no request is sent from here.
		jsonrpc_client.jsonrpc_url = "http://localhost/rpcjson.php";
        DATAPOOL.root.dataver = "1";
        DATAPOOL.root.appver = "1";
	}
 
	public void OnServerResponse(string json) 
	{
	}
	
	public void OnServerResponseError() 
	{
		guiText.text = "**SERVER ERROR**";
	}
	
	public void OnServerErrorRetrying() 
	{
		guiText.text = "**RETRYING**";
	}

}
