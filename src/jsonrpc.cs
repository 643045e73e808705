/*
 * Sends JSON-RPC style requests over HTTP POST and merges the "result" member of each response
 * into the object tree under DATAPOOL.root by reflection. The four-argument request keeps the
 * method, params and callback in static retry fields, builds an id/method/params dictionary, and
 * send runs requestimpl on a thread created by VGThread. requestimpl posts the UTF-8 JSON and
 * retries on WebException with a five-second pause. It then walks the result through DataMapper,
 * FieldMapper, KVMMapper, ArrayMapper and GetValueAsAnyTypes, and finally notifies the callback by
 * SendMessage through UnityTask.Exec. loadStaticData and loadDataPool fill the same pool from JSON
 * already in hand, and networkRetryForError resends whatever request was stored last.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using EvvaVo;


public sealed class jsonrpc_client {
	/// <summary>
	/// Attempts added on top of the user retry count: requestimpl stops once the counter reaches
	/// _userRetryNum + 3, so each requestimpl makes three attempts.
	/// </summary>
	private const int _AUTO_RETRY_NUM = 3;
	
	/// <summary>
	/// Shared by all instances; request and networkRetryForError set it just before sending, and
	/// requestimpl reads it as the first ?retry= value.
	/// </summary>
	private static int _userRetryNum = 0;
	
    /// <summary>
    /// Endpoint for every request; both request overloads refuse to send while it is null.
    /// </summary>
    public static string jsonrpc_url = null;
    private IDictionary<string, object> _param;
    private MonoBehaviour _origcallback;
	
	/// <summary>
	/// Copy of the last request made through the four-argument request, replayed unchanged by
	/// networkRetryForError.
	/// </summary>
	private static int _retrynumber;
	private static string _retrymethod;
	private static object _retryparams;
	private static MonoBehaviour _retrycallback;

    
    /// <summary>
    /// The callback only receives messages for the callback interfaces it implements, because each
    /// raise_callback_* method checks with "is" before SendMessage.
    /// </summary>
    private jsonrpc_client(IDictionary<string, object> param, MonoBehaviour callback)
    {
        _param = param;
        _origcallback = callback;
    }

    /// <summary>
    /// A null callback fails every "is" check in the raise_callback_* methods, so instances built
    /// this way never notify anyone.
    /// </summary>
    private jsonrpc_client(IDictionary<string, object> param)
    {
        _param = param;
        _origcallback = null;
    }
	
	private static int currentnumber = 0;
	private static object sem=new object();
	/// <summary>
	/// Each read bumps the shared counter under sem and returns it, so the first id handed out is
	/// 1.
	/// </summary>
	public static int nextnumber {
		get {
			lock(sem) {
				currentnumber++;
			}
			return currentnumber;
		}
	}
    
    
	// ========== 通信系 ==========
	/// <summary>
	/// 通信しなおし
	/// </summary>
	/// <param name="userRetryNum">User retry number.</param>
	public static void networkRetryForError(int userRetryNum){
		
		// The replay reuses the stored id, method, params and callback, so the server sees the
		// same call again; only the starting retry counter changes. If request was never called,
		// the id is 0 and the method is null.
		_userRetryNum = userRetryNum;
		
		IDictionary<string, object> obj = null;
		
        obj = new Dictionary<string, object>();
        obj.Add("id", _retrynumber);
        obj.Add("method", _retrymethod);
        obj.Add("params", _retryparams);
		
		new jsonrpc_client(obj, _retrycallback).send();

	}
	
	/// <summary>
	/// サーバに要求を送る
	/// </summary>
	/// <param name="server_method_name">Server_method_name.</param>
	/// <param name="data1">Data1.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="userRetryNum">通信失敗時などのユーザリトライ回数 Default = 0.</param>
    public static void request(string server_method_name, object data1, MonoBehaviour callback,int userRetryNum = 0)
    {
        // Only the empty string is rejected here; a null method name passes this check.
        if (server_method_name == string.Empty)
		{
            return;
        }

        IDictionary<string, object> obj = null;

        // Without a URL, a callback implementing IServerResponseErrorCallback gets the error at
        // once on the calling thread; any other callback, null included, makes this throw instead.
        if (jsonrpc_url == null)
		{
            if (callback is IServerResponseErrorCallback)
			{
                callback.SendMessage("OnServerResponseError");
            } 
			else 
			{
                throw new Exception("jsonrpc_url is null");
            }
            return;
        }
		
		// These statics must be filled before send, because networkRetryForError rebuilds the
		// request from them rather than from the dictionary.
		_userRetryNum = userRetryNum;
		
		_retrynumber = nextnumber;
		_retrymethod = server_method_name;
		_retryparams = data1;
		_retrycallback = callback;
		
        obj = new Dictionary<string, object>();
        // The stored number is used as the id so that a replay keeps the same id.
        obj.Add("id", _retrynumber);
		
        obj.Add("method", _retrymethod);
        obj.Add("params", _retryparams);
		
        new jsonrpc_client(obj, _retrycallback).send();
		
    }

    /// <summary>
    /// Runs requestimpl on the calling thread, so the caller blocks through every attempt and
    /// sleep; with no callback, success and failure are both silent, and a null URL just returns.
    /// </summary>
    public static void request(string server_method_name, object data1)
    {
        if (server_method_name == string.Empty)
		{
            return;
        }

        IDictionary<string, object> obj = null;

        if (jsonrpc_url == null)
		{
            return;
        }
		
        obj = new Dictionary<string, object>();
        obj.Add("id", nextnumber);
		
        obj.Add("method", server_method_name);
        obj.Add("params", data1);
        new jsonrpc_client(obj).requestimpl();
    }


    /// <summary>
    /// The worker logs an exception through Debug.LogException and then rethrows it on that worker
    /// thread, not to the caller of send.
    /// </summary>
    public void send()
    {
        VGThread.CreateThread(new Action(() => {
            try
            {
                requestimpl();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                throw;
            }
        }));
    }

    /// <summary>
    /// Attempt count example: with _userRetryNum 0, retry runs 0, 1, 2 and the limit is 3; two
    /// failures raise the retry callback, the third raises the error callback and returns without
    /// mapping. With 1, retry runs 1, 2, 3 against a limit of 4, again three attempts. Only
    /// WebException is caught; any other exception leaves the loop.
    /// </summary>
    private void requestimpl()
    {
        // Serialized once, so every attempt posts identical bytes.
        string jsonString = JsonMapper.ToJson(_param);
        byte[] json = System.Text.Encoding.UTF8.GetBytes(jsonString);



		int retry_num = _userRetryNum;
		
		int limit_retry_num = _userRetryNum+_AUTO_RETRY_NUM;
		
        string response = null;
        while (true)
        {
            try
            {
				
				// The attempt counter goes into the query string, so each attempt of the same id
				// carries a different ?retry= value.
				string queryurl=jsonrpc_url+"?retry="+retry_num;
                HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(new Uri(queryurl));
				// The timeout is in milliseconds; when it expires, .NET throws WebException, which
				// lands in the retry branch.
				wr.Timeout = 10000;
				
                wr.Method = "POST";
                wr.ContentType = "application/x-json";
                wr.ContentLength = json.Length;
    
                using (Stream requestStream = wr.GetRequestStream())
                {
                    requestStream.Write(json, 0, json.Length);
                    requestStream.Close();
                }
    
                // GetResponse also throws WebException for HTTP error statuses, so those are
                // retried just like network failures.
                using (Stream respStrm = wr.GetResponse().GetResponseStream())
                {
    
                    StreamReader sr = new StreamReader(respStrm);
                    response = sr.ReadToEnd();
                    sr.Close();
                    respStrm.Close();
                }
    
    
                break;

            }
            catch (System.Net.WebException)
            {
                retry_num++;
                if (retry_num < limit_retry_num)
				{
					raise_callback_retry();
					// Blocks the worker thread, not the caller, for five seconds between attempts.
					System.Threading.Thread.Sleep(5000);
                }
				else
				{
					raise_callback_error();
					return;
				}
            }
        }

        // Forced full collections and finalizers run before and after the parse and map step.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // The response must be a JSON object with a "result" member. Its keys are merged into
        // DATAPOOL.root, and objects already in the pool are updated in place rather than
        // replaced.
        JsonData jdata = JsonMapper.ToObject(response);
        DataMapper(jdata["result"], DATAPOOL.root);

        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // Queued only after the pool has been updated, so the handler already sees the mapped data
        // alongside the raw string.
        raise_callback_complete(response);


    }

    /// <summary>
    /// Uses LitJson's typed mapping into DecodeStaticData, so JSON names must match the
    /// StaticDataTables fields. Most tables are assigned as plain arrays. Seven are rebuilt into
    /// fresh kvm dictionaries keyed by each row's ID, which drops earlier contents.
    /// </summary>
    public static void loadStaticData(string staticdatajson)
    {
        DecodeStaticData r = JsonMapper.ToObject<DecodeStaticData>(staticdatajson);

        DATAPOOL.root.dataver = r.result.dataver;

        DATAPOOL.root.sd_gacha = r.result.sd_gacha;
        DATAPOOL.root.sd_expchara = r.result.sd_expchara;
        DATAPOOL.root.sd_result_code = r.result.sd_result_code;
        DATAPOOL.root.sd_skill = r.result.sd_skill;
        DATAPOOL.root.sd_skillfix = r.result.sd_skillfix;				
        DATAPOOL.root.sd_dungeon = r.result.sd_dungeon;
        DATAPOOL.root.sd_expplayer = r.result.sd_expplayer;				
        DATAPOOL.root.sd_shop = r.result.sd_shop;
        DATAPOOL.root.sd_localNotification = r.result.sd_localNotification;
        DATAPOOL.root.sd_battlegauge = r.result.sd_battlegauge;
        DATAPOOL.root.sd_dungeonobject_text = r.result.sd_dungeonobject_text;
        DATAPOOL.root.sd_SkillEffectPrefab = r.result.sd_SkillEffectPrefab;
        DATAPOOL.root.sd_building = r.result.sd_building;
        DATAPOOL.root.sd_buildingupmessage = r.result.sd_buildingupmessage;
        DATAPOOL.root.sd_crystal = r.result.sd_crystal;
        DATAPOOL.root.sd_tutorialcharaselect = r.result.sd_tutorialcharaselect;
        DATAPOOL.root.sd_clientText = r.result.sd_clientText;
        DATAPOOL.root.sd_tips = r.result.sd_tips;
        DATAPOOL.root.sd_charatype = r.result.sd_charatype;
        DATAPOOL.root.sd_battleAttackPattern = r.result.sd_battleAttackPattern;
        DATAPOOL.root.sd_item2endless = r.result.sd_item2endless;
        DATAPOOL.root.sd_mission = r.result.sd_mission;
        DATAPOOL.root.sd_exchange = r.result.sd_exchange;

        // Uses the indexer through SetValue, so when two rows share an ID the later row wins.
        DATAPOOL.root.sd_chara = new statickvm.kvm_chara();
        int len_chara = r.result.sd_chara.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_chara.SetValue(r.result.sd_chara[idx].ID, r.result.sd_chara[idx]);
        }
        DATAPOOL.root.sd_enemy = new statickvm.kvm_enemy();
        len_chara = r.result.sd_enemy.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_enemy.SetValue(r.result.sd_enemy[idx].ID, r.result.sd_enemy[idx]);
        }
        DATAPOOL.root.sd_item = new statickvm.kvm_item();
        len_chara = r.result.sd_item.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_item.SetValue(r.result.sd_item[idx].ID, r.result.sd_item[idx]);
        }
        DATAPOOL.root.sd_weapon = new statickvm.kvm_weapon();
        len_chara = r.result.sd_weapon.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_weapon.SetValue(r.result.sd_weapon[idx].ID, r.result.sd_weapon[idx]);
        }
        DATAPOOL.root.sd_buff = new statickvm.kvm_buff();
        len_chara = r.result.sd_buff.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_buff.SetValue(r.result.sd_buff[idx].ID, r.result.sd_buff[idx]);
        }

        DATAPOOL.root.sd_itemmix = new statickvm.kvm_itemmix();
        len_chara = r.result.sd_itemmix.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_itemmix.SetValue(r.result.sd_itemmix[idx].ID, r.result.sd_itemmix[idx]);
        }

        DATAPOOL.root.sd_buffResistance = new statickvm.kvm_buffResistance();
        len_chara = r.result.sd_buffResistance.Length;
        for (int idx = 0; idx < len_chara; idx++)
        {
            DATAPOOL.root.sd_buffResistance.SetValue(r.result.sd_buffResistance[idx].ID, r.result.sd_buffResistance[idx]);
        }


        r = null;
    }

    /// <summary>
    /// Only the "result" member is mapped; the rest of the response is ignored.
    /// </summary>
    public static void loadDataPool(string json_response_str)
    {
        JsonData jsonData = JsonMapper.ToObject(json_response_str);
        loadDataPool(jsonData["result"]);
    }

    public static void loadDataPool(IJsonWrapper data)
    {

        // A throwaway instance with no params or callback, made only to reach the instance mapping
        // methods.
        new jsonrpc_client(null).DataMapper(data, DATAPOOL.root);

    }

    /// <summary>
    /// The SendMessage call is handed to UnityTask.Exec instead of being made directly on the
    /// request thread.
    /// </summary>
    void raise_callback_complete(string json_response_str)
    {
        if (_origcallback is IServerResponseCallback)
        {
			UnityTask.Exec(delegate() {
				_origcallback.SendMessage("OnServerResponse", json_response_str);
			});
        }
    }

    void raise_callback_retry()
    {
        if (_origcallback is IServerErrorRetryingCallback)
        {
			UnityTask.Exec(delegate() {
            	_origcallback.SendMessage("OnServerErrorRetrying");
			});
        }
    }

    void raise_callback_error()
    {
        if (_origcallback is IServerResponseErrorCallback)
        {
			UnityTask.Exec(delegate() {
            	_origcallback.SendMessage("OnServerResponseError");
			});
        }
    }

    /// <summary>
    /// src is cast to IDictionary, so it must be a JSON object. Each key is matched to a public
    /// field of the same name on dst's runtime type. Keys starting with '*' or '_' are skipped, and
    /// keys with no matching field are ignored.
    /// </summary>
    void DataMapper(IJsonWrapper src, IDataPool dst)
    {
        ICollection keys = ((IDictionary)src).Keys;

        foreach (string skey in keys)
        {
            if (skey[0] == '*' || skey[0] == '_')
            {
                continue;
            }

            IJsonWrapper srcdata = ((IDictionary)src)[skey] as IJsonWrapper;
            FieldInfo dst_key1_info = dst.GetType().GetField(skey);


            if (dst_key1_info == null) continue;

            // An exception for one field is swallowed, so the remaining keys are still mapped.
            try
            {
                FieldMapper(dst_key1_info, srcdata, dst);
            }
            catch (Exception)
            {
                // 開発用の検出　全体の動作を止めないようにする
            }
        }
    }

    /// <summary>
    /// Branch order matters: an IKVMAccess container first, then a non-array IDataPool object, then
    /// any array, and everything else as a scalar through GetValueAsAnyTypes.
    /// </summary>
    void FieldMapper(FieldInfo dst_key1_info, IJsonWrapper src_key1_jsondata, IDataPool dst)
    {
        // The interface is looked up by its full name string, so the check depends on that exact
        // name.
        if (dst_key1_info.FieldType.GetInterface("EVVELIA.IKVMAccess") != null)
        {
            object ivalue = dst_key1_info.GetValue(dst);

            object kvm_mod = null;

            if (ivalue == null)
            {

                // Calls the first public constructor with no arguments. The container is reused
                // when present, so entries from earlier responses stay unless the JSON overwrites
                // them.
                ConstructorInfo ifcon = dst_key1_info.FieldType.GetConstructors()[0];
                object[] ifconIN = new object[0];
                kvm_mod = ifcon.Invoke(ifconIN);

                dst_key1_info.SetValue(dst, kvm_mod as IDataPool);
            }
            else
            {
                kvm_mod = ivalue;
            }

            KVMMapper(kvm_mod as EVVELIA.IKVMAccess, src_key1_jsondata);

        }
        else if (!dst_key1_info.FieldType.IsArray && dst_key1_info.FieldType.GetInterface("IDataPool") != null)
        {
            // A missing value or an integer 0 in place of an object clears the field. For example,
            // a member sent as 0 leaves the field null rather than an empty object.
            if (src_key1_jsondata == null)
            {
				dst_key1_info.SetValue(dst,null);
                return;
            }
            if (src_key1_jsondata.IsInt && src_key1_jsondata.GetInt() == 0)
            {
                dst_key1_info.SetValue(dst, null);
                return;
            }

            object ivalue = dst_key1_info.GetValue(dst);

            if (ivalue == null)
            {

                // A constructor that takes parameters gets a single -1 argument; the no-argument
                // case is used otherwise.
                ConstructorInfo ifcon = dst_key1_info.FieldType.GetConstructors()[0];
                object[] ifconIN = null;
                if (ifcon.GetParameters().Length == 0)
                {
                    ifconIN = new object[0];
                }
                else
                {
                    ifconIN = new object[] { -1 };
                }
                IDataPool mod = ifcon.Invoke(ifconIN) as IDataPool;

                dst_key1_info.SetValue(dst, mod);
            }
            // Recurses into the existing or newly built object, so members absent from the JSON
            // keep their old values.
            DataMapper(src_key1_jsondata, dst_key1_info.GetValue(dst) as IDataPool);

        }
        else if (dst_key1_info.FieldType.IsArray)
        {
            // Reuses the old array only when its length matches the JSON element count. For
            // example, an old length of 3 with 5 JSON elements gives a fresh 5-slot array, while 3
            // and 3 maps into the old elements in place. A null source gives an empty array.
            Array ivalue = dst_key1_info.GetValue(dst) as Array;

            if (ivalue == null)
            {
                if (src_key1_jsondata == null)
                {
                    ivalue = Array.CreateInstance(
                        dst_key1_info.FieldType.GetElementType(),
                        0
                    );
                }
                else
                    ivalue = Array.CreateInstance(
                        dst_key1_info.FieldType.GetElementType(),
                        src_key1_jsondata.Count
                    );
            }
            else
            {
                if (src_key1_jsondata != null && ivalue.Length != src_key1_jsondata.Count)
                {
                    ivalue = Array.CreateInstance(
                        dst_key1_info.FieldType.GetElementType(),
                        src_key1_jsondata.Count
                    );
                }
                else if (src_key1_jsondata == null && ivalue.Length != 0)
                {
                    ivalue = Array.CreateInstance(
                        dst_key1_info.FieldType.GetElementType(),
                        0
                    );
                }
            }

            System.Type element_type = dst_key1_info.FieldType.GetElementType();


            ArrayMapper(ivalue, element_type, src_key1_jsondata);

            // Always written back, because a new array may have replaced the old one.
            dst_key1_info.SetValue(dst, ivalue);



        }
        else
        {
            dst_key1_info.SetValue(dst, GetValueAsAnyTypes(dst_key1_info.FieldType, src_key1_jsondata));
        }

    }

    /// <summary>
    /// Each JSON element must be an object whose KeyName member is an integer; the (int) cast
    /// throws otherwise. An existing entry with that key is updated in place, a missing one is
    /// constructed, and keys absent from the JSON are never removed.
    /// </summary>
    void KVMMapper(EVVELIA.IKVMAccess container, IJsonWrapper src_key1_jsondata)
    {
        string keyName = container.KeyName();
        Type valueType = container.ValueType();

        for (int n = 0; n < src_key1_jsondata.Count; n++)
        {
            JsonData element = ((IList)src_key1_jsondata)[n] as JsonData;

            int ELEMENT_VALUE = (int)element[keyName];

            IDataPool ELEMENT_OBJECT = container.GetValue(ELEMENT_VALUE);

            if (ELEMENT_OBJECT == null)
            {
                ConstructorInfo constructor = valueType.GetConstructors()[0];
                object[] constructorIN = null;
                if (constructor.GetParameters().Length == 0)
                {
                    constructorIN = new object[0];
                }
                else
                {
                    constructorIN = new object[] { -1 };
                }


                ELEMENT_OBJECT = constructor.Invoke(constructorIN) as IDataPool;

            }
            try
            {
                // A failing element is logged and still stored, in whatever state mapping left it.
                DataMapper(element, ELEMENT_OBJECT as IDataPool);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            container.SetValue(ELEMENT_VALUE, ELEMENT_OBJECT);
        }
        IDictionary kvm = (IDictionary)container;

    }

    /// <summary>
    /// Primitives and strings are converted per slot, class elements are mapped as IDataPool
    /// objects, and any other element type throws. DataMapper's catch in turn swallows that
    /// exception.
    /// </summary>
    void ArrayMapper(Array container, System.Type element_type, IJsonWrapper src_key1_jsondata)
    {
        if (src_key1_jsondata == null) return;

        for (int n = 0; n < src_key1_jsondata.Count; n++)
        {
            JsonData element = ((IList)src_key1_jsondata)[n] as JsonData;

            if (element_type.IsPrimitive || element_type == typeof(string))
            {
                container.SetValue(GetValueAsAnyTypes(element_type, element), n);
            }
            else if (element_type.IsClass)
            {
                // An object already in that slot is reused, so a same-length update maps over the
                // previous element.
                IDataPool ELEMENT_OBJECT = container.GetValue(n) as IDataPool;

                if (ELEMENT_OBJECT == null)
                {
                    ConstructorInfo constructor = element_type.GetConstructors()[0];
                    object[] constructorIN = null;
                    if (constructor.GetParameters().Length == 0)
                    {
                        constructorIN = new object[0];
                    }
                    else
                    {
                        constructorIN = new object[] { -1 };
                    }


                    ELEMENT_OBJECT = constructor.Invoke(constructorIN) as IDataPool;

                }

                try
                {
                    DataMapper(element, ELEMENT_OBJECT as IDataPool);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                container.SetValue(ELEMENT_OBJECT, n);
            }
            else
            {
                throw new Exception("unimplemented structure");
            }
        }
    }


    /// <summary>
    /// A null value or the string "-" yields null for every target type. After that, dispatch is by
    /// exact type, so only the types listed here are accepted.
    /// </summary>
    object GetValueAsAnyTypes(System.Type element_type, IJsonWrapper iijsondata)
    {
        if (iijsondata == null || iijsondata.IsString && iijsondata.GetString() == "-") return null;

        if (element_type == typeof(int))
        {
            // Numeric strings are parsed: "12" gives 12, and a non-numeric string throws
            // FormatException.
            if (iijsondata.IsString) return System.Convert.ToInt32(iijsondata.GetString());
            return iijsondata.GetInt();
        }
        else if (element_type == typeof(long))
        {
            // An int becomes a boxed int, not a long, and a string is parsed with ToInt32. Only a
            // true JSON long goes through GetLong.
            if (iijsondata.IsInt) return iijsondata.GetInt();
            else if (iijsondata.IsString) return System.Convert.ToInt32(iijsondata.GetString());
            return iijsondata.GetLong();
        }
        else if (element_type == typeof(string))
        {
            // Integers are turned into text, so 5 becomes "5".
            if (iijsondata.IsInt) return System.Convert.ToString(iijsondata.GetInt());
            return iijsondata.GetString();
        }
        else if (element_type == typeof(float))
        {
            // Integer and long JSON values are widened; anything else must be a JSON double.
            if (iijsondata.IsInt) return (float)iijsondata.GetInt();
            if (iijsondata.IsLong) return (float)iijsondata.GetLong();
            return (float)iijsondata.GetDouble();
        }
        else if (element_type == typeof(double))
        {
            if (iijsondata.IsInt) return (double)iijsondata.GetInt();
            if (iijsondata.IsLong) return (double)iijsondata.GetLong();
            return iijsondata.GetDouble();
        }
        else if (element_type == typeof(array_string_int))
        {
            array_string_int obj = new array_string_int();
            if (!iijsondata.IsArray)
            {
                foreach (string skey in ((IDictionary)iijsondata).Keys)
                {
                    IJsonWrapper val = ((IDictionary)iijsondata)[skey] as IJsonWrapper;
                    if (val.IsInt) obj.Add(skey, val.GetInt());
                    else if (val.IsLong) obj.Add(skey, (int)val.GetLong());
                }
            }
            return obj;
        }
        else if (element_type == typeof(array_int_string))
        {
            // Keys are parsed as ints and values must be strings: {"7":"x"} gives {7:"x"}, while a
            // non-numeric key throws.
            array_int_string obj = new array_int_string();
            if (!iijsondata.IsArray)
            {
                foreach (string skey in ((IDictionary)iijsondata).Keys)
                {
                    IJsonWrapper val = ((IDictionary)iijsondata)[skey] as IJsonWrapper;
                    obj.Add(System.Convert.ToInt32(skey), val.GetString());
                }
            }
            return obj;
        }
        // The exception for any other type ends up in DataMapper's catch, so that field keeps its
        // old value.
        throw new System.Exception("undefined type:" + element_type.ToString());
    }

    /// <summary>
    /// Shape of the "result" object that loadStaticData reads; each field name must equal its JSON
    /// key for JsonMapper.ToObject to fill it.
    /// </summary>
    public class StaticDataTables
    {
        public string dataver;

        public staticdata.chara[] sd_chara;
        public staticdata.gacha[] sd_gacha;
        public staticdata.enemy[] sd_enemy;
        public staticdata.expchara[] sd_expchara;
        public staticdata.item[] sd_item;
        public staticdata.result_code[] sd_result_code;
        public staticdata.skill[] sd_skill;
        public staticdata.skillfix[] sd_skillfix;
        public staticdata.weapon[] sd_weapon;
        public staticdata.dungeon[] sd_dungeon;
        public staticdata.expplayer[] sd_expplayer;
        public staticdata.shop[] sd_shop;
        public staticdata.localNotification[] sd_localNotification;
        public staticdata.battlegauge[] sd_battlegauge;
        public staticdata.dungeonObjectText[] sd_dungeonobject_text;
        public staticdata.SkillEffectPrefab[] sd_SkillEffectPrefab;
        public staticdata.buff[] sd_buff;
        public staticdata.itemmix[] sd_itemmix;
        public staticdata.building[] sd_building;
        public staticdata.buildingupmessage[] sd_buildingupmessage;
        public staticdata.crystal[] sd_crystal;
        public staticdata.tutorialcharaselect[] sd_tutorialcharaselect;
        public staticdata.clientText[] sd_clientText;
        public staticdata.tips[] sd_tips;
        public staticdata.charatype[] sd_charatype;
        public staticdata.battleAttackPattern[] sd_battleAttackPattern;
        public staticdata.item2endless[] sd_item2endless;
        public staticdata.mission[] sd_mission;
        public staticdata.exchange[] sd_exchange;
        public staticdata.buffResistance[] sd_buffResistance;
    }

    /// <summary>
    /// Matches the top level of the static data JSON, {"result": {...}}.
    /// </summary>
    public class DecodeStaticData
    {
        public StaticDataTables result;
    }

}

/// <summary>
/// Built by GetValueAsAnyTypes from a JSON object with string keys and integer values.
/// </summary>
public class array_string_int : Dictionary<string, int>
{
}

/// <summary>
/// Built from a JSON object whose keys are integer strings and whose values are strings.
/// </summary>
public class array_int_string : Dictionary<int, string>
{
}
