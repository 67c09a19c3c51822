// Plain stand-in for the 2D toolkit: a sprite collection asset.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
