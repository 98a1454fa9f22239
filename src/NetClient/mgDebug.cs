using UnityEngine;

namespace NetClient
{
    /// <summary>
    /// The network log: one line for each message sent and received.
    /// </summary>
    public static class mgDebug
    {
        public static void NetSend(string _info)
        {
            Debug.Log("NetSend " + _info);
        }

        public static void NetRecv(string _info)
        {
            Debug.Log("NetRecv " + _info);
        }
    }
}
