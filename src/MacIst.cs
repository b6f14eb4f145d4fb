/*
 * Fills the match statistics screen from Game.homeTeam and Game.awayTeam. OnUpdateData binds the
 * scorer lists, the clock and score, and a statistics table into grids, then sets the badges and
 * names. Possession percentages are derived in CalcBallRate from the time each team spent in each
 * zone. They are written back into the TeamStats objects before the table reads them.
 */
using UnityEngine;
using System;

using Bitverse.Unity.Gui;

public class MacIst : BaseGUIMenu
{
	public static MacIst current;
    public GridController grid_mac_ist;
    public GridController grid_t1_goals;
    public GridController grid_t2_goals;

	protected override void OnAwake()
	{
		current = this;
		control.Visible = true;
	}

	protected override void OnUpdateData()
	{
        UpdateGoals();
        UpdateTimeScore();
        UpdateMatchStats();

		GetControl("takim1_logo").Image = Game.homeTeam.data.logo;
		GetControl("takim1_ad").Text = Game.homeTeam.data.ad.ToUpper();

		GetControl("takim2_logo").Image = Game.awayTeam.data.logo;
		GetControl("takim2_ad").Text = Game.awayTeam.data.ad.ToUpper();

        Debug.Log("MacIst.OnUpdateData");
	}

    void UpdateTimeScore()
    {
        GetControl("mac_dakika").Text = Game.system.GetTime();
        GetControl("mac_skor").Text = Game.homeTeam.stats.score + " - " + Game.awayTeam.stats.score;
    }

    void UpdateGoals()
    {
        JSTable table = new JSTable();

        // Each scorer becomes one row holding a short name and a goal count.
        foreach (BasePlayer player in Game.homeTeam.stats.goal_players)
        {
            table.AddKeyRow(player.data.per.shortName, player.GetGoals());
        }

        grid_t1_goals.BindTable(table);

        // One table is reused for both teams. Clearing its rows keeps home scorers out of the away
        // list.
        table.rows.Clear();

        foreach (BasePlayer player in Game.awayTeam.stats.goal_players)
        {
            table.AddKeyRow(player.data.per.shortName, player.GetGoals());
        }

        grid_t2_goals.BindTable(table);
    }

    void UpdateMatchStats()
    {
        TeamStats h = Game.homeTeam.stats;
        TeamStats a = Game.awayTeam.stats;

        JSTable table = new JSTable();

        // This must run before the rows below are built, because they read the rates it writes.
        CalcBallRate(h, a);

        table.AddKeyRow("POSSESSION", "%" + h.ballRate, "%" + a.ballRate);
        table.AddKeyRow("RIVAL FIELD", "%" + h.rivalZoneBallRate, "%" + a.rivalZoneBallRate);
        table.AddKeyRow("OUR FIELD", "%" + h.ourZoneBallRate, "%" + a.ourZoneBallRate);

        // Shots and passes are shown as total/valid pairs, for example "12/5".
        table.AddKeyRow("SHOTS", h.shot + "/" + h.validShot, a.shot + "/" + a.validShot);
        table.AddKeyRow("PASSES", h.pass + "/" + h.validPass, a.pass + "/" + a.validPass);
        table.AddKeyRow("CORNERS", h.corner, a.corner);
        table.AddKeyRow("FREEKICK", h.freekick, a.freekick);
        table.AddKeyRow("OFFSIDES", h.offside, a.offside);
        table.AddKeyRow("STEALS", h.ballSteal, a.ballSteal);
        table.AddKeyRow("LOSSES", h.ballLose, a.ballLose);
        table.AddKeyRow("FOULS", h.foul, a.foul);
        table.AddKeyRow("YELLOW CARDS", h.ycard, a.ycard);
        table.AddKeyRow("RED CARDS", h.rcard, a.rcard);

        grid_mac_ist.BindTable(table);
    }

    /// <summary>
    /// All four zone times are shares of one combined sum, so every percentage is relative to total
    /// match time. For example, home 30 own and 20 rival, away 25 and 25, gives a sum of 100, so
    /// home ballRate is 50, ourZone 30 and rivalZone 20. Each value is rounded on its own, so the
    /// parts can miss 100 by one.
    /// </summary>
    void CalcBallRate(TeamStats homeStats, TeamStats awayStats)
    {
        float sum = homeStats.ourZoneTime + homeStats.rivalZoneTime + awayStats.ourZoneTime + awayStats.rivalZoneTime;

        // With almost no recorded time, nothing is written and the rate fields keep whatever they
        // held.
        if (sum < 1.0f) return;

        homeStats.ourZoneBallRate = (int)Mathf.Round(homeStats.ourZoneTime * 100 / sum);
        homeStats.rivalZoneBallRate = (int)Mathf.Round(homeStats.rivalZoneTime * 100 / sum);
        homeStats.ballRate = (int)Mathf.Round((homeStats.ourZoneTime + homeStats.rivalZoneTime) * 100 / sum);

        awayStats.ourZoneBallRate = (int)Mathf.Round(awayStats.ourZoneTime * 100 / sum);
        awayStats.rivalZoneBallRate = (int)Mathf.Round(awayStats.rivalZoneTime * 100 / sum);
        awayStats.ballRate = (int)Mathf.Round((awayStats.ourZoneTime + awayStats.rivalZoneTime) * 100 / sum);
    }
}
