/*
 * Exposes device identifiers as lazily cached statics. idfa and androidId are empty, macAddr is a
 * fixed value, and IP is resolved once from the local host name.
 */
using UnityEngine;
using System.Net;
using MonoGF;

public class DeviceInfo
{
    static string _idfa;
    public static string idfa
    {
        get
        {
            if (_idfa == null)
            {
                _idfa = string.Empty;
            }
            return _idfa;
        }
    }

    static string _macAddr;
    public static string macAddr
    {
        get
        {
            if (_macAddr == null)
            {
                _macAddr = "02-00-00-00-00-00";
            }
            return _macAddr;
        }
    }

    static string _ip;
    public static string IP
    {
        get
        {
            if (_ip == null)
            {
                string strHostName = System.Net.Dns.GetHostName();
                IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);
                IPAddress[] addr = ipEntry.AddressList;
                // Takes the last entry of the host's address list; an empty list throws
                // IndexOutOfRangeException and leaves the cache null.
                _ip = addr[addr.Length - 1].ToString();
            }
            return _ip;
        }
    }

    static string _androidId;
    public static string androidId
    {
        get
        {
            if (_androidId == null)
            {
                _androidId = string.Empty;
            }
            return _androidId;
        }
    }
}

namespace MonoGF
{
    internal static class Empty<T>
    {
        /// <summary>
        /// One shared zero-length array per element type.
        /// </summary>
        public static readonly T[] Array = new T[0];
    }
}
