/*
 * Post-process ripple effect. Boom records a world position and enables the component. Each
 * rendered frame then advances t by speed and blits the source through mat, passing the wave, t
 * and the point's viewport position. When t passes Max, the component disables itself and the
 * ripple ends; a Boom call made while one is running is ignored.
 */
using UnityEngine;

public class RippleScript : MonoBehaviour 
{
    public Material mat;
    public float wave = 1.0f;

    public float speed = 0.01f;

    public float t;

    public float Max = 1.0f;
    public Player player;

    Vector3 vp;
    Vector3 vpp;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (boom)
        {
            t += speed;
            if (t > Max)
            {
                this.enabled = false;
            }

            boom = this.enabled;
            mat.SetTexture("_MainTex", source);
            mat.SetFloat("_wave", wave);

            mat.SetFloat("_t", t);

            vpp = Camera.main.WorldToViewportPoint(vp);
            // The viewport y is inverted as 1 - y before being passed to the shader as
            // _centerCoord.
            vpp.y = 1.0f - vpp.y;
            mat.SetVector("_centerCoord", vpp);
        
            Graphics.Blit(source, destination, mat);
        }
    }

    bool boom;
    public void Boom(Vector3 position)
    {
        if (boom)
        {
            return;
        }
        
        vp = position;
        boom = true;
        t = 0.0f;
        this.enabled = true;
    }
}
