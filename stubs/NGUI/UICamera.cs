// Stand-in for NGUI's UICamera: holds the layers whose widgets receive taps (taps are the host calling handlers).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public LayerMask eventReceiverMask = -1;
}
