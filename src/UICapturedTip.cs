using System;
using UnityEngine;

public enum CapturedTitle
{
    GetANewPkm,
}

/// <summary>
/// The "new creature" tip (panel Panel_GetCeleMonsterData): the title, the creature's name and picture; the
/// close button closes it.
/// </summary>
public class UICapturedTip : MonoBehaviour
{
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UITexture texture;
    [SerializeField] private GameObject btnClose;

    private Action closed;
    private bool allowControl;

    /// <summary>
    /// Shows the tip for pd; closing it runs closed and, when allowControlOnClose, gives the player back the
    /// control.
    /// </summary>
    public void Open(CapturedTitle title, PokemonData pd, Action closed, bool allowControlOnClose)
    {
        this.closed = closed;
        allowControl = allowControlOnClose;
        PokemonDataInDB db = pd.GetDatabase();
        titleLabel.text = Localization.Get(title.ToString());
        nameLabel.text = db.GetName() + " Lv." + pd.lv;
        TextureMgr mgr = ResourceMgr<Texture, TextureMgr>.Instance;
        mgr.LoadUncompressed(db.image, GiftScript.TexGroupId, () => texture.mainTexture = mgr.Get2(db.image, GiftScript.TexGroupId));
        UIEventListener.Get(btnClose).onClick = go => Close();
    }

    private void Close()
    {
        GameUIControl.Instance.DeletePanel(gameObject);
        if (allowControl)
        {
            GameUIControl.Instance.AllowControl();
        }
        if (closed != null)
        {
            closed();
        }
    }
}
