using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using UnityEngine;

/// <summary>
/// Encodes a texture as a baseline JPEG when constructed; the texture's rows run bottom-up, the
/// image's top-down.
/// </summary>
public class JPGEncoder
{
    readonly byte[] _bytes;

    public JPGEncoder(Texture2D texture, float quality, bool blocking)
    {
        using (Image<RgbaVector> image = Image.LoadPixelData(TextureScale.ToPixels(texture.GetPixels()), texture.width, texture.height))
        using (MemoryStream stream = new MemoryStream())
        {
            image.Mutate(x => x.Flip(FlipMode.Vertical));
            image.SaveAsJpeg(stream, new JpegEncoder { Quality = Mathf.Clamp((int)quality, 1, 100) });
            _bytes = stream.ToArray();
        }
    }

    public byte[] GetBytes()
    {
        return _bytes;
    }
}
