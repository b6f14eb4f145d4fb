/*
 * Shows each team's point breakdown after a match, read from the Match statics, and lets the
 * player continue. Start hides every arrow and writes each value; other scripts reach the instance
 * through current to call ShowArrows and WriteTotalScore.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuKazanim : MonoBehaviour
{
	public static MenuKazanim current;
	public BitButton btn_devam;
	public BitPicture[] arrows1;
	public BitPicture[] arrows2;
	public BitLabel puanKazanim;
	public BitLabel puanGal1;
	public BitLabel puanBer1;
	public BitLabel puanMal1;
	public BitLabel puanSkor1;
	public BitLabel puanGal2;
	public BitLabel puanBer2;
	public BitLabel puanMal2;
	public BitLabel puanSkor2;
	public Color[] colors;
	private BitControl _control;
	
	public MenuKazanim() {		
	}
	
	void Awake() {
		current = this;
		
		_control = GetComponent<BitControl>();
		btn_devam.MouseClick += new MouseClickEventHandler(btn_devam_click);
	}
	
	// Use this for initialization
	void Start () {
		foreach (BitPicture a in arrows1) a.Visible = false;
		foreach (BitPicture a in arrows2) a.Visible = false;
		
		WriteLabelValue(puanKazanim, 0);
		WriteLabelValue(puanGal1, Match.t1_gal_puan);
		WriteLabelValue(puanBer1, Match.t1_ber_puan);
		WriteLabelValue(puanMal1, Match.t1_mal_puan);
		WriteLabelValue(puanSkor1, Match.t1_skor_puan);
		
		WriteLabelValue(puanGal2, Match.t2_gal_puan);
		WriteLabelValue(puanBer2, Match.t2_ber_puan);
		WriteLabelValue(puanMal2, Match.t2_mal_puan);
		WriteLabelValue(puanSkor2, Match.t2_skor_puan);
	}
	
	private void WriteLabelValue(BitLabel label, int value) {
		// Positive values get a "+" prefix and colors[0]; zero and negative values get colors[1]
		// and no prefix, e.g. 3 shows "+3" and -2 shows "-2".
		label.Text = (value > 0 ? "+" : string.Empty) + value;
		label.Color = value > 0 ? colors[0] : colors[1];
	}

	public void ShowArrows(int arrow, bool scoreArrow) {
		// Arrows are shown on the side whose id is 1; index 3 of each array is the score arrow, so
		// both arrays need at least four entries.
		if (Match.t1_id == 1) {
			arrows1[arrow].Visible = true;
			arrows1[3].Visible = scoreArrow;
		}
		else {
			arrows2[arrow].Visible = true;
			arrows2[3].Visible = scoreArrow;
		}
	}
	
	public void WriteTotalScore(int value) {
		WriteLabelValue(puanKazanim, value);
		// The suffix is added after formatting, so 5 reads "+5P".
		puanKazanim.Text += "P";
	}
	
	private void btn_devam_click(object sender, MouseEventArgs e) {
		// On PC the continue button calls the page-side function exitAndGoMatch; on other
		// platforms it loads the match scene directly.
		if (Game.isPC) Application.ExternalCall("exitAndGoMatch", string.Empty);
		else Application.LoadLevel("_loadMatch");	
	}
}
