/*
 * Runs a team-picking menu: Awake wires the grid and button handlers and hides every panel, then
 * Start either plays a splash sequence or goes straight to the selection panel, where LoadGrids
 * fills three grids with eight teams each. Row clicks pick the player's team and then a rival,
 * held in two row fields that Reset_Click clears and that Next, Back and Play all require to be
 * set. Play copies both teams into Game, fills the loading panel, and after two chained fades
 * saves settings and starts the match. Once a fixed expiry passes, picking is disabled and only an
 * update button is offered.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public enum ShotType {
    none, randomShot, goalShot, sprintShot, normalPass, throughPass, wallPass, targetPass, shotPass
}

public class EUData{
}

public class MenuTakimSec : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance so other code can reach this menu.
    /// </summary>
    public static MenuTakimSec current;
    public BitWindow menu_intro;
    public BitWindow menu_select;
    public BitWindow menu_settings;
    public BitWindow menu_loading;
    public GridController grid1, grid2, grid3;
    public BitControl btn_exit, btn_next, btn_reset, btn_update, btn_back, btn_play;
    public BitControl spl_logo, spl_map;
    public BitLabel title;

    /// <summary>
    /// True once the clock is past the expiry; it blocks row picks and swaps Play for the update
    /// button in LoadGrids.
    /// </summary>
    private bool _loadNewVersion;

    void Awake() {
        // version gecerlilik
        var now = DateTime.Now;
        // Expiry is a fixed date plus three months, checked against local device time, so the
        // device clock decides the result.
        var exRel = new DateTime(2016, 6, 1).AddMonths(3);

        _loadNewVersion = now > exRel;

        current = this;

        title.Text = string.Empty;
        
        // All three grids share the same handlers, so the two picks can come from any grids.
        grid1.NewRowAdded = NewRowAdded;
        grid1.RowMouseClick = Row_MouseClick;
        grid2.NewRowAdded = NewRowAdded;
        grid2.RowMouseClick = Row_MouseClick;
        grid3.NewRowAdded = NewRowAdded;
        grid3.RowMouseClick = Row_MouseClick;

        btn_back.MouseClick += Back_Click;
        btn_next.MouseClick += Next_Click; 
        btn_reset.MouseClick += Reset_Click; 
        btn_play.MouseClick += Play_Click;
        btn_exit.MouseClick += (a, b) => Application.Quit(); 
        btn_update.MouseClick += (a, b) => Application.OpenURL("https://play.google.com/store/search?q=eu16");

        // These stay hidden until LoadGrids chooses which to show from expiry and platform.
        btn_exit.Hide();
        btn_play.Hide();
        btn_reset.Hide();
        btn_update.Hide();
        
        // The intro panel appears only on mobile when no teams are loaded yet; otherwise
        // everything starts hidden and Start goes straight to cb3.
        if(EUTeam.teams == null && Game.isMobile) {
            menu_intro.Show();
            menu_select.Hide();
            menu_settings.Hide();
            menu_loading.Hide();

            spl_logo.Hide();
            spl_map.Hide();
        }
        else {
            menu_intro.Hide();
            menu_select.Hide();
            menu_settings.Hide();
            menu_loading.Hide();
            
            spl_logo.Hide();
            spl_map.Hide();
        }
    }

    void Start() {
        // First mobile launch chains splash fade, cb1, a one-second wait, cb2 fading the intro
        // out, then cb3; desktop calls cb3 at once. Either way LoadGrids runs only as cb3's fade
        // callback and reads EUTeam.teams.
        if(EUTeam.teams == null) {
            if(Game.isMobile) {
                spl_logo.Fade(0, 1.0f, 0.6f, null);
                spl_map.Fade(0, 1.0f, 0.3f, cb1);
            }
            else {
                cb3();
            }
            
            EUTeam.LoadTeams(EURegion.europa);
            Country.Initialize();
        }
        else {
            cb3();
        }
    }

    void cb1() {
        JQ.Trigger(1f, cb2);
    }

    void cb2() {
        menu_intro.Fade(1.0f, 0, 0.5f, cb3);
    }

    void cb3() {
        menu_select.Fade(0, 1.0f, 1f, LoadGrids);
    }

    void LoadGrids() {
        JSTable tb = new JSTable();
        
        // Teams 0–7, 8–15 and 16–23 go to grids 1, 2 and 3, so EUTeam.teams must hold at least 24
        // entries or indexing throws.
        for(int i = 0; i < 8; i++) { // tum takimlar yuklu man.
            EUTeam team = EUTeam.teams[i];
            tb.AddRow(new Dictionary<string, object>(){
                {"object", team},
                {"ad", team.ad},
                {"logo", team.logo}
            });
        }

        JSTable tb2 = new JSTable();
        
        for(int i = 8; i < 16; i++) { // tum takimlar yuklu man.
            EUTeam team = EUTeam.teams[i];
            tb2.AddRow(new Dictionary<string, object>(){
                {"object", team},
                {"ad", team.ad},
                {"logo", team.logo}
            });
        }

        JSTable tb3 = new JSTable();
        
        for(int i = 16; i < 24; i++) { // tum takimlar yuklu man.
            EUTeam team = EUTeam.teams[i];
            tb3.AddRow(new Dictionary<string, object>(){
                {"object", team},
                {"ad", team.ad},
                {"logo", team.logo}
            });
        }

        grid1.BindTable(tb);
        grid2.BindTable(tb2);
        grid3.BindTable(tb3);

        if(_loadNewVersion) {
            btn_play.Hide();
            btn_reset.Hide();
            btn_update.Show();
            title.Text = "PLEASE DOWNLOAD NEW VERSION";
        }
        else {
            btn_play.Show();
            btn_reset.Hide();
            btn_update.Hide();
            // Calling the reset handler directly sets the starting title and clears any earlier
            // picks.
            Reset_Click(null, default(MouseEventArgs));
        }

        if(Application.platform == RuntimePlatform.IPhonePlayer) { // exit gosterme
            btn_exit.Hide();
            // With exit hidden on iPhone, reset moves to x = 16 and is anchored top-left.
            btn_reset.Location = new Point(16, btn_reset.Location.Y);
            btn_reset.Anchor = AnchorStyles.Top | AnchorStyles.Left; 
        }
        else {
            btn_exit.Show();
        }
    }
    
    void NewRowAdded(object sender, GridRow row) {
        // New rows start unstyled; selection styling is added in Row_MouseClick.
        row.control.StyleName = string.Empty;
    }
    
    private GridRow _selRow1, _selRow2;

    /// <summary>
    /// First click picks the player's team with a white tint, and a click on a different row picks
    /// the rival with a cyan tint. Further clicks, including a repeat on the first row, do nothing
    /// until reset.
    /// </summary>
    void Row_MouseClick(object sender, MouseEventArgs e) {
        if(_loadNewVersion) return;
        
        GridRow row = sender as GridRow;

        if(_selRow1 == null) {
            _selRow1 = row;
            row.control.StyleName = "white control";
            row.control.SetColor(new Color(1, 1, 1, 0.35f));
            title.Text = "SELECT RIVAL TEAM";
            title.Fade(0, 1f, 1, null);
            btn_reset.Fade(0, 1f, 1, null);
        }
        else if(_selRow1 != row && _selRow2 == null) {
            _selRow2 = row;
            row.control.StyleName = "white control";
            row.control.SetColor(new Color(0, 1, 1, 0.35f));
            title.Text = "READY";
            title.Fade(0, 1f, 1, null);
            // Reset may already be visible from the first pick, so it fades in only when hidden.
            if(btn_reset.Visible == false)
                btn_reset.Fade(0, 1f, 1, null);
        }
    }

    void Reset_Click(object sender, MouseEventArgs e) {
        // Only StyleName is cleared here; the tint set by SetColor is left untouched.
        if(_selRow1 != null) {
            _selRow1.control.StyleName = string.Empty;
        }

        if(_selRow2 != null) {
            _selRow2.control.StyleName = string.Empty;
        }

        _selRow1 = null;
        _selRow2 = null;
        
        title.Text = "SELECT YOUR TEAM";
        title.Fade(0, 1f, 1, null);
        
        if(btn_reset.Visible) {
            btn_reset.Fade(1f, 0, 1, null);
        }
    }

    void Next_Click(object sender, MouseEventArgs e) {
        // Without both picks the title fades in again as a prompt.
        if(_selRow1 != null && _selRow2 != null) {
            menu_select.Hide();
            menu_settings.Show();
        }
        else {
            title.Fade(0, 1f, 1, null);
        }
    }

    void Back_Click(object sender, MouseEventArgs e) {
        // Back also requires both picks, re-showing the title otherwise.
        if(_selRow1 != null && _selRow2 != null) {
            menu_select.Show();
            menu_settings.Hide();
        }
        else {
            title.Fade(0, 1f, 1, null);
        }
    }

    void Play_Click(object sender, MouseEventArgs e) {
        if(_selRow1 != null && _selRow2 != null) {
            // cb01 fades in the loading panel when this fade ends, and cb02 then saves settings
            // and starts the match.
            menu_settings.Fade(1.0f, 0, 1f, cb01);

            Game.teamData1 = _selRow1.data as EUTeam;
            Game.teamData2 = _selRow2.data as EUTeam;
            // Row data must be an EUTeam, since a failed as-cast leaves null and these assignments
            // would throw.
            Game.teamData1.id = "2";
            Game.teamData2.id = "8";

            menu_loading.FindControl("team 1").FindControl("logo").Image = Game.teamData1.logo;
            menu_loading.FindControl("team 1").FindControl("ad").Text = Game.teamData1.ad;
            menu_loading.FindControl("team 2").FindControl("logo").Image = Game.teamData2.logo;
            menu_loading.FindControl("team 2").FindControl("ad").Text = Game.teamData2.ad;
        }
        else {
            title.Fade(0, 1f, 1, null);
        }
    }

    void cb01() {
        menu_loading.Fade(0, 1.0f, .5f, cb02);
    }

    void cb02() {
        // Settings are saved before the game starts; both calls go through the other menus' static
        // current instances.
        MenuAyarlar.current.SaveSettings();
        MenuMacBaslat.current.StartGame();
    }
}
