namespace EVVELIA
{
	using UnityEngine;
    
    /// <summary>
    /// Store debug.
    /// </summary> 
    public class StoreDebug
    {
        /// <summary>
        /// Log the specified message.
        /// </summary>
        /// <param name='message'>
        /// Message.
        /// </param>
        public static void Log(string message)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("DD; STOREDBG." + message);
            }
        }
     }
}
