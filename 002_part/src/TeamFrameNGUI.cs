using UnityEngine;

/// <summary>
/// View of the team setup screen; TeamFrame fills it.
/// </summary>
class TeamFrameNGUI : MonoBehaviour
{
    public UICheckbox[] RowTabCheckbox;
    public UIGrid HeroGridGrid;
    public GameObject[] TeamMemPosObj;
    public UIEventListener BtnStartListener;
    public UILabel lblTipLabel;
    public UILabel CombatLabel;
}
