// Stand-in for the NGUI user interface library: the widgets the game sets (labels, sprites,
// panels, sliders), atlases and fonts with their replacement references, and the UI root. No
// drawing; a label wraps its text at lineWidth with a fixed glyph width so processedText shows the
// wrapping.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
}

public class UILabel : UIWidget
{
	/// <summary>Each glyph is this wide, in the label's local units.</summary>
	public const float GlyphWidth = 1f;
	private string _text = "";

	public string text { get { return _text; } set { _text = value ?? ""; } }
	public int lineWidth { get; set; }
	public bool shrinkToFit { get; set; }

	/// <summary>The text wrapped at lineWidth (in scaled glyph widths); the same text when it fits.</summary>
	public string processedText
	{
		get
		{
			if(lineWidth <= 0) return _text;
			float glyph = GlyphWidth * Mathf.Max(transform.localScale.x, 1e-6f);
			int perLine = Mathf.Max(1, (int)(lineWidth / glyph));
			var lines = new List<string>();
			foreach(string paragraph in _text.Split('\n'))
			{
				var line = new StringBuilder();
				foreach(string word in paragraph.Split(' '))
				{
					if(line.Length > 0 && line.Length + 1 + word.Length > perLine)
					{
						lines.Add(line.ToString());
						line.Clear();
					}
					if(line.Length > 0) line.Append(' ');
					line.Append(word);
				}
				lines.Add(line.ToString());
			}
			return string.Join("\n", lines);
		}
	}

	/// <summary>The size of the processed text in glyphs (widest line by line count).</summary>
	public Vector2 relativeSize
	{
		get
		{
			if(_text.Length == 0) return Vector2.zero;
			string[] lines = processedText.Split('\n');
			int widest = 0;
			foreach(string line in lines) widest = Mathf.Max(widest, line.Length);
			return new Vector2(widest * GlyphWidth, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; } = "";
}

public class UIPanel : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	public float sliderValue { get; set; } = 1f;
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement { get; set; }
	public Material spriteMaterial { get; set; } = new Material { mainTexture = new Texture2D() };
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement { get; set; }
	public Material material { get; set; } = new Material { mainTexture = new Texture2D() };
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int activeHeight { get { return manualHeight; } }
}
