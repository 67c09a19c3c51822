// Plain stand-in for the 2D toolkit: a sprite drawn by the MeshRenderer beside it; it keeps the name of the sprite it shows.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
    [SerializeField]
    private string spriteName;

    public string CurrentSpriteName
    {
        get { return spriteName; }
    }

    public void SetSprite(string name)
    {
        spriteName = name;
    }
}
