using UnityEngine;

/// <summary>
/// The money bar over the map and the mall: shows the player's gold.
/// </summary>
public class Panel_Money : UISingleton<Panel_Money>
{
    [SerializeField] private UILabel goldLabel;

    /// <summary>
    /// Shows or hides the bar, after delay seconds when one is given.
    /// </summary>
    public void Show(bool show, float delay = 0f)
    {
        if (delay > 0f)
        {
            LogicHelper.WaitForSeconds(() => Show(show), delay);
            return;
        }
        root.SetActive(show);
        if (show)
        {
            goldLabel.text = DataManager.I.currData.GetGold().ToString();
        }
    }
}
