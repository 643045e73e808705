/*
 * Integer-keyed dictionaries of static data rows, usable by jsonrpc_client's reflective mapping
 * because each one implements IKVMAccess and IDataPool. ValueType tells KVMMapper what to
 * construct, and KeyName names the JSON member used as the key. The staticdata namespace holds row
 * types whose public fields match JSON keys.
 */
using System;
using System.Collections.Generic;
using EVVELIA;

namespace statickvm
{


/// <summary>
/// Holds staticdata.buff rows keyed by the value of their "ID" member.
/// </summary>
public class kvm_buff : Dictionary<int, staticdata.buff>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.buff);
    }
    public string KeyName() {
        return "ID";
    }
    /// <summary>
    /// The "as" cast stores null when val is some other IDataPool type, and the indexer replaces
    /// any entry with the same key.
    /// </summary>
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.buff;
    }
    /// <summary>
    /// TryGetValue leaves ret null for a missing key, so callers such as KVMMapper treat null as
    /// "construct a new row".
    /// </summary>
    public IDataPool GetValue(int key) {
       staticdata.buff ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    /// <summary>
    /// Copies values in the dictionary's enumeration order, not sorted by ID; an empty dictionary
    /// gives an empty array.
    /// </summary>
    public staticdata.buff[] ToArray() {
        staticdata.buff[] ret = new staticdata.buff[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.buffResistance rows.
/// </summary>
public class kvm_buffResistance : Dictionary<int, staticdata.buffResistance>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.buffResistance);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.buffResistance;
    }
    public IDataPool GetValue(int key) {
       staticdata.buffResistance ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.buffResistance[] ToArray() {
        staticdata.buffResistance[] ret = new staticdata.buffResistance[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.chara rows, filled by loadStaticData or by KVMMapper.
/// </summary>
public class kvm_chara : Dictionary<int, staticdata.chara>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.chara);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.chara;
    }
    public IDataPool GetValue(int key) {
       staticdata.chara ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.chara[] ToArray() {
        staticdata.chara[] ret = new staticdata.chara[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.enemy rows.
/// </summary>
public class kvm_enemy : Dictionary<int, staticdata.enemy>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.enemy);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.enemy;
    }
    public IDataPool GetValue(int key) {
       staticdata.enemy ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.enemy[] ToArray() {
        staticdata.enemy[] ret = new staticdata.enemy[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.item rows.
/// </summary>
public class kvm_item : Dictionary<int, staticdata.item>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.item);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.item;
    }
    public IDataPool GetValue(int key) {
       staticdata.item ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.item[] ToArray() {
        staticdata.item[] ret = new staticdata.item[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.itemmix rows.
/// </summary>
public class kvm_itemmix : Dictionary<int, staticdata.itemmix>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.itemmix);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.itemmix;
    }
    public IDataPool GetValue(int key) {
       staticdata.itemmix ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.itemmix[] ToArray() {
        staticdata.itemmix[] ret = new staticdata.itemmix[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
/// <summary>
/// Same pattern as kvm_buff, for staticdata.weapon rows.
/// </summary>
public class kvm_weapon : Dictionary<int, staticdata.weapon>, IKVMAccess, IDataPool
{
    public System.Type ValueType() {
        return typeof(staticdata.weapon);
    }
    public string KeyName() {
        return "ID";
    }
    public void SetValue(int key, IDataPool val) {
        this[key] = val as staticdata.weapon;
    }
    public IDataPool GetValue(int key) {
       staticdata.weapon ret = null;
       this.TryGetValue(key, out ret);
       return ret;
    }

    public Int32 Length {
        get {
            return this.Count;
        }
    }

    public staticdata.weapon[] ToArray() {
        staticdata.weapon[] ret = new staticdata.weapon[this.Values.Count];
        this.Values.CopyTo(ret, 0);
        return ret;
    }
}
}
namespace staticdata
{

public class weapon : IDataPool {
    /// <summary>
    /// The reflective mappers invoke the first public constructor, and with no parameters they pass
    /// no arguments, so this constructor must stay first.
    /// </summary>
    public  weapon() {}


    public int ID;
    public int def_atk;
    public int def_def;
    public int def_hp;
    public int def_mag;
    public int def_res;
    public int def_spd;
    /// <summary>
    /// Mapped by ArrayMapper as class elements, so each JSON entry becomes a weapon_evolution
    /// object.
    /// </summary>
    public weapon_evolution[] evolution;
    public int gold_chest_flg;
    public string gra_id;
    public int icon_id;
    public int job;
    public int lv;
    public string name;
    public string name_eng;
    public int rarity;
    public int repair_money;
    public int sell_money;
    public string text;
    public string text_eng;
    public int type;
    public int zukan;
}

public class weapon_evolution : IDataPool {
    /// <summary>
    /// Parameterless, so ArrayMapper constructs it without the -1 argument.
    /// </summary>
    public  weapon_evolution() {}


    /// <summary>
    /// Filled by ArrayMapper's primitive path, element by element.
    /// </summary>
    public int[] material;
    public int money;
    public int[] num;
    public int weapon_id;
}

}
