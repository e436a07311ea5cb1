using UnityEngine;

/// <summary>
/// View of one task entry in the task list.
/// </summary>
class TaskComNGUI : MonoBehaviour
{
    public UISprite IconPicSprite;
    public UILabel TitleLabel;
    public UILabel TitleContentLabel;
    public UILabel DescContentLabel;
    public UIGrid GridAwardGrid;
    public GameObject TaskIconItemObj;
    public UISprite Bg;
    public UISprite BgFrame;
    public GameObject UnCompletObj;
    public GameObject CompletObj;
    public UIEventListener BtnGoListener;
    public UILabel CompletCountLabel;
}
