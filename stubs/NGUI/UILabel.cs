// Stand-in for NGUI's UILabel: holds the text and its style; printedSize is measured plainly from the characters and fontSize.
using UnityEngine;

public class UILabel : UIWidget
{
    private string mText = string.Empty;

    public int fontSize = 16;
    public int spacingX = 0;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Font trueTypeFont;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    // Width of the widest line and height of all lines: a wide (Hangul, CJK) character takes fontSize, others half of it.
    public Vector2 printedSize
    {
        get
        {
            string[] lines = mText.Replace("\r\n", "\n").Split('\n');
            float maxWidth = 0f;
            foreach (string line in lines)
            {
                float lineWidth = 0f;
                foreach (char c in line)
                {
                    // No glyph metrics: "Hi" at fontSize 16, spacingX 0, measures 16 by 16.
                    lineWidth += c >= 0x1100 ? fontSize : fontSize * 0.5f;
                }
                if (line.Length > 1)
                {
                    lineWidth += spacingX * (line.Length - 1);
                }
                if (lineWidth > maxWidth)
                {
                    maxWidth = lineWidth;
                }
            }
            return new Vector2(maxWidth, lines.Length * fontSize);
        }
    }

    // NGUI readies its text settings here before measuring; printedSize measures on demand, so there is nothing to ready.
    public void UpdateNGUIText()
    {
    }
}
