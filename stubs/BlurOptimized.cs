// Stand-in for Standard Assets' blur image effect, a part of Unity's renderer, which is not rebuilt:
// a plain behaviour that the game switches on and off, and that blurs nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}
