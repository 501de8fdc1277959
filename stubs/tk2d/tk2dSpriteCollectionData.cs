// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection (no art); the game only names the type.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
