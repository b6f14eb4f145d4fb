/*
 * Runs the half-time and full-time screen. OnStart wires the buttons and the tab handler. OnShow
 * pauses the game when not in client mode, closes the in-game menus, picks labels and an ad
 * placement from Game.system.state, refreshes MacIst and selects the first tab. _summaryActive is
 * set when leaving for the replay, so the OnShow that follows skips the ad. Devam_Click either
 * starts the next period or, at full time, loads the menu scene.
 */
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Bitverse.Unity.Gui;

public class MacSonu : BaseGUIMenu
{
	public static MacSonu current;
    public BitTabbedPane2 tabControl;
    bool _summaryActive;

	protected override void OnAwake()
	{
		current = this;
	}

	protected override void OnStart()
	{
		control.FindControl("btn next").MouseClick += Devam_Click;
		control.FindControl("btn sum").MouseClick += Ozet_Click;

        GetButton("btn_ozet", Ozet_Click);
        GetButton("btn_macIst", MacIst_Click);
        GetButton("btn_oyuncuIst", OyuncuIst_Click);
        GetButton("btn_taktik", Taktik_Click);

        tabControl.TabChanged += Tab_Changed;
        // No tab is selected until OnShow sets index 0.
        tabControl.SelectedTabIndex = -1;
	}

	protected override void OnShow()
    {
        if (!Game.IsClientMode())
            Game.Pause();

        GameController.current.viewer.StopSounds();
        OyunUstMenu.current.Close();
        OyunAltMenu.current.Close();
        UIController.current.SetMobileUIVisibility(false);

        string menuDurum = String.Empty;
        string nextDurum = String.Empty;

		if (Game.system.state == GameState.HalfTime)
		{
			menuDurum = "HALF TIME";
			nextDurum = "SECOND HALF";

            // The ad is skipped when the screen reopens after a replay summary.
            if (!_summaryActive)
				Ads.Show("secondHalf", AdsShowResult);
		}
		else if (Game.system.state == GameState.ExtraTime)
		{
			// Extra time is entered from a full-time screen and reuses the "secondHalf" ad
			// placement.
			menuDurum = "FULL TIME";
			nextDurum = "EXTRA TIME";

            if (!_summaryActive)
				Ads.Show("secondHalf", AdsShowResult);
		}
        else if (Game.system.state == GameState.FullTime)
		{   
			menuDurum = "FULL TIME";
			nextDurum = "NEXT";

            if (!_summaryActive)
				Ads.Show("fullTime", AdsShowResult);
		}

		GetControl("mac_durum").Text = menuDurum;
		control.FindControl("btn next").FindControl("text").Text = nextDurum;

        MacIst.current.UpdateData(true);
        OyuncuAnaliz.current.UpdateData(true);

        // The flag is cleared only after the checks above, so only the first show after a replay
        // skips the ad.
        _summaryActive = false;
        tabControl.SelectedTabIndex = 0;
	}

	protected override void OnClose()
	{
	}

	public string menuTitle
	{
        get { return GetControl("menu_title").Text; }
        set { GetControl("menu_title").Text = value; }
	}

	void Tab_Changed(object sender, EventArgs e)
	{
		if (tabControl.SelectedTabIndex == 0)
			menuTitle = "Maç İstatistikleri";
		else if (tabControl.SelectedTabIndex == 1)
			menuTitle = "Oyuncu İstatistikleri";
	}

	void Ozet_Click(object sender, MouseEventArgs e)
    {
		// The replay is not available in client mode.
		if (Game.IsClientMode())
			return;

        _summaryActive = true;
        Close();

        Stage.game.Visible = false;
        Stage.replay.Visible = true;

        ReplayMenu.current.Show();
        ReplayMenu.current.StartReplay();

        PositionsMenu.current.Close();
        UIController.current.SetMobileUIVisibility(false);
	}

	void Devam_Click(object sender, MouseEventArgs e)
	{
        // In client mode, every state except FullTime starts period 2, extra time included; only
        // the host maps ExtraTime to period 3.
        if (Game.IsClientMode() && Game.system.state != GameState.FullTime)
		{
			StartPeriod(2);
		}
		else if (Game.system.state == GameState.HalfTime)
        {
            StartPeriod(2);
        }
		else if (Game.system.state == GameState.ExtraTime)
		{
			StartPeriod(3);
		}
        else if (Game.system.state == GameState.FullTime)
        {
            // The flag is cleared before loading, so the main menu's exit and submenu buttons work
            // again.
            Game.startGame = false;
			SceneManager.LoadScene("_menu1");
        }
	}

    void StartPeriod(int period)
    {
        Close();
        OyunUstMenu.current.Show();
        OyunAltMenu.current.Show();
        UIController.current.UpdateMobileUIVisibility();

		// Only the host resumes play and stops the replay recorder, while DefinePeriod runs in
		// both modes.
		if (!Game.IsClientMode())
		{			
            Game.Resume();
			Game.system.recorder.StopReplay();
		}
        Game.system.DefinePeriod(period);
    }

	void MacIst_Click(object sender, MouseEventArgs e)
	{
	}

	void OyuncuIst_Click(object sender, MouseEventArgs e)
	{
        OyuncuAnaliz.current.StartMarkersAnim();
	}

	void Taktik_Click(object sender, MouseEventArgs e)
	{
		UIController.current.SetMobileUIVisibility(false);

		// Tactics open only at half time; the mobile UI is hidden in every case.
		if (Game.system.state == GameState.HalfTime)
        	OyunAyarlarMenu.current.OpenTacticsMenu();
	}

	void AdsShowResult(ShowResult result)
	{
	}
}
