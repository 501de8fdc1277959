// Stand-in for Unity UI's RawImage (UnityEngine.UI): the game only keeps a reference to one, so it holds nothing.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
    }
}
