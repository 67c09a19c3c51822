using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class sets up the material for the HeatHazeCamera Postprocessing effect.
/// Should be attached to the SpriteRenderer gameobject that will have a heat haze effect on it.
/// </summary>
public class HeatHaze : MonoBehaviour
{
    public float Weight = 0.005f;
    public Vector2 Velocity = new Vector2(0, -1);
    public Vector2 HeightAndWidth = new Vector2(1, 1);
    public bool isSprite;
    public bool isUIImage;
    public bool FlipUVY;

    private Material mat;
	// Use this for initialization
	void Start ()
    {
        if (!isUIImage)
        {
            // Renderer.material gives this object its own material instance, so these settings
            // affect only this object.
            mat = GetComponent<Renderer>().material;
        }
        else
        {
            mat = GetComponent<Image>().materialForRendering;
        }
        //We only need the camera texture if on a UI image.  Sprites don't need this.
        if (!isSprite && !isUIImage)
        {
            mat.SetTexture("_MainTex", HeatHazeCamera.thisHeatHazePostProcess.camera.targetTexture);
        }
        //set the weight of the shader
        mat.SetFloat("_Weight", Weight);

        //set the velocity used in the shader
        mat.SetVector("_Velocity", Velocity);

        // HeightAndWidth.x is the width and y is the height.
        mat.SetFloat("_Height", HeightAndWidth.y);

        mat.SetFloat("_Width", HeightAndWidth.x);

        // FlipUVY applies on every platform except the Windows player, where flipY is always 0.
        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            mat.SetInt("flipY", FlipUVY ? 1 : 0);
        }
        else
        {
            mat.SetInt("flipY", 0);
        }
	}
}
