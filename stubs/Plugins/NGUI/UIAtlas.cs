// Stand-in for NGUI 2.x UIAtlas: the sprite atlas a UISprite names its sprites in (no art is held).
using UnityEngine;

/// <summary>
/// An empty body, unlike NGUI's UIAtlas, which holds a material and sprite list.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}
