/*
 * Four menu screens share this file: a quick-match team picker with two paged grids, a tournament
 * region picker, a formation picker, and a tournament screen with group standings, group match
 * lists and knockout tabs. Each class stores itself in a static current field in OnAwake and wires
 * its button and grid callbacks there. Navigation goes through Menu.Pass. Quick match and
 * tournament both fill Game.teamData1/2, User.team and Rival.team before passing to MenuTactics,
 * which saves settings and passes on to MenuMacBaslat. State is shared through static objects such
 * as EUTeam.teams, Tournament.current and Settings.squad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

// MenuQuickMatch ------------------------------------------------------
public class MenuQuickMatch : BaseGUIMenu
{
    /// <summary>
    /// Set in OnAwake so other menus can pass control to this instance, as MenuTactics does with
    /// its own current.
    /// </summary>
    public static MenuQuickMatch current;

    public GridController grid1;
    public GridController grid2;

    public BitControl btn_back;
    public BitControl btn_next;

    public BitControl btn_n1;
    public BitControl btn_b1;
    public BitControl btn_n2;
    public BitControl btn_b2;

    /// <summary>
    /// Index into EUTeam.teams of the first team shown on each grid's page. Paging keeps it at a
    /// multiple of _limit, and OnShow resets it to 0.
    /// </summary>
    int _start1 = 0;
    int _start2 = 0;

    /// <summary>
    /// Page size: each grid shows at most this many teams at once.
    /// </summary>
    int _limit = 9;

    /// <summary>
    /// Selected row per grid, null until the user clicks. Rebinding a grid creates new rows, so
    /// NewRowAdded1/2 re-point these at the rebuilt row with the same id.
    /// </summary>
    GridRow _selRow1 = null;
    GridRow _selRow2 = null;

    protected override void OnAwake()
    {
        current = this;
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);
        btn_next.MouseClick += new MouseClickEventHandler(Next_Click);

        btn_n1.MouseClick += new MouseClickEventHandler(Btn_n1_MouseClick);
        btn_b1.MouseClick += new MouseClickEventHandler(Btn_b1_MouseClick);
        btn_n2.MouseClick += new MouseClickEventHandler(Btn_n2_MouseClick);
        btn_b2.MouseClick += new MouseClickEventHandler(Btn_b2_MouseClick);
     
        // Grid callbacks are assigned with = rather than +=, so each grid keeps only this single
        // handler.
        grid1.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded1);
        grid2.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded2);

        grid1.RowMouseClick = new MouseClickEventHandler(Row_MouseClick1);
        grid2.RowMouseClick = new MouseClickEventHandler(Row_MouseClick2);     
    }
    
    protected override void OnShow()
    {
        // Selections and page offsets are cleared on every show.
        _selRow1 = null;
        _selRow2 = null;
        _start1 = 0;
        _start2 = 0;

        Menu.current.SetHeader("QUICK MATCH", string.Empty);
        Menu.current.SetInfo("SELECT TEAMS");

        // Teams of every region are loaded, then sorted in place by ad. Paging indexes therefore
        // refer to the sorted shared list, not load order.
        EUTeam.LoadTeams(EURegion.all);

        EUTeam.teams.Sort(delegate(EUTeam x, EUTeam y)
        {
            return x.ad.CompareTo(y.ad);
        });

        // Both grids start on the first page. The selections were already cleared above, so no row
        // is highlighted.
        LoadTeams(grid1, 0);
        LoadTeams(grid2, 0);
    }
    
    /// <summary>
    /// Next page with wrap-around. With 20 teams the start goes 0 → 9 → 18, then 27 ≥ 20 resets it
    /// to 0.
    /// </summary>
    private void Btn_n1_MouseClick(object sender, MouseEventArgs e)
    {
        _start1 += _limit;
        if (_start1 >= EUTeam.teams.Count)
        {
            _start1 = 0;
        }
        LoadTeams(grid1, _start1);
    }
    
    /// <summary>
    /// Previous page; stepping back from 0 jumps to the start of the last page. With 20 teams: 0 −
    /// 9 &lt; 0, so start = 19 − (19 % 9) = 19 − 1 = 18. With 18 teams: 17 − 8 = 9.
    /// </summary>
    private void Btn_b1_MouseClick(object sender, MouseEventArgs e)
    {
        _start1 -= _limit;
        if (_start1 < 0)
        {
            _start1 = (EUTeam.teams.Count - 1) - ((EUTeam.teams.Count - 1) % _limit);
        }
        LoadTeams(grid1, _start1);
    }
    
    private void Btn_n2_MouseClick(object sender, MouseEventArgs e)
    {
        _start2 += _limit;
        if (_start2 >= EUTeam.teams.Count)
        {
            _start2 = 0;
        }
        LoadTeams(grid2, _start2);
    }

    private void Btn_b2_MouseClick(object sender, MouseEventArgs e)
    {
        _start2 -= _limit;
        if (_start2 < 0)
        {
            _start2 = (EUTeam.teams.Count - 1) - ((EUTeam.teams.Count - 1) % _limit);
        }
        LoadTeams(grid2, _start2);
    }
    
    /// <summary>
    /// Builds rows from start up to, but not including, start + _limit, stopping early at the end
    /// of the list. With 20 teams and start 18, only teams 18 and 19 are bound. The "team" item
    /// holds the object that Next_Click reads back, and "id" is what NewRowAdded1/2 compare.
    /// </summary>
    private void LoadTeams(GridController grid, int start)
    {
        JSTable table = new JSTable();
        for (int i = start; i < start + _limit && i < EUTeam.teams.Count; i++)
        {
            EUTeam team = EUTeam.teams[i];

            Dictionary<string, object> row = new Dictionary<string, object>();
            row["team"] = team;
            row["id"] = team.id;
            row["ad"] = team.ad;
            row["logo"] = team.logo;
            
            table.AddRow(row);
        }
        grid.BindTable(table);
    }

    /// <summary>
    /// Every new row first loses any highlight style. A row whose "id" item equals the stored
    /// selection's becomes the selection again and gets the yellow left-side highlight. This
    /// restores the highlight when the user pages back to the selected team.
    /// </summary>
    private void NewRowAdded1(object sender, GridRow row)
    {
        row.control.StyleName = String.Empty;
        row.control.playSound = true;            

        if (_selRow1 != null)
        {
            if (_selRow1.items["id"] == row.items["id"])
            {
                _selRow1 = row;
                row.control.StyleName = "white control";
                row.control.SetColor(new UnityEngine.Color(1, 1, 0, 0.40f));
            }
        }
    }

    /// <summary>
    /// Same restore for the rival grid, using cyan so the two sides stay distinguishable.
    /// </summary>
    private void NewRowAdded2(object sender, GridRow row)
    {
        row.control.StyleName = String.Empty;
        row.control.playSound = true;       

        if (_selRow2 != null)
        {
            if (_selRow2.items["id"] == row.items["id"])
            {
                _selRow2 = row;
                row.control.StyleName = "white control";
                row.control.SetColor(new UnityEngine.Color(0, 1, 1, 0.40f));
            }
        }
    }   
    
    /// <summary>
    /// Only the previous row's StyleName is cleared here; its color is left as set. The info line
    /// then prompts for whichever side is still missing.
    /// </summary>
    private void Row_MouseClick1(object sender, MouseEventArgs e)
    {
        GridRow row = sender as GridRow;

        if (_selRow1 != null)
        {
            _selRow1.control.StyleName = String.Empty;
        }
        
        _selRow1 = row;
        row.control.StyleName = "white control";
        row.control.SetColor(new UnityEngine.Color(1, 1, 0, 0.40f));

        if (_selRow2 != null)
        {
            Menu.current.SetInfo("READY");
        }
        else
        {
            Menu.current.SetInfo("SELECT RIVAL TEAM");
        }
    }

    /// <summary>
    /// Mirror of Row_MouseClick1 for the rival grid, with cyan highlight and the opposite prompt.
    /// </summary>
    private void Row_MouseClick2(object sender, MouseEventArgs e)
    {
        GridRow row = sender as GridRow;

        if (_selRow2 != null)
        {
            _selRow2.control.StyleName = String.Empty;
        }
        
        _selRow2 = row;
        row.control.StyleName = "white control";
        row.control.SetColor(new UnityEngine.Color(0, 1, 1, 0.40f));

        if (_selRow1 != null)
        {
            Menu.current.SetInfo("READY");
        }
        else
        {
            Menu.current.SetInfo("SELECT YOUR TEAM");
        }
    }
    
    private void Back_Click(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuMain.current);
    }    
    
    /// <summary>
    /// Continues only when both sides are chosen; otherwise it shows the prompt for the first
    /// missing side.
    /// </summary>
    private void Next_Click(object sender, MouseEventArgs e)
    {
        if (_selRow1 != null && _selRow2 != null)
        {
            // A quick match carries no tournament match, so any match left from an earlier
            // tournament game is cleared.
            Game.match = null;
            Game.mode = GameMode.quickMatch;
            Game.teamData1  = _selRow1.items["team"] as EUTeam;
            // If the same team is picked on both sides, the rival is taken from EUTeam.CreateTeam
            // with that id instead of the row's stored object.
            if (_selRow1.items["id"] == _selRow2.items["id"])
            {
                Game.teamData2 = EUTeam.CreateTeam(Game.teamData1.id);
            }
            else
            {
                Game.teamData2 = _selRow2.items["team"] as EUTeam;
            }
            // The left grid is always the user's side and the right grid the rival's.
            User.team = Game.teamData1;
            Rival.team = Game.teamData2;
            Menu.Pass(this, MenuTactics.current);
        }
        else if (_selRow1 == null)
        {
            Menu.current.SetInfo("SELECT YOUR TEAM");
        }
        else if (_selRow2 == null)
        {
            Menu.current.SetInfo("SELECT RIVAL TEAM");
        }
    }
}

// MenuSelectTournament ------------------------------------------------------

public class MenuSelectTournament : BaseGUIMenu
{
    public static MenuSelectTournament current;

    public BitControl btn_t1;
    public BitControl btn_t2;
    public BitControl btn_t3;
    public BitControl btn_back;

    /// <summary>
    /// Region of the last tournament button pressed. It is written before Menu.Pass, so the choice
    /// is stored by the time the next menu takes over.
    /// </summary>
    public EURegion region;

    protected override void OnAwake()
    {
        current = this;
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);

        btn_t1.MouseClick += new MouseClickEventHandler(t1_Click);
        btn_t2.MouseClick += new MouseClickEventHandler(t2_Click);
        btn_t3.MouseClick += new MouseClickEventHandler(t3_Click);
    }
    
    protected override void OnShow()
    {
        Menu.current.SetLogo(EURegion.none);
        Menu.current.SetHeader("TOURNAMENTS", string.Empty);
        Menu.current.SetInfo("SELECT TOURNAMENT");
    }
    
    private void Back_Click(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuMain.current);
    }

    /// <summary>
    /// Each of the three buttons maps to one region: t1 europa, t2 america, t3 asia.
    /// </summary>
    private void t1_Click(object sender, MouseEventArgs e)
    {
        region = EURegion.europa;
        Menu.Pass(this, MenuNewTournament.current);
    }
    
    private void t2_Click(object sender, MouseEventArgs e)
    {
        region = EURegion.america;
        Menu.Pass(this, MenuNewTournament.current);
    }
    
    private void t3_Click(object sender, MouseEventArgs e)
    {
        region = EURegion.asia;
        Menu.Pass(this, MenuNewTournament.current);
    }
}  

// MenuTactics ------------------------------------------------------
public class MenuTactics : BaseGUIMenu
{
    public static MenuTactics current;

    public GridController grid;

    public BitControl btn_back;
    public BitControl btn_play;

    /// <summary>
    /// The formation grid and editor squad are built only on the first show. Later shows keep the
    /// existing rows and highlighted selection.
    /// </summary>
    private bool _isGridLoaded = false;
    private GridRow _selRow;

    protected override void OnAwake()
    {
        current = this;
        
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);
        btn_play.MouseClick += new MouseClickEventHandler(Play_Click);

        grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
        grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
    }

    protected override void OnShow()
    {
        Menu.current.SetHeader("TACTICS", string.Empty);

        if(!_isGridLoaded)
        {
            LoadGrids();
   
            // The editor is loaded from Settings.squad only once. Afterwards Row_MouseClick
            // reloads it whenever the choice changes.
            TacticsEditor.LoadSquad(Settings.squad);
        }
    }

    private void LoadGrids()
    {
        _isGridLoaded = true;
        JSTable table = new JSTable();

        // Each key is the integer value of a Squad, which Row_MouseClick casts back. The second
        // value is only the displayed label.
        table.AddKeyRow("0", "4 - 5 - 1");
        table.AddKeyRow("1", "4 - 4 - 2");
        table.AddKeyRow("2", "4 - 3 - 3");
        table.AddKeyRow("3", "3 - 5 - 2");
        table.AddKeyRow("4", "3 - 4 - 3");

        grid.BindTable(table);
    }

    /// <summary>
    /// The row whose key equals the current Settings.squad becomes the selection and is tinted
    /// green.
    /// </summary>
    private void NewRowAdded(object sender, GridRow row)
    {
        row.control.playSound = true;
        if ((int)Settings.squad == row.intValue("key"))
        {
            _selRow = row;
            _selRow.control.SetColor(Trans.MakeColor(70, 170, 0));
        }
    }

    /// <summary>
    /// The previous selection goes back to grey and the clicked row turns green. The choice is then
    /// written to Settings.squad and the editor is reloaded with it.
    /// </summary>
    private void Row_MouseClick(object sender, MouseEventArgs e)
    {
        GridRow row = sender as GridRow;

        if (_selRow != null)
        {
            _selRow.control.SetColor(Trans.MakeColor(100, 100, 100));
        }
        _selRow = row;
        _selRow.control.SetColor(Trans.MakeColor(70, 170, 0));

        Settings.squad = (Squad)row.intValue("key");
        TacticsEditor.LoadSquad(Settings.squad);
    }
    
    private void Back_Click(object sender, MouseEventArgs e)
    {
        // Goes back to Menu.top rather than a fixed menu, since both quick match and tournament
        // pass into this screen.
        Menu.Pass(this, Menu.top);
    }    

    private void Play_Click(object sender, MouseEventArgs e)
    {
        // Settings, which hold the chosen squad, are saved through MenuAyarlar before the
        // match-start menu opens.
        MenuAyarlar.current.SaveSettings();
        Menu.Pass(this, MenuMacBaslat.current);
    }
}

// MenuTournament ------------------------------------------------------

public class MenuTournament : BaseGUIMenu
{
    public static MenuTournament current;

    public GridController grid_standing;
    public GridController grid_m1;
    public GridController grid_m2;
    public GridController grid_m3;

    public BitControl btn_back;
    public BitControl btn_next;

    public BitTabbedPane2 tabbedPane;
    
    /// <summary>
    /// Cup images per region; ShowCup picks one for the champion panel.
    /// </summary>
    public Texture euCup;
    public Texture caCup;
    public Texture afcCup;

    public List<BitControl> tabButtons;
    /// <summary>
    /// Currently highlighted tab button; tabbtn_click dims it before highlighting the next one.
    /// </summary>
    private BitControl _lastBtn;

    protected override void OnAwake()
    {
        current = this;
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);
        btn_next.MouseClick += new MouseClickEventHandler(Next_Click);
        
        // Standings are ordered by RowCompare rather than by a column value.
        grid_standing.RowCompare = new RowCompareEvent(RowCompare);
        
        foreach(BitControl c in tabButtons)
        {
            c.MouseClick += new MouseClickEventHandler(tabbtn_click);
        }
    }

    /// <summary>
    /// The standings are updated first because they may call CheckTournamentContinues, which can
    /// change status and level. The matches grid, tabs and Next button then read the updated
    /// values. Status 0 disables Next, 1 enables it, and any other value leaves it unchanged.
    /// </summary>
    protected override void OnShow()
    {
        Menu.current.SetHeader("TOURNAMENT", string.Empty);
        
        // A tournament with region all is treated as europa before the logo and teams are loaded.
        if (Tournament.current.region == EURegion.all)
        {
            Tournament.current.region = EURegion.europa;
        }
        Menu.current.SetLogo(Tournament.current.region);

        EUTeam.LoadTeams(Tournament.current.region);

        UpdateStandingGrid();
        UpdateMatchesGrid();
        UpdateTabButtons();
        
        if (Tournament.current.status == 0)
        {
            btn_next.Enabled = false;
        }
        else if (Tournament.current.status == 1)
        {
            btn_next.Enabled = true;
        }
    }

    /// <summary>
    /// Runs only from UpdateStandingGrid, after the sort, while status is 1 and level is m3. It
    /// acts once the user's third group match has status 1. If the team ranks in the top two rows,
    /// the tournament moves to roundOf16 with status 1; otherwise status becomes 0. Either way it
    /// saves, and neither outcome meets the calling condition again.
    /// </summary>
    private void CheckTournamentContinues()
    {
        EUTeam myTeam = Tournament.current.GetMyTeam();
        EUMatch match = Tournament.current.GetGroupMatch(myTeam, EULevel.m3);
        
        if (match.status == 1) 
        {
            int state = 0;
            foreach(GridRow row in grid_standing.rows)
            {
                EUTeam t = row.data as EUTeam;
                if( (row.rowIndex < 2) && (t.id == myTeam.id))
                {
                    state = 1;
                    break;
                }
            }
            
            if (state == 1)
            {
                Tournament.current.level = EULevel.roundOf16;
            }
            
            Tournament.current.status = state;
            Tournament.Save();
        }
    }

    /// <summary>
    /// Rebuilds the group table from Tournament.current's group teams and stats, one row per team.
    /// </summary>
    private void UpdateStandingGrid()
    {
        JSTable table = new JSTable();

        List<EUTeam> teams = Tournament.current.GetGroupTeams();
        
        foreach(EUTeam team in teams)
        {
            EUStats stats = Tournament.current.GetGroupStats(team);
            
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["object"] = team;
            row["ad"] = team.ad;
            row["logo"] = team.logo;
            row["o"] = stats.o;
            row["g"] = stats.g;
            row["b"] = stats.b;
            row["m"] = stats.m;
            row["a"] = stats.a;
            row["y"] = stats.y;
            row["av"] = stats.av;
            row["p"] = stats.p;
            
            table.AddRow(row);
        }
        
        grid_standing.BindTable(table);
        
        // The key is empty because RowCompare ignores it. Descending order puts the highest-ranked
        // team at rowIndex 0.
        grid_standing.Sort(string.Empty, SortType.desc);

        if (Tournament.current.status == 1 && Tournament.current.level == EULevel.m3)
        {
            CheckTournamentContinues();
        }

        // The status marker is shown on the top two rows. The user's team gets " *", and "(You
        // Lost)" in red only when the tournament has ended with that team ranked third or lower.
        foreach (GridRow row in grid_standing.rows)
        {
            row["status"].Visible = (row.rowIndex < 2);

            EUTeam team = row.data as EUTeam;
            if (team.id == Tournament.current.teamId)
            {
                if (Tournament.current.status == 0 && row.rowIndex > 1)
                {
                    row["ad"].Text += " *  (You Lost)";
                    row["ad"].SetColor(Color.red);
                }
                else
                {
                    row["ad"].Text += " *";
                }
            }
            
        }
    }

    /// <summary>
    /// All three group rounds are bound. Every grid is then reset to neutral colors, and only the
    /// grid of the current round is tinted. The m3 grid is tinted only while status is 1.
    /// </summary>
    private void UpdateMatchesGrid()
    {
        grid_m1.BindTable(GetMatchesTable(EULevel.m1));
        grid_m2.BindTable(GetMatchesTable(EULevel.m2));
        grid_m3.BindTable(GetMatchesTable(EULevel.m3));
        
        UnityEngine.Color _color = Trans.MakeColor(200, 250, 255);
        UnityEngine.Color _textColor = Trans.MakeColor(0, 165, 205);
        
        ResetGridColors();

        if (Tournament.current.level == EULevel.m1)
        {
            grid_m1.control.FindControl("_rowsGroup").SetColor(_color);
            grid_m1.control.FindControl("_columnText").SetColor(_textColor);
        }
        else if (Tournament.current.level == EULevel.m2)
        {
            grid_m2.control.FindControl("_rowsGroup").SetColor(_color);
            grid_m2.control.FindControl("_columnText").SetColor(_textColor);
        }
        else if (Tournament.current.level == EULevel.m3 && Tournament.current.status == 1)
        {
            grid_m3.control.FindControl("_rowsGroup").SetColor(_color);
            grid_m3.control.FindControl("_columnText").SetColor(_textColor);
        }
    }
    
    private void ResetGridColors()
    {
        UnityEngine.Color _color = Trans.MakeColor(255, 255, 255);
        UnityEngine.Color _textColor = Trans.MakeColor(100, 100, 100);
        
        grid_m1.control.FindControl("_rowsGroup").SetColor(_color);
        grid_m1.control.FindControl("_columnText").SetColor(_textColor);
        grid_m2.control.FindControl("_rowsGroup").SetColor(_color);
        grid_m2.control.FindControl("_columnText").SetColor(_textColor);
        grid_m3.control.FindControl("_rowsGroup").SetColor(_color);
        grid_m3.control.FindControl("_columnText").SetColor(_textColor);
    }

    /// <summary>
    /// Tab 0 shows the group name. Tabs 1–4 carry the knockout matches in Data, which may be null.
    /// </summary>
    private void UpdateTabButtons()
    {
        tabButtons[0].FindControl("text").Text = "GROUP - " + Tournament.current.group.ToString().ToUpper();
        tabButtons[1].Data = Tournament.current.m_roundOf16;
        tabButtons[2].Data = Tournament.current.m_quarterFinals;
        tabButtons[3].Data = Tournament.current.m_semiFinals;
        tabButtons[4].Data = Tournament.current.m_final;

        // During the group stage the group tab is selected first. The loop below may then select a
        // knockout tab whose level matches.
        if (Tournament.current.level < EULevel.roundOf16)
        {
            // The click handler ignores its MouseEventArgs, so a default value is passed for
            // programmatic selection.
            tabbtn_click(tabButtons[0], default(MouseEventArgs));
        }
       
        // Buttons with null Data are skipped and keep their visibility. Others are shown only up
        // to the current level, and the one at the current level is selected.
        foreach(BitControl c in tabButtons)
        {
            if(c.Data == null)
            {
                continue;
            }
            
            EUMatch match = c.Data as EUMatch;
            
            c.Visible = match.level <= Tournament.current.level;
            if(match.level == Tournament.current.level)
            {
                tabbtn_click(c, default(MouseEventArgs));
            }
        }
    }

    /// <summary>
    /// Used both for real clicks and from UpdateTabButtons. It dims the previous tab, highlights
    /// this one, and switches the pane. The group tab shows pane 0; any other tab fills pane 1 from
    /// the EUMatch in its Data.
    /// </summary>
    private void tabbtn_click(object sender, MouseEventArgs e)
    {
        BitControl item = sender as BitControl;

        if (_lastBtn != null)
        {
            _lastBtn.FindControl("text").Color = Trans.MakeColor(120, 120, 120);
            _lastBtn.FindControl("line").Visible = false;
        }
        
        _lastBtn = item;

        _lastBtn.FindControl("text").Color = Trans.MakeColor(65, 180, 250);
        JQ.Fade(_lastBtn.FindControl("line"), 0.0f, 1.0f, 1.0f);

        if (item == tabButtons[0])
        {
            tabbedPane.SelectedTabIndex = 0;
        }
        else
        {
            tabbedPane.SelectedTabIndex = 1;

            BitControl panel = tabbedPane.FindControl("Tab2");
           
            EUMatch m = item.Data as EUMatch;
            EUTeam t1 = m.GetTeam1();
            EUTeam t2 = m.GetTeam2();
                    
            // Cups are hidden on every switch and shown again only for the champion case below.
            panel.FindControl("kupa1").Visible = false;
            panel.FindControl("kupa2").Visible = false;
            
            panel.FindControl("logo1").Image = t1.logo;
            panel.FindControl("logo2").Image = t2.logo;
            
            panel.FindControl("ad1").Text = t1.ad;
            panel.FindControl("ad2").Text = t2.ad;
            
            if (t1.id == Tournament.current.teamId)
            {
                panel.FindControl("ad1").Text = t1.ad + " *";
            }
            else if (t2.id == Tournament.current.teamId)
            {
                panel.FindControl("ad2").Text = t2.ad + " *";
            }
            
            // An unplayed match (status 0) shows "V" instead of a score.
            if (m.status == 0)
            {
                panel.FindControl("skor").Text = "V";
            }
            else
            {
                panel.FindControl("skor").Text = m.goal1 + " - " + m.goal2;
            }
            
            string matchTitle = string.Empty;
            string matchText = item.FindControl("text").Text;
            
            Color _titleColor = Trans.MakeColor(20, 100, 150);//blue 
            Color _panelColor = Trans.MakeColor(105, 160, 200);//blue 
            
            // Panel color defaults to blue. After the tournament ends (status 0), the tab at the
            // final level turns green with a champion title and cup if the user won. If the user
            // lost, it turns red with "(YOU LOST)". While the tournament is still running, the
            // final tab is gold.
            EUTeam myTeam = Tournament.current.GetMyTeam();
            
            if (Tournament.current.status == 0)
            {
                if (Tournament.current.win)
                {
                    if (Tournament.current.level == m.level)
                    {
                        if (Tournament.current.region == EURegion.europa)
                        {
                            matchText = "EURO 2016 CHAMPION"; 
                        }
                        else if(Tournament.current.region == EURegion.america)
                        {
                            matchText = "COPA AMERICA CHAMPION";
                        }
                        else if (Tournament.current.region == EURegion.asia)
                        {
                            matchText = "ASIAN CUP CHAMPION";
                        }

                        _titleColor = Trans.MakeColor(0, 170, 125);//green
                        _panelColor = Trans.MakeColor(0, 255, 215);//green
                        
                        // The cup goes on the side of the final where the user's team appears:
                        // kupa1 if it is team 1, otherwise kupa2.
                        if (Tournament.current.m_final.GetTeam1().id == myTeam.id)
                        {
                            ShowCup(Tournament.current.region, panel.FindControl("kupa1"));
                        }
                        else
                        {
                            ShowCup(Tournament.current.region, panel.FindControl("kupa2"));
                        }
                    }
                }
                else
                {
                    if (Tournament.current.level == m.level)
                    {
                        matchTitle = "  (YOU LOST)";
                        _titleColor = Trans.MakeColor(230, 0, 0);//red
                        _panelColor = Trans.MakeColor(255, 0, 0);//red
                    }
                }
            }
            else if( Tournament.current.status == 1 && m.level == EULevel.final)
            {
                _titleColor = Trans.MakeColor(170, 115, 0);//gold
                _panelColor = Trans.MakeColor(255, 215, 0);//gold
            } 
            
            panel.FindControl("match panel").SetColor(_panelColor);
            panel.FindControl("match title").SetColor(_titleColor);
            panel.FindControl("match title").Text = matchText + matchTitle;
        }
    }
    
    /// <summary>
    /// A region other than europa, america or asia leaves the image null but still makes the
    /// control visible.
    /// </summary>
    public void ShowCup(EURegion region, BitControl c)
    {
        Texture t = null;
        switch (region)
        {
            case EURegion.europa:
               t = euCup;
               break;
            case EURegion.america:
                   t = caCup;
               break;
            case EURegion.asia:
                   t = afcCup;
               break;
        }
        
        c.Image = t;
        c.Visible = true;
    }

    /// <summary>
    /// One row per group match of the given round. The user's team is marked with " *" and unplayed
    /// matches show "V".
    /// </summary>
    private JSTable GetMatchesTable(EULevel level)
    {
        JSTable table = new JSTable();

        List<EUMatch> groupMatches = Tournament.current.GetGroupMatches(level);
        foreach(EUMatch m in groupMatches)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            
            EUTeam t1 = m.GetTeam1();
            EUTeam t2 = m.GetTeam2();
            
            row["object"] = m;
            row["logo1"] = t1.logo;
            row["logo2"] = t2.logo;
            row["ad1"] = (t1.id == Tournament.current.teamId) ? t1.ad2 + " *" : t1.ad2;
            row["ad2"] = (t2.id == Tournament.current.teamId) ? t2.ad2 + " *" : t2.ad2;
            
            if (m.status == 0)
            {
                row["skor"] = "V";
            }
            else
            {
                row["skor"] = m.goal1 + " - " + m.goal2;
            }
            
            table.AddRow(row);
        }
        
        return table;
    }
    
    /// <summary>
    /// Ranks by points p, then av, then a. It returns 1 when rowA ranks higher, 0 when all three
    /// are equal, and −1 otherwise; key is ignored. Example: A p=4, av=1, a=3 against B p=4, av=1,
    /// a=5 falls through to −1, so B ranks above A.
    /// </summary>
    public int RowCompare(string key, GridRow rowA, GridRow rowB)
    {
        if (rowA.intValue("p") > rowB.intValue("p"))
        {
            return 1;
        }
        else if (rowA.intValue("p") == rowB.intValue("p")  && rowA.intValue("av") > rowB.intValue("av"))
        {
            return 1;
        }
        else if (rowA.intValue("p") == rowB.intValue("p")  && rowA.intValue("av") == rowB.intValue("av")  && rowA.intValue("a") > rowB.intValue("a"))
        {
            return 1;
        }
        else if (rowA.intValue("p") == rowB.intValue("p")  && rowA.intValue("av") == rowB.intValue("av")  && rowA.intValue("a") == rowB.intValue("a"))
        {
            return 0;
        }
        else
        {
            return -1;
        }

    }

    /// <summary>
    /// Before roundOf16 the user's group match for the current level is looked up. Knockout levels
    /// read the stored match fields, and any other level returns null.
    /// </summary>
    private EUMatch GetNextMatch()
    {
        EUMatch match = null;
        EULevel level = Tournament.current.level;

        if (level < EULevel.roundOf16)
        {
            match = Tournament.current.GetGroupMatch(Tournament.current.GetMyTeam(), level);
        }
        else if (level == EULevel.roundOf16)
        {
            match = Tournament.current.m_roundOf16;
        }
        else if (level == EULevel.quarterFinals)
        {
            match = Tournament.current.m_quarterFinals;
        }
        else if (level == EULevel.semiFinals)
        {
            match = Tournament.current.m_semiFinals;
        }
        else if (level == EULevel.final)
        {
            match = Tournament.current.m_final;
        }
        
        return match;
    }
    
    private void Back_Click(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuMain.current);
    }
    
    /// <summary>
    /// Nothing happens once the tournament has ended (status 0).
    /// </summary>
    private void Next_Click(object sender, MouseEventArgs e)
    {   
        if (Tournament.current.status == 0)
            return;
        
        EUMatch match = GetNextMatch();
        EUTeam myTeam = Tournament.current.GetMyTeam();
        
        Game.match = match;
        Game.mode = GameMode.tournamet;
        Game.teamData1  = match.GetTeam1();
        Game.teamData2  = match.GetTeam2();

        // The match's team order is kept for Game, while User and Rival are assigned by comparing
        // ids with the user's team.
        if (myTeam.id == Game.teamData1.id)
        {
            User.team = Game.teamData1;
            Rival.team = Game.teamData2;
        }
        else
        {
            User.team = Game.teamData2;
            Rival.team = Game.teamData1;
        }           
        Menu.Pass(this, MenuTactics.current);
    }
}
