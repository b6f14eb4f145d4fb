/*
 * Fills a grid with one row per entry in User.players, showing position, number, name, country,
 * age and season totals, including suspensions and injuries. Row clicks store the clicked player,
 * and zero values are shown as a dash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class OyuncuIst : BaseGUIMenu
{
	#region variables
	
	/// <summary>
	/// Set in OnAwake to the most recently awakened instance.
	/// </summary>
	public static OyuncuIst current;
	public GridController grid;
	
	private Player _selPlayer;
	
	#endregion
	
	#region methods
	
	protected override void OnAwake()
	{
		current = this;
		grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
		grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
	}
	
	protected override void OnUpdateData()
	{
		JSTable table = new JSTable();
		foreach (Player p in User.players)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["object"] = p;
			dict["mevki_icon"] = TacticsEditor.GetPosColor(p.data.per.mainPos);
			dict["mevki"] = p.data.per.mainPosName;
			dict["num"] = p.data.per.number;
			dict["adi"] = p.data.per.name;
			dict["uyruk_icon"] = Country.GetFlag(p.data.per.country);
			dict["uyruk"] = "(" + p.data.per.country.ToUpper() + ")";
			dict["yas"] = p.data.per.age;
			dict["mac_sayisi"] = p.data.stats.matchCount;
			dict["gol"] = "(" + p.data.stats.goal + ")";
			dict["gol_icon"] = p.data.stats.goal > 0;
			dict["asist"] = p.data.stats.assist;
			dict["k_kart"] = p.data.stats.rcard;
			dict["s_kart"] = p.data.stats.ycard;

			// A cardState of 4 means a one-match ban shown in yellow; above 4 the ban is cardState
			// - 4 matches in red, so 6 gives "(2 Maç)"; anything below 4 is no ban.
			if (p.data.stats.cardState == 4)
			{
				dict["ceza"] = "(1 Maç)";
				dict["ceza_icon"] = Color.yellow;
			}
			else if (p.data.stats.cardState > 4)
			{
				int c = p.data.stats.cardState - 4;
				dict["ceza"] = "(" + c + " Maç)";
				dict["ceza_icon"] = Color.red;
			}
			else
			{
				dict["ceza"] = 0;
				dict["ceza_icon"] = false;
			}
		
			// A positive disabilityState is shown as that many weeks, so 3 gives "(3 Hafta)".
			if (p.data.stats.disabilityState > 0)
			{
				int d = p.data.stats.disabilityState;
				dict["sakatlik"] = "(" + d + " Hafta)";
			}
			else
			{
				dict["sakatlik"] = 0;
				dict["sakatlik_icon"] = false;
			}
			
			table.rows.Add(dict);
		}
		grid.BindTable(table);
	}
	
	private void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
		_selPlayer = row.data as Player;
	}
	
	private void NewRowAdded(object sender, GridRow row)
	{
		BitControl[] controls = row.GetControls();
		foreach (BitControl c in controls)
		{
			// "(0)" catches the bracketed goal text for players with no goals, so it also becomes
			// a dash.
			if (c.Text == "0" || c.Text == "(0)") c.Text = "-";
		}
	}
	
	#endregion
}
