/*
 * Resizes a texture's pixels with ImageSharp's triangle resampler and returns the result as a
 * TextureScale holding the width, height and scaled pixel array. ToPixels turns Unity colours into
 * ImageSharp RGBA vectors, and JPGEncoder uses it as well. PushPixelsToTexture turns the vectors
 * back into colours.
 */
using System;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using UnityEngine;
using Color = UnityEngine.Color;

/// <summary>
/// Bilinear scaling of a texture on a worker thread. The callback may run on that worker, so the
/// scaled pixels are put into a texture later, on the main thread, by PushPixelsToTexture.
/// </summary>
public class TextureScale
{
    readonly int _width;
    readonly int _height;
    readonly RgbaVector[] _pixels;

    TextureScale(int width, int height, RgbaVector[] pixels)
    {
        _width = width;
        _height = height;
        _pixels = pixels;
    }

    public static void BilinearAsynch(Texture2D source, int width, int height, Action<TextureScale> done)
    {
        // The pixels and size are read here, on the calling thread, so the task works only on
        // these values and never touches the Texture2D.
        Color[] colors = source.GetPixels();
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        Task.Run(() =>
        {
            try
            {
                RgbaVector[] scaled = new RgbaVector[width * height];
                using (Image<RgbaVector> image = Image.LoadPixelData(ToPixels(colors), sourceWidth, sourceHeight))
                {
                    image.Mutate(x => x.Resize(width, height, KnownResamplers.Triangle));
                    image.CopyPixelDataTo(scaled);
                }
                done(new TextureScale(width, height, scaled));
            }
            catch (Exception e)
            {
                // On a failure the error is only logged and done is never called, so a caller
                // waiting on it receives nothing.
                Debug.LogError("TextureScale: " + e);
            }
        });
    }

    public static RgbaVector[] ToPixels(Color[] colors)
    {
        return Array.ConvertAll(colors, c => new RgbaVector(c.r, c.g, c.b, c.a));
    }

    public Texture2D PushPixelsToTexture()
    {
        Texture2D texture = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
        texture.SetPixels(Array.ConvertAll(_pixels, p => new Color(p.R, p.G, p.B, p.A)));
        texture.Apply();
        return texture;
    }
}
