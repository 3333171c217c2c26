/*
 * Keeps a renderer drawn in step with an NGUI UITexture on the same object by copying the
 * texture's draw call render queue onto the renderer's material. When enabled in play mode it
 * waits until the widget has a draw call and applies the queue once. With onUpdate set, it keeps
 * copying the queue every frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UIRQModifer<T> : MonoBehaviour where T : Renderer
{
    private Material mMat;

    private UITexture widget;

    [SerializeField]
    private bool onUpdate = true;

    /// <summary>
    /// Ready only when the widget, the material and a draw call exist and the widget has a material
    /// or a texture.
    /// </summary>
    private bool isValid
    {
        get
        {
            return this.widget != null && this.mMat != null && this.widget.drawCall != null && (this.widget.material != null || this.widget.mainTexture != null);
        }
    }

    private void Update()
    {
        if (this.onUpdate && this.isValid)
        {
            this.mMat.renderQueue = this.widget.drawCall.finalRenderQueue;
        }
    }

    private void OnDestroy()
    {
        this.widget = null;
        this.mMat = null;
    }

    private void OnEnable()
    {
        if (this.widget == null)
        {
            this.widget = this.FindWidget();
        }
        if (this.mMat == null)
        {
            this.mMat = this.FindMaterial();
        }
        if (Application.isPlaying)
        {
            base.StartCoroutine(this.FindDrawCall());
        }
    }

    /// <summary>
    /// Checks once per frame until isValid holds.
    /// </summary>
    private IEnumerator FindDrawCall()
    {
        while (!this.isValid)
        {
            yield return 1;
        }
        this.mMat.renderQueue = this.widget.drawCall.finalRenderQueue;
    }

    private UITexture FindWidget()
    {
        return base.GetComponent<UITexture>();
    }

    /// <summary>
    /// Renderer.material gives this renderer its own material instance, so the queue change leaves
    /// the shared asset alone; subclasses may supply a different material.
    /// </summary>
    protected virtual Material FindMaterial()
    {
        T component = base.GetComponent<T>();
        if (component != null)
        {
            return component.material;
        }
        return null;
    }
}
