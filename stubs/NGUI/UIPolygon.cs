// Stand-in for Unity UI Extensions' UIPolygon (UnityEngine.UI.Extensions): a polygon graph with one distance (0..1) per
// vertex; UpdateGraph redraws it from them, and nothing is drawn here.
namespace UnityEngine.UI.Extensions
{
    public class UIPolygon : MonoBehaviour
    {
        public float[] VerticesDistances = new float[8];

        public void UpdateGraph()
        {
        }
    }
}
