/*
 * Captures the screen into a Texture2D once, right after the camera renders, then notifies
 * ResultHandler and removes itself.
 */
using Object = UnityEngine.Object;
using System;
using UnityEngine;

public class RenderTextureCapture : MonoBehaviour {
    public string Filename;
    public Texture Texture;
    public Action ResultHandler;
    private float awake_time;
    private bool saved_screen_capture;
    private const float wakeUpTime = 0.2f;

    private void Awake() {
        this.awake_time = Time.time;
        this.saved_screen_capture = false;
    }

    /// <summary>
    /// OnPostRender runs on a camera's GameObject. Destroying this component afterwards makes the
    /// capture happen only once.
    /// </summary>
    private void OnPostRender() {
        this.Take();
        if (this.ResultHandler != null) {
            this.ResultHandler();
        }
        GameObject.Destroy(this);
    }

    protected void Take() {
        Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from the active render target, which after rendering holds the
        // camera's frame, at full screen size.
        texture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        texture2D.Apply();
        this.Texture = texture2D;
    }
}
