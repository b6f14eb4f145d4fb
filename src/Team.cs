using UnityEngine;

/// <summary>
/// A league team of the old online flow (League, Match, AnaMenu, MenuTaktik): names, colours,
/// logo and its four kits.
/// </summary>
public class Team
{
	public int id;
	public int lig_id;
	public int yildiz;
	public string ad;
	public string kisa_ad;
	public Color color1;
	public Color color2;
	public Texture logo;
	public Uniform forma1;
	public Uniform forma2;
	public Uniform forma3;
	public Uniform gkForma;
	public Texture2D formaTexture;
	public Texture2D gkFormaTexture;
}
