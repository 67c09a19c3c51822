/*
 * Shows console overscan and action-safe margins for the attached camera, both as Scene-view
 * gizmos and as an overlay painted onto the rendered image. The Predefines setter turns the preset
 * chosen in the inspector into four width and height fractions. Both drawing paths reassign
 * Predefines from the current preset first, so inspector edits, including custom values, take
 * effect on the next draw. The gizmo path nests three camera-shaped outlines (full view, overscan,
 * action) scaled by AspectRatio. OnPostRender fills the margin bands with GL quads and outlines
 * the action rectangle.
 */
using System;
using UnityEngine;
using System.Reflection;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class TitleSafeAreaViewer : MonoBehaviour
{
    public enum ConsolePreset
    {
        None,
        MostRestrictive,
        LeastRestrictive,
        XBox360,
        XBoxOne,
        PS3,
        PS4,
        OUYA,
        GameStick,
        WiiU,
        FireTV,
        Custom
    }
    
	/// <summary>
	/// Cached getter found through reflection; it stays null when the lookup fails, so the lookup
	/// is retried on every AspectRatio read until it succeeds.
	/// </summary>
	private System.Reflection.MethodInfo screenResMethod;

    public ConsolePreset console = ConsolePreset.MostRestrictive;

    public Color OffScreen = new Color(0.09f, 0, 0, 1);    // red
    /// <summary>
    /// Tint for the band between the overscan edge and the action edge; half-transparent black, so
    /// the scene stays visible beneath it.
    /// </summary>
    public Color Warning = new Color(0, 0, 0, 0.5f);
    public Color SafeArea = Color.green;      // green

    /// <summary>
    /// When set, Start disables the component outside the editor.
    /// </summary>
    public bool editorOnly = true;
    /// <summary>
    /// When set, the gizmos are drawn even when the camera object is not selected.
    /// </summary>
    public bool showAlways = true;

    /// <summary>
    /// Read only when the preset is Custom, and re-read on every draw, so changing these updates
    /// the overlay immediately.
    /// </summary>
    public float customPercentWidthOverscan = 0.9f;
    public float customPercentHeightOverscan = 0.9f;
    public float customPercentWidthAction = 0.8f;
    public float customPercentHeightAction = 0.9f;

    /// <summary>
    /// Working fractions of full screen width and height: overscan is the outer rectangle and
    /// action the inner one. These defaults are overwritten before any drawing, because both draw
    /// paths assign Predefines first.
    /// </summary>
    float percentWidthOverscan = 0.9f;
    float percentHeightOverscan = 0.9f;
    float percentWidthAction = 0.8f;
    float percentHeightAction = 0.9f;

    Material mat;
    /// <summary>
    /// Unlit, alpha-blended, depth-write-off shader that fills with a single _Color. OnPostRender
    /// builds its Material lazily and changes that color for each layer.
    /// </summary>
    static string shader = @"Shader ""hidden/Tint Color""
{
    Properties
    {
         _Color (""Color Tint"", Color) = (1,1,1,1)
    }
    Category
    {
        Lighting Off
        ZWrite Off
        Cull off
        Blend SrcAlpha OneMinusSrcAlpha
        SubShader
        {
            Pass { Color[_Color] }
        }
    }
}";

    public ConsolePreset Predefines
    {
        get
        {
            return console;
        }
        // Presets that share a case share the same numbers. None matches no case, so the previous
        // fractions are kept and only the stored preset changes.
        set
        {
            switch (value)
            {
                case ConsolePreset.MostRestrictive:
                case ConsolePreset.XBox360:
                    percentWidthOverscan = 0.9f;
                    percentHeightOverscan = 0.9f;
                    percentWidthAction = 0.85f;
                    percentHeightAction = 0.85f;
                    break;
                case ConsolePreset.XBoxOne:
                    percentWidthOverscan = 0.9333333333333333333333333333f;
                    percentHeightOverscan = 0.9407407407407407407407407407f;
                    percentWidthAction = 0.8958333333333333333333333333f;
                    percentHeightAction = 0.9259259259259259259259259259f;
                    break;
                case ConsolePreset.PS3:
                    percentWidthOverscan = 0.9f;
                    percentHeightOverscan = 0.9f;
                    percentWidthAction = 0.85f;
                    percentHeightAction = 0.85f;
                    break;
                case ConsolePreset.LeastRestrictive:
                case ConsolePreset.PS4:
                    percentWidthOverscan = 1.0f;
                    percentHeightOverscan = 1.0f;
                    percentWidthAction = 0.9f;
                    percentHeightAction = 0.9f;
                    break;
                case ConsolePreset.WiiU:
                    percentWidthOverscan = 0.94f;
                    percentHeightOverscan = 0.94f;
                    percentWidthAction = 0.87f;
                    percentHeightAction = 0.87f;
                    break;
                case ConsolePreset.FireTV:
                    percentWidthOverscan = 0.95f;
                    percentHeightOverscan = 0.95f;
                    percentWidthAction = 0.9f;
                    percentHeightAction = 0.9f;
                    break;
                case ConsolePreset.OUYA:
                    percentWidthOverscan = 0.9f;
                    percentHeightOverscan = 0.9f;
                    percentWidthAction = 0.9f;
                    percentHeightAction = 0.9f;
                    break;
                case ConsolePreset.GameStick:
                    percentWidthOverscan = 1.0f;
                    percentHeightOverscan = 1.0f;
                    percentWidthAction = 0.9f;
                    percentHeightAction = 0.9f;
                    break;
                case ConsolePreset.Custom:
                    percentWidthOverscan = customPercentWidthOverscan;
                    percentHeightOverscan = customPercentHeightOverscan;
                    percentWidthAction = customPercentWidthAction;
                    percentHeightAction = customPercentHeightAction;
                    break;
            }
            // Assigned after the switch, so Custom copies the custom fields on each call, not just
            // when the preset changes.
            console = value;
        }
    }

    public float AspectRatio
    {
        // In the editor, tries the game view resolution from the editor's statistics, which can
        // differ from the camera's own aspect. Example: "1280x720" splits on 'x' into 1280 and
        // 720, giving about 1.778. A missing type, property or empty string falls back to
        // Camera.aspect.
        get
        {
            if (Application.isEditor)
            {
                if (screenResMethod == null)
                {
                    Type UnityStatsType = Type.GetType("UnityEditor.UnityStats,UnityEditor");
                    if (UnityStatsType != null)
                    {
                        PropertyInfo screenResProperty = UnityStatsType.GetProperty("screenRes");
                        if (screenResProperty != null)
                        {
                            screenResMethod = screenResProperty.GetGetMethod();
                        }
                    }
                }
                if (screenResMethod != null)
                {
                    string screenRes = screenResMethod.Invoke(null, null) as String;
                    if (!string.IsNullOrEmpty(screenRes))
                    {
                        String[] resArray = screenRes.Split('x');
                        int width = int.Parse(resArray[0]);
                        int height = int.Parse(resArray[1]);
                        return (float)width/(float)height;
                    }
                }
            }
            return GetComponent<Camera>().aspect;
        }
    }

	void Start ()
    {
	    // Gizmo drawing also checks enabled, so a disabled component draws nothing there.
	    if(!Application.isEditor && editorOnly)
        {
            enabled = false;
            return;
        }
	    // Cleared here so that OnPostRender builds the material on first use.
	    mat = null;
	}

    void OnDrawGizmos()
    {
        // Unity calls this for every object, not only the selected one; forwarding makes the
        // outlines appear without selection when showAlways is set.
        if(!showAlways)
        {
            return;
        }
        OnDrawGizmosSelected();
    }

	void OnDrawGizmosSelected ()
    {
	    if(GetComponent<Camera>() == null || console == ConsolePreset.None || !enabled)
        {
            return;
        }

        // Reapplied so that a preset or custom value changed in the inspector is used at once.
        Predefines = console;

        // Drawn from the outermost outline inward: full view, overscan, then action area.
        Gizmos.color = OffScreen;
	    DrawFrustum(1f, 1f);
        Gizmos.color = Warning;
	    DrawFrustum(percentWidthOverscan, percentHeightOverscan);
        Gizmos.color = SafeArea;
	    DrawFrustum(percentWidthAction, percentHeightAction);
	}

    /// <summary>
    /// Draws the camera volume shrunk to the given width and height fractions of the view, so each
    /// call outlines one safe region in world space.
    /// </summary>
    void DrawFrustum(float percentageW, float percentageH)
    {
        if (GetComponent<Camera>().orthographic)
        {
            // orthographicSize is half the view height, so these are half-extents. Example: size
            // 5, aspect 16/9, fractions 0.9 give a half-width of 8.889*0.9 = 8 and a half-height
            // of 4.5.
            float camSize = GetComponent<Camera>().orthographicSize;
            float camWidth = camSize*AspectRatio;
            camWidth *= percentageW;
            camSize *= percentageH;
            // Corners are built in camera-local space at the near and far planes and then moved to
            // world space; the twelve lines below form the box edges.
            Vector3 v0 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth, camSize,
                                                                            GetComponent<Camera>().nearClipPlane));
            Vector3 v1 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth, camSize,
                                                                            GetComponent<Camera>().nearClipPlane));
            Vector3 v2 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth, -camSize,
                                                                            GetComponent<Camera>().nearClipPlane));
            Vector3 v3 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth, -camSize,
                                                                            GetComponent<Camera>().nearClipPlane));

            Vector3 v01 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth, camSize,
                                            GetComponent<Camera>().farClipPlane));
            Vector3 v11 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth, camSize,
                                                       GetComponent<Camera>().farClipPlane));
            Vector3 v21 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth, -camSize,
                                                       GetComponent<Camera>().farClipPlane));
            Vector3 v31 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth, -camSize,
                                                       GetComponent<Camera>().farClipPlane));

            Gizmos.DrawLine(v0, v1);
            Gizmos.DrawLine(v1, v2);
            Gizmos.DrawLine(v2, v3);
            Gizmos.DrawLine(v3, v0);

            Gizmos.DrawLine(v01, v11);
            Gizmos.DrawLine(v11, v21);
            Gizmos.DrawLine(v21, v31);
            Gizmos.DrawLine(v31, v01);

            Gizmos.DrawLine(v0, v01);
            Gizmos.DrawLine(v1, v11);
            Gizmos.DrawLine(v2, v21);
            Gizmos.DrawLine(v3, v31);
        }
        else
        {
            // tan(fov/2) is the half-height of the view at distance 1. Example: fov 60 gives about
            // 0.577 and, at aspect 16/9, a half-width of about 1.026.
            float camHeight = Mathf.Tan(Mathf.Deg2Rad*(GetComponent<Camera>().fieldOfView/2f));
            float camWidth = camHeight*AspectRatio;
            float camDepth = 1.0f; //depth of the frustum

            // Scaling the tangent scales the screen-space extent linearly, so a 0.9 fraction lands
            // on 90% of the image.
            camWidth *= percentageW;
            camHeight *= percentageH;
            Vector3 lineOrigin = GetComponent<Camera>().transform.position;
            // Multiplying the unit-depth corner by farClipPlane places it on the far plane. The
            // pyramid is drawn from the camera position out to those four corners.
            Vector3 v0 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth,
                                                                camHeight, camDepth)
                                                                *GetComponent<Camera>().farClipPlane);
            Vector3 v1 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth,
                                                                camHeight, camDepth)
                                                                *GetComponent<Camera>().farClipPlane);
            Vector3 v2 = GetComponent<Camera>().transform.TransformPoint(new Vector3(-camWidth,
                                                                -camHeight, camDepth)
                                                                *GetComponent<Camera>().farClipPlane);
            Vector3 v3 = GetComponent<Camera>().transform.TransformPoint(new Vector3(camWidth,
                                                                -camHeight, camDepth)
                                                                *GetComponent<Camera>().farClipPlane);

            Gizmos.DrawLine(lineOrigin, v0);
            Gizmos.DrawLine(lineOrigin, v1);
            Gizmos.DrawLine(lineOrigin, v2);
            Gizmos.DrawLine(lineOrigin, v3);

            Gizmos.DrawLine(v0, v1);
            Gizmos.DrawLine(v1, v2);
            Gizmos.DrawLine(v2, v3);
            Gizmos.DrawLine(v3, v0);
        }
    }

    /// <summary>
    /// Draws a rectangular frame as four non-overlapping quads, in the 0..1 coordinates set by
    /// LoadOrtho. The frame's outer edge is inset by 1-max and its inner edge by min. Because the
    /// side quads span only minY to 1-minY, no area is blended twice.
    /// </summary>
    void RenderRect(float minX, float minY, float maxX, float maxY)
    {
        // Bottom band, full frame width.
        GL.Vertex3(1-maxX, 1-maxY, 0.0f);
        GL.Vertex3(maxX, 1-maxY, 0.0f);
        GL.Vertex3(maxX, minY, 0.0f);
        GL.Vertex3(1-maxX, minY, 0.0f);

        // Top band, full frame width.
        GL.Vertex3(1-maxX, maxY, 0.0f);
        GL.Vertex3(maxX, maxY, 0.0f);
        GL.Vertex3(maxX, 1-minY, 0.0f);
        GL.Vertex3(1-maxX, 1-minY, 0.0f);

        // Left band, between the top and bottom bands.
        GL.Vertex3(1-maxX, 1-minY, 0.0f);
        GL.Vertex3(minX, 1-minY, 0.0f);
        GL.Vertex3(minX, minY, 0.0f);
        GL.Vertex3(1-maxX, minY, 0.0f);

        // Right band, between the top and bottom bands.
        GL.Vertex3(1-minX, 1-minY, 0.0f);
        GL.Vertex3(maxX, 1-minY, 0.0f);
        GL.Vertex3(maxX, minY, 0.0f);
        GL.Vertex3(1-minX, minY, 0.0f);
    }

    void OnPostRender()
    {
        if (console == ConsolePreset.None)
        {
            return;
        }

        // Reapplied each frame so the fractions follow the current preset and custom fields.
        Predefines = console;

        if (mat == null)
        {
            mat = new Material(shader);
        }

        // Margin on each side is half the excluded fraction. Example: overscan 0.9 gives 0.05 per
        // side; action 0.85 gives 0.075 per side.
        float outerPercentageH = (1.0f - percentHeightOverscan) / 2;
        float outerPercentageW = (1.0f - percentWidthOverscan) / 2;
        float innerPercentageH = (1.0f - percentHeightAction) / 2;
        float innerPercentageW = (1.0f - percentWidthAction) / 2;

        GL.PushMatrix();
        // Maps x and y from 0 to 1 across the viewport; PushMatrix and PopMatrix keep the camera
        // matrices intact around it.
        GL.LoadOrtho(); // Note: z value of vertices don't matter when using LoadOrtho()
        // Clears depth only, not color, so the overlay draws over the finished frame without being
        // hidden by scene depth.
        GL.Clear(true, false, Color.white);

        // The color is set before SetPass because the pass takes the material's current values for
        // the following GL batch.
        mat.color = OffScreen;
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        // Band from the screen edge in to the overscan margin (0 to 0.05 in the example).
        RenderRect(outerPercentageW, outerPercentageH, 1.0f, 1.0f);
        GL.End();

        mat.color = Warning;
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        // Band from the overscan margin in to the action margin (0.05 to 0.075 in the example).
        RenderRect(innerPercentageW, innerPercentageH, 1.0f-outerPercentageW, 1.0f-outerPercentageH);
        GL.End();

        //draw safearea line
        mat.color = SafeArea;
        mat.SetPass(0);
        // GL.LINES joins the vertices in pairs, so these eight vertices make four separate edges:
        // bottom, top, left and right of the action rectangle.
        GL.Begin(GL.LINES);
        GL.Vertex3(innerPercentageW, innerPercentageH, 0.1f);
        GL.Vertex3(1.0f-innerPercentageW, innerPercentageH, 0.1f);
        GL.Vertex3(1.0f-innerPercentageW, 1.0f-innerPercentageH, 0.1f);
        GL.Vertex3(innerPercentageW, 1.0f-innerPercentageH, 0.1f);
        GL.Vertex3(innerPercentageW, 1.0f-innerPercentageH, 0.1f);
        GL.Vertex3(innerPercentageW, innerPercentageH, 0.1f);
        GL.Vertex3(1.0f-innerPercentageW, 1.0f-innerPercentageH, 0.1f);
        GL.Vertex3(1.0f-innerPercentageW, innerPercentageH, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
} 
