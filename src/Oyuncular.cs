/*
 * Shows the player list and the selected player's profile. On start it binds a grid with one row
 * per entry in User.players and shows the first player's profile. ShowProfil fills the personal
 * data, league stats, card and injury icons and attribute bars, then turns five derived scores
 * into points on the pyramid's axes. DrawPyramidLine, set as the pyramid's AfterDraw, joins those
 * points. Grid row callbacks come from Taktik.current, and RowIndexChanged restyles a row
 * depending on whether its player has a tactics point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

public class Oyuncular : BaseGUIMenu
{
	// Singleton
	public static Oyuncular current;

	public GridController grid;
	public Color activeRowColor;
	public BitControl moveIcon;
	public BitPicture p_photo;
	public BitLabel p_name;
	public BitGroup pyramid;

	Player _selPlayer;
	GridRow _oldRow;
	Color _oldRowColor;
	/// <summary>
	/// pyramidPos is the pyramid group's top-left corner, and each pt_ value is the centre of a
	/// marker sprite shifted by it; pt_axis is the shared origin of all five axes.
	/// </summary>
	Vector2 pyramidPos, pt_axis, pt_gk, pt_tech, pt_speed, pt_defence, pt_attack;
	/// <summary>
	/// End points of the stat polygon, recomputed by UpdatePyramidLines and read on every
	/// DrawPyramidLine call.
	/// </summary>
	Vector2 c_gk, c_tech, c_speed, c_defence, c_attack;
	Color _lineColor = Trans.MakeColor(255, 255, 255, 255);
	
	protected override void OnAwake() 
	{
		current = this;
	}

	protected override void OnStart()
	{
        // Grid init
		grid.NewRowAdded = Taktik.current.NewRowAdded;
		// These delegates are read from Taktik.current, so Taktik must be awake before this
		// OnStart runs.
		grid.RowCompare = Taktik.current.RowCompare;
		grid.RowIndexChanged = RowIndexChanged;

        moveIcon.Visible = false;

        // Pyramid init
        pyramid.AfterDraw = DrawPyramidLine;
        pyramidPos = new Vector2(pyramid.Position.x, pyramid.Position.y);
		// Child sprite positions are offset by the group's corner so that every axis point lies in
		// one coordinate frame.
		pt_axis = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_axis").Position.center;
        pt_gk = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_gk").Position.center;
        pt_tech = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_tech").Position.center;
        pt_speed = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_speed").Position.center;
        pt_defence = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_defence").Position.center;
        pt_attack = pyramidPos + pyramid.GetControlInChildren<BitSprite>("pt_attack").Position.center;

        // Must come after the pt_ values are set, because LoadGrid calls ShowProfil, which builds
        // the pyramid from them.
        LoadGrid();
	}
	
    //**** GRID HANDLES ****//

	/**
    * Initially loads players from User.players and show detail of first row 
    */
	void LoadGrid()
	{
		// The table is built only once; if the grid already has a table, nothing is reloaded and
		// no profile is shown.
		if(grid.table == null)
		{
			JSTable t = new JSTable();
            foreach(var p in User.players)
            {
                Dictionary<string, object> d= new Dictionary<string, object>();
                d["object"] = p;
                // Numbers below 10 get two leading spaces so names line up: number 7 gives "  7
                // name" and number 12 gives "12   name".
                d["adi"] = (p.data.per.number<10? "  " + p.data.per.number: p.data.per.number.ToString()) + "   " + p.data.per.name;
                d["pozisyon"] = p.data.per.playPos[0];
                t.rows.Add(d);
            }
			grid.BindTable(t);
			// Requires User.players to be non-empty, since the first row is read directly.
			ShowProfil(grid.rows[0].data as Player);
        }
    }

	/**
	 * Eger secili satır değişir ise burası tetikleniyor
	 */
	void RowIndexChanged(object sender, GridRow row)
	{
		Player p = row.data as Player;
		// A player with a tactics point gets a fully opaque name, a shirt in the handler's colour
		// and the point's position. Any other player is dimmed (name alpha 0.6, shirt alpha 0.4)
		// and shows the first play position.
		if(p.tacticsHandler.point != null) {
			row["adi"].Color = new Color(1f, 1f, 1f, 1f);
			row["forma"].Color = p.tacticsHandler.Color;
			row["pozisyon"].Text = p.tacticsHandler.point.position.ToString();
		}else{
			row["adi"].Color = new Color(1f, 1f, 1f, 0.6f);
			row["forma"].Color = new Color(1f, 1f, 1f, 0.4f);
			row["pozisyon"].Text = p.data.per.playPos[0].ToString();
		}
	}

	/**
	 * Piramide'in eksenlerini çizer
	 */
	void DrawPyramidLine(Matrix4x4 matrix)
	{
		// The five lines close the polygon in the order gk, defence, speed, attack, tech and back
		// to gk.
		Drawing.DrawLine(c_gk, c_defence, _lineColor);
		Drawing.DrawLine(c_defence, c_speed, _lineColor);
		Drawing.DrawLine(c_speed, c_attack, _lineColor);
		Drawing.DrawLine(c_attack, c_tech, _lineColor);
		Drawing.DrawLine(c_tech, c_gk, _lineColor);
	}

	/**
	 * Piramide'in eksenlerini oyuncu verilerine göre yeniden hazırlar
	 */
	void UpdatePyramidLines(float gk, float defence, float speed, float attack, float tech)
	{
		// A score of 100 reaches 60 units from pt_axis toward its marker, so gk 50 gives a point
		// 30 units out; scores above 100 go past 60.
		float length = gk*60/100;
		// Only the marker's direction from the axis is used; its distance has no effect.
		Vector2 dir = Geom.Normalize(pt_gk - pt_axis);
		c_gk = pt_axis + dir * length;

		length = defence*60/100;
		dir = Geom.Normalize(pt_defence - pt_axis);
		c_defence = pt_axis + dir * length;

		length = speed*60/100;
		dir = Geom.Normalize(pt_speed - pt_axis);
		c_speed = pt_axis + dir * length;

		length = attack*60/100;
		dir = Geom.Normalize(pt_attack - pt_axis);
		c_attack = pt_axis + dir * length;

		length = tech*60/100;
		dir = Geom.Normalize(pt_tech - pt_axis);
		c_tech = pt_axis + dir * length;
	}

	/**
	 * Seçilen oyuncunun bilgilerini gösterir
	 */
	public void ShowProfil(Player p)
	{
		// Keeps the shown player so later code can tell which profile is on screen.
		_selPlayer = p;
		WritePersonalValues(p.data);
		WriteStatsValues(p.data);
		
		// Each WriteValue call skips a field without error if its control lookup throws.
		WriteValue("acceleration", p.data.phys.acceleration);
		WriteValue("agility", p.data.phys.agility);
		WriteValue("balance", p.data.phys.balance);
		WriteValue("condition", p.data.phys.condition);
		WriteValue("fitness", p.data.phys.fitness);
		WriteValue("jumping", p.data.phys.jumping);
		WriteValue("speed", p.data.phys.speed);
		WriteValue("stamina", p.data.phys.stamina);
		
		WriteValue("ballControl", p.data.tech.ballControl);
		WriteValue("ballSteal", p.data.tech.ballSteal);
		WriteValue("dribbling", p.data.tech.dribbling);
		WriteValue("finishing", p.data.tech.finishing);
		WriteValue("freekick", p.data.tech.freekick);
		WriteValue("gkRate", p.data.tech.gkRate);
		WriteValue("pass", p.data.tech.pass);
		WriteValue("penalty", p.data.tech.penalty);
		WriteValue("shot", p.data.tech.shot);
		WriteValue("tricking", p.data.tech.tricking);
		
		WriteValue("aggressive", p.data.mental.aggressive);
		WriteValue("feel", p.data.mental.feel);
		WriteValue("morale", p.data.mental.morale);

        // Each score reaches 100 when every stat it sums is 25, because the divisors grow by 25
        // per stat. For example, gkRate 20 gives 80, and speed 15 plus acceleration 10 gives
        // (25)*100/50 = 50.
        float gk = p.data.tech.gkRate * 100 / 25f;
        float defence = (p.data.tech.ballSteal + p.data.mental.feel) * 100 / 50f;
        float speed = (p.data.phys.speed + p.data.phys.acceleration) * 100 / 50f;
        // Here the divisor is 100, so the score is just the sum of the four stats.
        float attack = (p.data.phys.speed + p.data.tech.dribbling + p.data.tech.finishing + p.data.tech.shot) * 100 / 100f;
        float tech = (p.data.tech.ballControl + p.data.tech.dribbling + p.data.tech.tricking + p.data.tech.pass) * 100 / 100f;
        UpdatePyramidLines(gk, defence, speed, attack, tech);
	}

	/**
	 * Oyuncu verilerindeki puanları profil üzerindeki bar'lara yazar
	 */
	void WriteValue(string FieldName, int Value)
	{
        BitGroup group = null;
        // A missing control makes GetControl throw, and the bar is then left unchanged.
        try
        {
            group = GetControl(FieldName) as BitGroup;
        }
        catch
        {
            return;
        }
        group.GetControlInChildren<BitControl>("value").Text = Value.ToString();
        // Bar width is 110 plus the value, so a value of 40 gives a width of 150 while the height
        // is kept.
        group.Size = new Size(110 + Value, group.Position.height);
	}

	/**
	 * Seçilen oyuncunun kişi değerlerini ekranda gösterir
	 */
	void WritePersonalValues(PlayerData data)
	{
		PersonalData pers = data.per;
		
		BitGroup group = GetControl("personal table") as BitGroup;

        // Kaleci is the fallback for any mainPos other than D, M or F.
        string pos = "Kaleci";
        if(pers.mainPos == MainPos.D)
            pos = "Savunma";
        else if(pers.mainPos == MainPos.M)
            pos = "Orta Saha";
        else if(pers.mainPos == MainPos.F)
            pos = "Hücum";

		p_name.Text = pers.numName("  ") + " / " + pos;
		Gui.GetControl(group, "country").Text = Country.GetName(pers.country);
		Gui.GetControl(group, "countryFlag").Image = Country.GetFlag(pers.country);
		Gui.GetControl(group, "stats").Text = data.stats.matchCount + " Maç  /  " + data.stats.goal + " Gol";
		Gui.GetControl(group, "age").Text = pers.birth + "  /  " + pers.age + " Yaşında";
		Gui.GetControl(group, "kiloLength").Text = pers.kilo + " kg - " + pers.length + " cm";

		// The custom format groups thousands with the current culture's separator, so 1500000
		// gives "1,500,000 €" under an English culture.
		String payText = String.Format("{0:0#,##}", Convert.ToDecimal(pers.payment)) + " €";
		// Contract 0 replaces the amount entirely, 1 and 2 add a prefix, and any other value
		// leaves the bare amount.
		if(pers.contract == 0)
			payText = "Sözleşme Bekliyor...";
		else if(pers.contract == 1)
			payText = "Ücret  " + payText;
		else if(pers.contract == 2)
			payText = "Senelik  " + payText;
		Gui.GetControl(group, "payment").Text = payText;


		// payText is reused for the price and then for the foot label.
		payText = String.Format("{0:0#,##}", Convert.ToDecimal(pers.price)) + " €";
		Gui.GetControl(group, "price").Text = "Değeri  " + payText;
		
		
		if(pers.foot == Foots.LR)
			payText = "Sol & Sağ";
		else if(pers.foot == Foots.L)
			payText = "Sol";
		else if(pers.foot == Foots.R)
			payText = "Sağ";
		
		Gui.GetControl(group, "foot").Text = "Ayak  " + payText;
		Gui.GetControl(group, "positions").Text = "Mevki  " + pers.PlayPositions;
	}

	/**
	 * Kart, Sakat iconlarını profilden siler(Satırlara göre değiştiğinden deaktif ediyor)
	 */
	void HideCardIcons()
	{
		// Resets every icon and placeholder first; otherwise icons from the previously shown
		// player would stay visible.
		GetControl("cardState").Text = "- - -";
		GetControl("disabilityState").Text = "- - -";
		GetControl("rcardIcon").Visible = false;
		// Four yellow-card icons (ycardIcon0 to ycardIcon3) and three injury icons
		// (disabilityIcon0 to disabilityIcon2) are hidden.
		for(int i=0; i<4; i++)
		GetControl("ycardIcon"+i).Visible = false;
		for(int i=0; i<3; i++)
		GetControl("disabilityIcon"+i).Visible = false;
	}

	/**
	 * Oyuncunun Lig istatistikleri, Sakat+Kart durumları görüntüler
	 */
	void WriteStatsValues(PlayerData data)
	{
		HideCardIcons();
		StatisticsData st= data.stats;
		
		BitGroup group = GetControl("stats table") as BitGroup;
		Gui.GetControl(group, "assist").Text = st.assist.ToString();
		Gui.GetControl(group, "goal").Text = st.goal.ToString();
		Gui.GetControl(group, "matchCount").Text = st.matchCount.ToString();
		Gui.GetControl(group, "rcard").Text = st.rcard.ToString();
		Gui.GetControl(group, "ycard").Text = st.ycard.ToString();
		
		// With zero matches the average stays 0. Otherwise goals per match are rounded to two
		// places.
		double avrg = 0;
		if(st.matchCount > 0)
			avrg = Math.Round((float) st.goal / st.matchCount, 2);
		// A comma is replaced with a dot so the separator shows as a dot in any culture, and ".0"
		// is appended to whole numbers: 3 goals in 2 matches gives "1.5", 4 in 2 gives "2.0", and
		// no matches gives "0.0".
		string text = avrg.ToString().Replace(',', '.');
		if(text.IndexOf('.') < 0)
			text = text + ".0";
		Gui.GetControl(group, "goalAverage").Text = text;
		
		
		if(st.disabilityState > 0)
			GetControl("disabilityState").Text = "";
		
		// One injury icon is shown per point of disabilityState, counting from index 0.
		for(int i = 0; i < st.disabilityState; i++)
			GetControl("disabilityIcon" + i).Visible  = true;
		
		if(st.cardState > 0)
			GetControl("cardState").Text = "";
		
		// A cardState of 1 to 4 shows that many yellow icons; 5 or more shows only the red icon.
		if(st.cardState < 5)
		{
			for(int i = 0; i < st.cardState; i++)
				GetControl("ycardIcon" + i).Visible  = true;
		}else if(st.cardState > 4)
		       GetControl("rcardIcon").Visible  = true;
		
		
		string status = "Oynar";
		Color statusColor = Color.black;
		// Injury takes priority over a card ban in the status text.
		if(st.disabilityState > 0)
		{
			statusColor = Color.blue;
			status = "Sakat  ( " + st.disabilityState + " Hafta )" ;
		}
		else if(st.cardState > 3)
		{
			// A ban starts at cardState 4. Values 4 and 5 give 1 match, 6 gives 2 and 7 gives 3.
			int banMatches = 1;
			if(st.cardState > 5)
				banMatches = st.cardState - 4;
			statusColor = Color.red;
			status = "Kart cezalısı  ( " + banMatches + " Maç )" ;
		}
		// The alpha is set after the colour is chosen, so every status, including the default
		// black, is drawn at half opacity.
		statusColor.a = 0.5f;
		Gui.GetControl(group, "state").Color = statusColor;
		Gui.GetControl(group, "state").Text = status;
	}
}
