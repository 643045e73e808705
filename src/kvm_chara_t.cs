/*
 * Exposes chara_t entries through EVVELIA.IKVMAccess. SetValue casts the incoming IDataPool to
 * chara_t and overwrites any existing entry at that key. KeyName reports the field name "id".
 * Length is the entry count, and ToArray copies the values into a new array in Values enumeration
 * order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Character dictionary keyed by int id that implements EVVELIA.IKVMAccess.
/// </summary>
public class kvm_chara_t : Dictionary<int, chara_t>, EVVELIA.IKVMAccess, IDataPool
{
	public kvm_chara_t()
	: base()
	{
	}
	
	public Type ValueType()
	{
		return typeof(chara_t);
	}
	
	public string KeyName()
	{
		return "id";
	}
	
	public void SetValue(int key, IDataPool val)
	{
		this[key] = (chara_t)val;
	}
	
	public IDataPool GetValue(int key)
	{
		chara_t ret = null;
		// TryGetValue leaves ret null on a miss, so an absent key returns null instead of throwing
		// KeyNotFoundException.
		TryGetValue(key, out ret);
		return ret;
	}
	
	public int Length {
		get {
			return Count;
		}
	}
	
	public chara_t[] ToArray()
	{
		chara_t[] This = new chara_t[ Values.Count];
		Values.CopyTo(This, 0);
		return This;
	}
}
