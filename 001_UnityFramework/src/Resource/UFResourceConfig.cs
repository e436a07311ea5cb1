/*
 * Settings read across the resource system; debug logging is on by default and automatic clearing
 * is off, with a 300-second period and idle threshold.
 */
namespace UnityFramework.Resource
{
    internal class UFResourceConfig
    {
        protected string m_resBasePath = string.Empty;
        public bool IsDebugLog = true;

        public bool AutoClearResourcePool = false;
        public float ClearResourcePoolTimePeriod = 300;
        public float ResourceObjectToBeClearedThreshholdTime = 300;
        public string Version = "0.0.1";
    }
}
