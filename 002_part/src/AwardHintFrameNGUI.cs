using UnityEngine;

/// <summary>
/// View of the award popup with its entry templates; AwardHintFrame fills it.
/// </summary>
class AwardHintFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UILabel TitleLabel;
    public UIGrid AwardsGrid;
    public GameObject CurrencyObj;
    public GameObject ItemObj;
    public GameObject HeroObj;
}
