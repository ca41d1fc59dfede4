/*
 * Keeps ADCallBack objects in a static table under generated string keys, and each ADCallBack
 * keeps its own table of Action delegates by key. A caller registers an object with Set and passes
 * the returned key along, later looks it up with Get, and fires entries with Run.
 */
using UnityEngine;
using System.Collections;

namespace BelviNia.EvviTec.Ads
{
    public class ADCallBackManager
    {
        static Hashtable CallBacks = new Hashtable();
        public static string Set(ADCallBack cbi)
        {
            if (cbi == null)
                cbi = new ADCallBack();
            // The key is "id" plus the object's hash code, so setting one object twice reuses its
            // slot and objects with equal hash codes overwrite each other.
            string key = "id" + cbi.GetHashCode();
            CallBacks[key] = cbi;
            return key;
        }
        public static ADCallBack Get(string key, bool clear = false)
        {
            ADCallBack ret = (ADCallBack)CallBacks[key];
            if (clear)
            {
                CallBacks.Remove(key);
            }
            // Get never returns null: a missing key yields a fresh ADCallBack that is not stored.
            if (ret == null)
            {
                ret = new ADCallBack();
            }
            return ret;
        }
    }
    //对应callback的操作
    public class ADCallBack
    {
        public Hashtable callbacks = new Hashtable();
        public void Set(object key, System.Action value)
        {
            callbacks[key] = value;
        }
        public System.Action Get(object key)
        { return (System.Action)callbacks[key]; }
        public void Add(object key, System.Action value)
        {
            // For an absent key, null plus value combines to just value.
            Set(key, Get(key) + value);
        }
        //执行，并摧毁
        public void Run(object key)
        {
            System.Action action = (System.Action)callbacks[key];
            // The entry is removed before it is invoked, so each stored action runs at most once.
            callbacks.Remove(key);
            if (action != null)
            {
                action();
            }
        }
    }
}
