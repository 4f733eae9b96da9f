/*
 * Renders four screen-sized buffers (albedo, normals, depth and world position) each frame and
 * draws them as on-screen thumbnails. A child camera copies the main camera and re-renders the
 * scene once per buffer with a replacement shader. Start must run before the first frame, because
 * it finds both cameras, builds the materials whose shaders are used, and allocates the textures.
 */
using UnityEngine;

/// <summary>
/// Needs a Camera on this object, since Unity calls OnPreRender only on scripts attached to a
/// camera, and the camera that renders the buffers as its first child.
/// </summary>
public class BufferGen : MonoBehaviour
{
    private Camera BufferCam;
    private Camera MainCam;
    private RenderTexture BufferAlbedo;
    private RenderTexture BufferNormals;
    private RenderTexture BufferDepth;
    private RenderTexture BufferPosition;
    private Material MatAlbedo;
    private Material MatNormals;
    private Material MatDepth;
    private Material MatPosition;

    private void OnGUI()
    {
        GUI.DrawTexture(new Rect(10, 10, 250, 200), BufferAlbedo);
        GUI.DrawTexture(new Rect(10, 220, 250, 200), BufferNormals);
        GUI.DrawTexture(new Rect(10, 430, 250, 200), BufferDepth);
        GUI.DrawTexture(new Rect(10, 630, 250, 200), BufferPosition);
    }

    /// <summary>
    /// Materials and buffers are created here so that they exist before the first OnPreRender and
    /// OnGUI read them.
    /// </summary>
    private void Start()
    {
        MainCam = GetComponent<Camera>();
        BufferCam = transform.GetChild(0).GetComponent<Camera>();
        ResetMaterials();
        ResetBuffer();
    }

    private void OnPreRender()
    {
        BufferCam.CopyFrom(MainCam);
        // CopyFrom also copies the main camera's rendering path, so forward is set again after it
        // on every frame.
        BufferCam.renderingPath = RenderingPath.Forward;
        UpdateBuffer();
        BufferCam.targetTexture = null; //If we don't set this, RenderWithShader will inadvertently render to our buffer cam
    }
    public void UpdateBuffer()
    {
        BufferCam.targetTexture = BufferAlbedo;
        // With the "RenderType" tag, each object is drawn with the replacement subshader whose
        // RenderType matches its own; objects with no match are not drawn.
        BufferCam.RenderWithShader(MatAlbedo.shader, "RenderType");
        BufferCam.targetTexture = BufferNormals;
        BufferCam.RenderWithShader(MatNormals.shader, "RenderType");
        BufferCam.targetTexture = BufferDepth;
        BufferCam.RenderWithShader(MatDepth.shader, "RenderType");
        BufferCam.targetTexture = BufferPosition;
        BufferCam.RenderWithShader(MatPosition.shader, "RenderType");
    }
    /// <summary>
    /// Sizes come from the screen at the time of the call, so a 1920x1080 screen gives four
    /// 1920x1080 textures with 24-bit depth; call again after the screen size changes.
    /// </summary>
    public void ResetBuffer()
    {
        var W = Screen.width;
        var H = Screen.height;

        DestroyImmediate(BufferAlbedo);
        DestroyImmediate(BufferNormals);
        DestroyImmediate(BufferDepth);
        DestroyImmediate(BufferPosition);

        BufferAlbedo = new RenderTexture(W, H, 24);
        BufferNormals = new RenderTexture(W, H, 24);
        BufferDepth = new RenderTexture(W, H, 24);
        BufferPosition = new RenderTexture(W, H, 24);
    }
    public void ResetMaterials()
    {
        MatAlbedo = new Material(Shader.Find("velvoRix/UnlitAlbedo"));
        MatNormals = new Material(Shader.Find("velvoRix/WorldNormal"));
        MatPosition = new Material(Shader.Find("velvoRix/WorldPosition"));
        MatDepth = new Material(Shader.Find("Hidden/Camera-DepthTexture"));
    }
}
