/*
 * Singleton panel showing a localized tip with the current layer number; UpdatePanel hides it for
 * layer 0 or below.
 */
using UnityEngine;


public class UITimeSpaceLayer : UISingleton<UITimeSpaceLayer> 
{
	
    [SerializeField] private UILabel labTips;

    public void UpdatePanel(int layer)
    {
        this.root.SetActive(layer > 0);
        this.labTips.text = string.Format(Localization.Get("k5042"), layer);
    }

    public void SetActive(bool state)
    {
        this.root.SetActive(state);
    }
}
