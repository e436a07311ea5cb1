using System;

/// <summary>
/// The server list, loaded from config data.
/// </summary>
class ServerConf
{
    public static ServerInfo[] Servers = new ServerInfo[0];

    /// <summary>
    /// One server; ToString writes what the string constructor reads.
    /// </summary>
    [Serializable]
    public class ServerInfo
    {
        public int ServerID;
        public string Name;
        public string Host;
        public int Port;

        public ServerInfo()
        {
        }

        public ServerInfo(string info)
        {
            string[] parts = info.Split('|');
            ServerID = int.Parse(parts[0]);
            Name = parts[1];
            Host = parts[2];
            Port = int.Parse(parts[3]);
        }

        public override string ToString()
        {
            return ServerID + "|" + Name + "|" + Host + "|" + Port;
        }
    }
}
