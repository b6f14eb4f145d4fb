using UnityEngine;

/// <summary>
/// Paints a kit texture from a model whose colour channels mark the parts: red the shirt, green
/// the shorts, blue the socks. A strong channel (0.75 and up) takes the part's first colour, a weaker
/// one its second; grey pixels (lines, badge) and the alpha are kept from the model.
/// </summary>
public class Uniform
{
	public Color tSort1, tSort2;	// shirt
	public Color sort1, sort2;		// shorts
	public Color corap1, corap2;	// socks
	public Texture2D texture;
	Texture2D _model;

	public Uniform(Color c1, Color c2)
	{
		tSort1 = c1; tSort2 = c2;
		sort1 = c2; sort2 = c1;
		corap1 = c1; corap2 = c2;
	}

	public void SetModel(Texture2D model)
	{
		_model = model;
	}

	public void ApplyColors()
	{
		if (_model == null) return;
		Color[] pixels = _model.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			Color p = pixels[i];
			float max = System.Math.Max(p.r, System.Math.Max(p.g, p.b));
			if (max - System.Math.Min(p.r, System.Math.Min(p.g, p.b)) < 0.1f) continue;
			bool first = max >= 0.75f;
			Color c = (max == p.r) ? (first ? tSort1 : tSort2) : (max == p.g) ? (first ? sort1 : sort2) : (first ? corap1 : corap2);
			c.a = p.a;
			pixels[i] = c;
		}
		texture = new Texture2D(_model.width, _model.height);
		texture.SetPixels(pixels);
		texture.Apply();
	}
}
