/// <summary>
/// Fills item icons from item config.
/// </summary>
class ItemProp
{
    public static void RefreshUI(ItemIconScript script, ItemConfig conf)
    {
        script.IconSprite.spriteName = conf.icon;
        script.NameLabel.text = conf.name;
    }
}
