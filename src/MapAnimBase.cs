/*
 * Base for map animations: Play and Stop here just set isPlaying, and subclasses override them to
 * do more.
 */
using UnityEngine;

/// <summary>
/// 地图动画基类：CheckRender在物体被绘制时播放，不被绘制时停止。
/// </summary>
public class MapAnimBase : MonoBehaviour
{
    public bool isPlaying { get; protected set; }

    public virtual void Play()
    {
        isPlaying = true;
    }

    public virtual void Stop()
    {
        isPlaying = false;
    }
}
