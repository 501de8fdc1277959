// Stand-in for Unity UI's Text (UnityEngine.UI): holds the text it shows (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string mText = string.Empty;

        public string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; }
        }
    }
}
