// Stand-in for iTween: ValueTo moves a float from "from" to "to" over "time" seconds in the frame loop, sending each
// value to the target's "onUpdate" method; nothing else of iTween is here.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float _from;
	float _to;
	float _time;
	float _elapsed;
	string _onUpdate;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._from = System.Convert.ToSingle(args["from"]);
		tween._to = System.Convert.ToSingle(args["to"]);
		tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween._onUpdate = args["onUpdate"] as string;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		if (_onUpdate != null) {
			gameObject.SendMessage(_onUpdate, Mathf.Lerp(_from, _to, t));
		}
		if (t >= 1f) {
			Destroy(this);
		}
	}
}
