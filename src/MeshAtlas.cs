using UnityEngine;

// A sprite drawn on a 3D mesh of the map, named like an NGUI sprite.
public class MeshAtlas : MonoBehaviour
{
    public string spriteName;
}
