/*
 * Lists the player's unfinished tasks of one kind, chosen by the TaskFrameData passed to the
 * frame, as rows in a sorted NGUI grid. Refresh filters App.Prop.Tasks, keeping every
 * non-time-limited task but at most one time-limited task, the unexpired one with the earliest
 * start. It fills rows from a pool that grows by cloning a template and is only emptied in DeInit.
 * FillTaskItem draws each row's rewards, colours and click handlers, and a click on a completed
 * row sends a taskReward RPC. Update runs every frame and keeps the activity hints for
 * time-limited tasks in step with the clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 完成任务界面
/// </summary>
class TaskFrame : BaseFrame
{
    static UIEventListener.VoidDelegate tu;

    /// <summary>
    /// Pool of task rows reused across refreshes. Refresh adds rows only when it needs more than it
    /// holds, and it hides the rows it does not use.
    /// </summary>
    private List<TaskComNGUI> taskScriptList = new List<TaskComNGUI>();
    private Type mType;

    /// <summary>
    /// The int values must match TaskProp.Conf.type, because every filter casts this enum to int
    /// and compares it against that field.
    /// </summary>
    public enum Type
    {
        Common = 0, //普通任务
        Daily = 1, //日常任务
        Timelimit = 2//限时活动
    }

    //NGUI Frame
    private TaskFrameNGUI Script
    {
        // Null while the frame object is not loaded, so Init and the animations test it first.
        get { return FrameObj ? FrameObj.GetComponent<TaskFrameNGUI>() : null; }
    }

    public TaskFrame()
        : base(FrameID.TASK_FRAME, "TaskFrame")
    {

    }

    public override void Init()
    {
        if (Script)
        {
            Script.BackBtnListener.onClick = delegate { HallFrame.ClickBack(); };
            // A sorted grid orders its children by GameObject name, and Refresh relies on this by
            // naming rows so that completable ones come first.
            Script.GridGrid.sorted = true;

            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BackBtnListener, "task_return");
        }
        base.Init();
    }

    public override void DeInit()
    {
        // The rows are destroyed and the list is cleared together, so the next Refresh clones new
        // rows instead of indexing destroyed ones.
        foreach (TaskComNGUI item in taskScriptList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        taskScriptList.Clear(); 
        base.DeInit();
    }

    public override void Active()
    {
        base.Active();
        // _disableViewports is set only once the scale-in animation reports it has finished.
        ScaleObj(Script ? Script.MainObj : null, true, delegate
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        // base.DeActive is deferred to the animation callback, so the frame stays active while it
        // scales out.
        ScaleObj(Script ? Script.MainObj : null, false, delegate
        {
            base.DeActive();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
        // Without TaskFrameData the existing rows are left exactly as they were.
        TaskFrameData inData = _uiData as TaskFrameData;
        if (inData == null)
        {
            return;
        }
        List<TaskProp> tmpPropList = new List<TaskProp>();
        TaskProp minStartTimeProp = null;  //取出开始时间最小的活动，也就是当前开启的活动
        // First pass. Each time-limited task is tested against its end time of day only, so its
        // date plays no part. Example: at 10:00, activities starting 12:00 and 18:00 that both end
        // later survive, and only the 12:00 one is kept.
        for (var i = 0; i < App.Prop.Tasks.Count; i++)
        {
            var prop = App.Prop.Tasks[i];
            if(prop.Conf.type != (int)TaskFrame.Type.Timelimit)
            {
                tmpPropList.Add(prop);
                continue;
            }
            if (App.Clock.LocalTime.TimeOfDay >= prop.endTime.TimeOfDay)//活动过期
            {
                continue;
            }
            if (minStartTimeProp == null)
            {
                minStartTimeProp = prop;
            }
            else
            {
                // This compares full startTime values, while the expiry test above compares only
                // the time of day.
                if (prop.startTime < minStartTimeProp.startTime)
                {
                    minStartTimeProp = prop;
                }
            }
        }
        if (minStartTimeProp != null)
        {
            tmpPropList.Add(minStartTimeProp);
        }

        // count is the number of rows filled so far and also the index of the next pooled row to
        // use.
        var count = 0;
        for (var i = 0; i < tmpPropList.Count; ++i) {
            var prop = tmpPropList[i];
            if (prop == null || prop.Conf == null)
                continue;

            // A time-limited task is dropped only when the time is strictly past its end, so a
            // task ending exactly now is still shown here.
            if (prop.Conf.type == (int)TaskFrame.Type.Timelimit)
            {
                if (App.Clock.LocalTime.TimeOfDay > prop.endTime.TimeOfDay)
                    continue;
            }
            // Finished tasks are never listed, whatever their type.
            if (!prop.Finished) {
                // it is key: 这里区别是任务才有类型区分
                 if (prop.Conf.type == (int)inData.Type || (inData.Type == TaskFrame.Type.Daily && prop.Conf.type == (int)TaskFrame.Type.Timelimit)) {
                     // The pool grows by one clone of the template row whenever it runs short.
                     if (count >= taskScriptList.Count) {
                         GameObject go = UFRuntime.Instantiate(Script.TaskComListener.gameObject) as GameObject;
                         TaskComNGUI script = go.GetComponent<TaskComNGUI>();
                         if (script != null) {
                             // The clone goes under the grid with unit scale and zero offset, so
                             // that the grid's reposition alone decides where it sits.
                             go.transform.parent = Script.GridGrid.transform;
                             go.transform.localScale = Vector3.one;
                             go.transform.localPosition = Vector3.zero;
                             taskScriptList.Add(script);
                         }
                     }
                     GameObject item = taskScriptList[count].gameObject;
                     NGUITools.SetActive(item, true);
                     // This is the same completion rule FillTaskItem uses: progress has reached
                     // conditionParam1, or a time-limited task is inside its window. Completable
                     // rows get prefix "0", others "1", so in the sorted grid "03" comes before
                     // "11".
                     if ((prop.Progress >= prop.Conf.conditionParam1 && prop.Conf.type != (int)TaskFrame.Type.Timelimit) ||
                         (prop.Conf.type == (int)TaskFrame.Type.Timelimit && App.Clock.LocalTime.TimeOfDay > prop.startTime.TimeOfDay && App.Clock.LocalTime.TimeOfDay < prop.endTime.TimeOfDay)) {
                         item.name = "0" + count.ToString();
                     }else{
                         item.name = "1" + count.ToString();
                     }

                     FillTaskItem(taskScriptList[count], prop);
                     // Tutorial hooks fire on progress alone, for any task type, and each uses the
                     // row index in its button id.
                     if(prop.Progress >= prop.Conf.conditionParam1) {
                        tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(taskScriptList[count].GetComponent<UIEventListener>(), "task_item" + count);
                        tutorial.Singleton<tutorial.TutorialManager>.Get().SendEvent(new tutorial.MissionFinish(taskScriptList[count].GetComponent<UIEventListener>()));
                     }
                     count++;
                 }
            } 
        }
        // Pooled rows beyond this refresh's count are hidden, not destroyed.
        for (var i = count; i < taskScriptList.Count; ++i) {
            taskScriptList[i].gameObject.SetActive(false);
        }

        // Common gets one title text, and both Daily and Timelimit get the other.
        if(inData.Type == TaskFrame.Type.Common) {
            Script.LabTitleLabel.text = TextConfig.dic[2100].value;
        }else {
            Script.LabTitleLabel.text = TextConfig.dic[2101].value;
        }
        // repositionNow leaves the layout to the grid's next update, after all renamed rows are in
        // place.
        Script.GridGrid.repositionNow = true;

        // Resets the scroll panel's position and clip rectangle, so each refresh starts at the top
        // of the list.
        Script.DragabelPanel.transform.localPosition = Vector3.zero;
        UIPanel panel = Script.DragabelPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(0, -33.79f, 737.58f, 403.15f);
    }

    /// <summary>
    /// Each frame, every time-limited task is checked. An unfinished task inside its window adds a
    /// finish hint once, because the Contains check prevents a duplicate on later frames. An
    /// unfinished task outside its window, or a finished one, has its hint removed. The hall badge
    /// is refreshed after each change when the hall frame is active.
    /// </summary>
    public override void Update()
    {
        base.Update();

        for (int i = 0; i < App.Prop.Tasks.Count; i++)
        {
            TaskProp prop = App.Prop.Tasks[i];
            if (prop.Conf == null || prop.Conf.type != (int)TaskFrame.Type.Timelimit)
            {
                continue;
            }
            // This is null when the hall frame is not active, and then only the hint manager is
            // updated.
            HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if (prop.Finished == false)
            {
                if (App.Clock.LocalTime.TimeOfDay < prop.endTime.TimeOfDay
                       && App.Clock.LocalTime.TimeOfDay > prop.startTime.TimeOfDay)
                {
                    if (!App.HintManager.ContainsFinishActivityHint(prop.ID))
                    {
                        //不包含对应id的提示
                        App.HintManager.Notificate(new ActivityFinishHint(prop.ID));
                        if (hallFrame != null)
                        {
                            hallFrame.RefreshHintActivityEnable();
                        }
                    }
                }
                else
                {
                    App.HintManager.RemoveFinishActivityHint(prop.ID);
                    if (hallFrame != null)
                    {
                        hallFrame.RefreshHintActivityEnable();
                    }
                }
            }
            else
            {
                App.HintManager.RemoveFinishActivityHint(prop.ID);
                if (hallFrame != null)
                {
                    hallFrame.RefreshHintActivityEnable();
                }
            }
        }
    }

    /// <summary>
    /// Builds one row from a task. Old reward icons are destroyed, then one icon is cloned per
    /// bonus and per item. After that the row sets its completion look and the handlers that claim
    /// the reward or jump to another frame.
    /// </summary>
    private void FillTaskItem(TaskComNGUI item, TaskProp prop) {
        if (item == null)
            return;

        // This default sprite is overwritten further down when the task has no item rewards.
        item.IconPicSprite.spriteName = "tubiao_zuanshi_1";
        item.TitleContentLabel.text = prop.Conf.name;
        item.DescContentLabel.text = prop.Conf.desc;

        // The children are copied out before being destroyed, so the loop over the transform's
        // children is not changed while it runs.
        List<GameObject> awardList = new List<GameObject>();
        foreach (Transform awardItem in item.GridAwardGrid.transform)
        {
            awardList.Add(awardItem.gameObject);
        }
        foreach(var awardItem in awardList){
            NGUITools.Destroy(awardItem.gameObject);
        }
        awardList.Clear();
        // bonusCounts is read at the same index as bonusIDs, so it must be at least as long. Each
        // entry clones the exp template when it equals AwardType.Exp, and the coin template
        // otherwise.
        for (int i = 0; i < prop.Conf.bonusIDs.Length; i++) {
            GameObject awardObj = UFRuntime.Instantiate(prop.Conf.bonusIDs[i] == (int)PlayerProp.AwardType.Exp ? Script.ExpObj : Script.CoinObj) as GameObject;
                if (awardObj != null) {
                    awardObj.transform.parent = item.GridAwardGrid.transform;
                    awardObj.transform.localScale = Vector3.one;
                    awardObj.transform.localPosition = Vector3.zero;
                    awardObj.name = "bonus" + i.ToString();

                    NGUITools.SetActive(awardObj, true);
                    FillCoinAwardItem(awardObj, prop.Conf.bonusIDs[i], prop.Conf.bonusCounts[i]);                    
                }
        }
        // itemCounts is read at the same index as itemIDs in the same way, and every entry clones
        // the item template.
        for (int i = 0; i < prop.Conf.itemIDs.Length; i++)
        {
                GameObject awardObj = UFRuntime.Instantiate(Script.ItemObj) as GameObject;
                if (awardObj != null) {
                    awardObj.transform.parent = item.GridAwardGrid.transform;
                    awardObj.transform.localScale = Vector3.one;
                    awardObj.transform.localPosition = Vector3.zero;
                    awardObj.name = "item" + i.ToString();

                    NGUITools.SetActive(awardObj, true);
                    FillItemAwardItem(awardObj, prop.Conf.itemIDs[i], prop.Conf.itemCounts[i]);                    
                }
        }

        // The first item reward becomes the task icon, and its id must be a key in ItemConfig.dic
        // or the lookup throws.
        if(prop.Conf.itemIDs.Length > 0)
        {
            ItemProp.RefreshUI(item.TaskIconItemObj.GetComponent<ItemIconScript>(), ItemConfig.dic[prop.Conf.itemIDs[0]]);
            NGUITools.SetActive(item.TaskIconItemObj, true);
            NGUITools.SetActive(item.IconPicSprite.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(item.TaskIconItemObj, false);
            NGUITools.SetActive(item.IconPicSprite.gameObject, true);
            item.IconPicSprite.spriteName = prop.Conf.icon;
        }

        item.GridAwardGrid.Reposition();

        bool complete = false;
        if (prop.Conf.type == (int)TaskFrame.Type.Timelimit)
        {
            complete = App.Clock.LocalTime.TimeOfDay > prop.startTime.TimeOfDay && App.Clock.LocalTime.TimeOfDay < prop.endTime.TimeOfDay;
        }
        else
        {
            complete = prop.Progress >= prop.Conf.conditionParam1;
        }
        item.Bg.spriteName = complete ? "ditu_3" : "ditu_2";
        item.BgFrame.spriteName = complete ? "ditu_3_2" : "ditu_2_2";

        NGUITools.SetActive(item.UnCompletObj, !complete);
        NGUITools.SetActive(item.CompletObj, complete);

        // The closure captures this fill's complete flag and prop, and the next fill of this
        // pooled row replaces it. On a completed task it clears the hint, using the task hint for
        // Common and the activity hint for Daily or Timelimit, then requests the reward. Otherwise
        // it shows an error text.
        item.GetComponent<UIEventListener>().onClick = delegate(GameObject go)
        {
            if (complete)
            {
                if (prop.Conf.type == (int)TaskFrame.Type.Common)
                {
                    App.HintManager.RemoveFinishTaskHint(prop.ID);
                }
                else if (prop.Conf.type == (int)TaskFrame.Type.Daily || prop.Conf.type == (int)TaskFrame.Type.Timelimit)
                {
                    App.HintManager.RemoveFinishActivityHint(prop.ID);
                }
                App.RPC.Remote.taskReward(prop.ID);
            }else
            {
                App.UI.ErrorMsg(TextConfig.dic[2102].value);
            }
        };

        // The go button is shown only for Daily tasks.
        NGUITools.SetActive(item.BtnGoListener.gameObject, prop.Conf.type == (int)TaskFrame.Type.Daily);
        if (complete == false) {
            if(prop.Conf.type == (int)TaskFrame.Type.Timelimit)
            {
                item.CompletCountLabel.text = TextConfig.dic[2103].value;
            }
            else
            {
                // Example: progress 3 with conditionParam1 10 shows "3/10".
                item.CompletCountLabel.text = prop.Progress.ToString() + "/" + prop.Conf.conditionParam1.ToString();
            }
            item.BtnGoListener.onClick = delegate(GameObject go) {
                // refUI of 0 means no target, and any other value is cast to a UIDataProducer.ID
                // to open that frame.
                if(prop.Conf.refUI != 0)
                {
                    HallFrame.ActiveFrame(UIDataProducer.Create((UIDataProducer.ID)prop.Conf.refUI), false);
                }
            };            
        }

        // Colours are written as 0–255 channel values divided by 255.
        item.DescContentLabel.color = complete ? new Color(122.0f / 255, 72.0f / 255, 0) : new Color(80.0f / 255, 167.0f / 255, 195.0f / 255);
        item.TitleLabel.color = complete ? new Color(124.0f / 255, 32.0f / 255, 0) : new Color(102.0f / 255, 251.0f / 255, 225.0f / 255);
        item.TitleContentLabel.color = complete ? new Color(1, 233.0f / 255, 166f / 255) : new Color(1,1,1);
        // Looks for a sibling named "Bg" under the title label's parent, and changes nothing when
        // it is absent.
        Transform tmpTitleBg = item.TitleContentLabel.transform.parent.FindChild("Bg");
        if(tmpTitleBg != null)
        {
            UISprite Bg = tmpTitleBg.gameObject.GetComponent<UISprite>();
            if(Bg != null)
            {
                if(!complete)
                {
                    Bg.spriteName = "jineng_tiao_11";
                }
                else
                {
                    Bg.spriteName = "jineng_tiao_6";
                }
            }
        }
    }

    /// <summary>
    /// awardType is used as a key into AwardTypes.dic for the icon. The first UISprite and the
    /// first UILabel found among the children receive the icon and the "x" count.
    /// </summary>
    private void FillCoinAwardItem(GameObject go, int awardType, int count) {
        UISprite sprite = go.GetComponentInChildren<UISprite>();
        if (sprite != null) {
            sprite.spriteName = AwardTypes.dic[awardType].icon;
        }
        UILabel label = go.GetComponentInChildren<UILabel>();
        if (sprite != null)
        {
            label.text = "x" + count.ToString();
        }
    }

    /// <summary>
    /// The item is looked up in ItemConfig.dic by itemId, and the count is written as "x" plus the
    /// number into the first UILabel in the children.
    /// </summary>
    private void FillItemAwardItem(GameObject go, int itemId, int count) {
        ItemIconScript icon = go.GetComponentInChildren<ItemIconScript>();
        if (icon != null) {
            ItemProp.RefreshUI(icon, ItemConfig.dic[itemId]);
        }
        UILabel label = go.GetComponentInChildren<UILabel>();
        if (icon != null)
        {
            label.text = "x" + count.ToString();
        }
    }
}
