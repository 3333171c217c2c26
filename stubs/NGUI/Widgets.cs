// Stand-in for NGUI's widgets: UIWidget (alpha, color, material/texture and the draw call
// NGUI gives a drawn widget), UILabel, UISprite, UITexture, UISlider, UIInput, UIDrawCall.
using UnityEngine;

public partial class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Material mMat;
    [SerializeField] protected Texture mTexture;
    UIDrawCall mDrawCall;

    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    /// <summary>NGUI batches a widget that is shown and has something to draw; until then null.</summary>
    public UIDrawCall drawCall
    {
        get
        {
            if (!isActiveAndEnabled || (material == null && mainTexture == null)) return null;
            return mDrawCall ?? (mDrawCall = new UIDrawCall());
        }
    }
}

public partial class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public partial class UISprite : UIWidget
{
    [SerializeField] protected string mSpriteName;
    [SerializeField] protected float mFillAmount = 1f;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public partial class UITexture : UIWidget { }

public partial class UISlider : MonoBehaviour
{
    [SerializeField] protected float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public partial class UIInput : MonoBehaviour
{
    [SerializeField] protected string mValue = "";
    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

/// <summary>The batch a widget is drawn in (NGUI makes it; here a plain holder of the queue).</summary>
public partial class UIDrawCall : MonoBehaviour
{
    public int finalRenderQueue = 3000;
}
