using UnityEngine;

namespace BelviNia.Tools
{
    /// <summary>
    /// Base of the SDK's parts that log: TJLog writes to the Unity log, tagged with the class.
    /// </summary>
    public class TJLogger
    {
        protected void TJLog(string log)
        {
            Debug.Log(GetType().Name + ": " + log);
        }
    }
}
