/*
 * Team picker for multiplayer. Each show clears the selection, loads teams from all regions, sorts
 * them by ad and binds the first page into the grid. The n1 and b1 buttons page forward and back
 * with wrap-around, and clicking a row highlights it as _selRow. Next stores the selected team in
 * User.team and passes to the LAN search screen; without a selection it only replays the prompt.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;


public class MenuMultiPlayer : BaseGUIMenu
{
    public static MenuMultiPlayer current;
    public GridController grid;
    public BitControl btn_back;
    public BitControl btn_next;
    public BitControl btn_n1;
    public BitControl btn_b1;
    /// <summary>
    /// Page size: at most nine teams per grid page.
    /// </summary>
    private int _limit = 9;
    /// <summary>
    /// Index of the first team on the current page.
    /// </summary>
    private int _start = 0;
    private GridRow _selRow = null;

    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);
        btn_next.MouseClick += new MouseClickEventHandler(Next_Click);
        
        btn_n1.MouseClick += new MouseClickEventHandler(Btn_n1_MouseClick);
        btn_b1.MouseClick += new MouseClickEventHandler(Btn_b1_MouseClick);

        grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
        grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
    }

     #endregion


    #region Internal Methods

    protected override void OnShow()
    {
        _selRow = null;
        _start = 0;
        Menu.current.SetHeader("MULTI PLAYER", string.Empty);
        Menu.current.SetInfo("SELECT YOUR TEAM");
        EUTeam.LoadTeams(EURegion.all);
        EUTeam.teams.Sort((x, y) => x.ad.CompareTo(y.ad));

        LoadTeams(grid, 0);

    }

    #endregion


    #region Private Methods

    private void Btn_n1_MouseClick(object sender, MouseEventArgs e)
    {
        // Moving past the last team wraps to the first page; with 20 teams, the start goes 0, 9,
        // 18, then 0.
        _start += _limit;
        if (_start >= EUTeam.teams.Count)
        {
            _start = 0;
        }
        LoadTeams(grid, _start);
    }

    private void Btn_b1_MouseClick(object sender, MouseEventArgs e)
    {
        _start -= _limit;
        if (_start < 0)
        {
            // Going before the first page wraps to the last. With 20 teams it gives 18, the start
            // of the final page of two.
            _start = (EUTeam.teams.Count - 1) - ((EUTeam.teams.Count - 1) % _limit);
        }
        LoadTeams(grid, _start);
    }

    private void LoadTeams(GridController grid,int start)
    {

        JSTable tbl = new JSTable();


        // Stops at the page size or the end of the list, whichever comes first, so the last page
        // may be short.
        for (int t = start;  t < start + _limit && t < EUTeam.teams.Count; t++)
        {
            EUTeam team = EUTeam.teams[t];

            Dictionary<string, object> row = new Dictionary<string, object>();

            // Keeps the team object in the row so Next can read it back.
            row["team"] = team;
            row["id"] = team.id;
            row["ad"] = team.ad;
                
            row["logo"] = team.logo;
                
            tbl.AddRow(row);
            
        }


        grid.BindTable(tbl);
    }

    private void NewRowAdded(object sender, GridRow row)
    {

        // Each bound row starts with the default style and its click sound on.
        row.control.StyleName = string.Empty;
        row.control.playSound = true;

        if (_selRow != null)
        {
            if (_selRow.items["id"] == row.items["id"])
            {
                _selRow = row;
                row.control.StyleName = "white control";
                row.control.SetColor(new UnityEngine.Color(1f, 1f, 0f, 0.4f));
            }
        }
    }

    private void Row_MouseClick(object sender, MouseEventArgs e)
    {

        GridRow row = sender as GridRow;
        
        // Only one row stays highlighted: the previous row loses its style first.
        if (_selRow != null)
        {
            _selRow.control.StyleName = string.Empty;
        }

        _selRow = row;
        row.control.StyleName = "white control";
        row.control.SetColor(new UnityEngine.Color(1f, 1f, 0f, 0.4f));

        Menu.current.SetInfo("READY");
        
    }

    private void Back_Click(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuMain.current);
    }
    private void Next_Click(object sender, MouseEventArgs e)
    {
        if (_selRow != null)
        {
            User.team = _selRow.items["team"] as EUTeam;
            Menu.Pass(this, MenuLanState.current);
        }
        else
        {
            // With no selection, setting the same info text again replays its fade as a prompt.
            Menu.current.SetInfo(Menu.current.info.Text);
        }
    }

    #endregion
}
