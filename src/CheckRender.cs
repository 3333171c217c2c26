/*
 * Plays the sibling MapAnimBase only while this object is being rendered: OnWillRenderObject
 * stamps the time on each rendered frame, and Update compares that stamp with last frame's.
 */
using UnityEngine;

public class CheckRender : MonoBehaviour {
    float lastTime = 0.0f;
    float currTime = 0.0f;
    MapAnimBase mapAnim;

    void Start() {
        mapAnim = GetComponent<MapAnimBase>();
    }

    void Update() {
        bRendering = lastTime != currTime;
        lastTime = currTime;

        if (bRendering != mapAnim.isPlaying) {
            if (bRendering) {
                mapAnim.Play();
            } else {
                mapAnim.Stop();
            }
        }
    }

    void OnWillRenderObject() {
        currTime = Time.time;
    }

    public bool bRendering {
        get;
        private set;
    }
}
