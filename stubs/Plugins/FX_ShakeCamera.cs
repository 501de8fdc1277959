// Stand-in for MagicalFX's FX_ShakeCamera: a camera shake started by a bullet; nothing is drawn, so the shake moves nothing.
using UnityEngine;

namespace MagicalFX
{
    public class FX_ShakeCamera : MonoBehaviour
    {
        public void DoShake()
        {
        }
    }
}
