using System;

/// <summary>
/// One task of the player; time-limited ones carry their window.
/// </summary>
class TaskProp
{
    public int ID;
    public int Progress;
    public bool Finished;
    public DateTime startTime;
    public DateTime endTime;

    public TaskConfig Conf
    {
        get { return TaskConfig.dic.ContainsKey(ID) ? TaskConfig.dic[ID] : null; }
    }
}
