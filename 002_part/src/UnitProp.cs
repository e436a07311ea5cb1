/// <summary>
/// Fills hero icons from hero data.
/// </summary>
class UnitProp
{
    public static void RefreshUI(HeroIconScript script, HeroProp hero)
    {
        HeroConfig conf = hero.Conf;
        script.IconSprite.spriteName = conf != null ? conf.icon : string.Empty;
        script.GradeSprite.spriteName = "pinzhi_" + hero.Grade;
        script.LevelLabel.text = hero.Level.ToString();
        script.StarLabel.text = hero.Star.ToString();
        NGUITools.SetActive(script.HpLabel.gameObject, false);
    }

    /// <summary>
    /// As RefreshUI, with the hero's camp HP shown.
    /// </summary>
    public static void RefresUIWithHp(HeroIconScript script, HeroProp hero)
    {
        RefreshUI(script, hero);
        NGUITools.SetActive(script.HpLabel.gameObject, true);
        script.HpLabel.text = hero.CampHP.ToString();
    }

    public static void ShowSelect(HeroIconScript script, bool select)
    {
        NGUITools.SetActive(script.SelectObj, select);
    }
}
