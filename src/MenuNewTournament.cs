/*
 * Team picker for a new tournament in the region chosen on the select screen. Each show clears the
 * old selection, sets the logo and header, loads that region's teams and fills the group grids.
 * LoadGrids uses six grids for europa and four otherwise, each holding up to four teams whose
 * group matches the grid's name. Start creates and saves a tournament for the selected team's
 * region, group and id, then opens the tournament screen.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class MenuNewTournament : BaseGUIMenu
{
    public static MenuNewTournament current;
    public List<GridController> grids;
    public BitControl btn_back;
    public BitControl btn_start;
    private bool _isGridLoaded = false;
    private GridRow _selRow = null;


    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;
        btn_back.MouseClick += new MouseClickEventHandler(Back_Click);
        btn_start.MouseClick += new MouseClickEventHandler(Start_Click);
        
        foreach (GridController grid in grids)
        {
            grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
            grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
        }
    }

    #endregion


    #region Internal Methods

    protected override void OnShow()
    {
        if (_selRow != null)
        {
            // Clears the highlight left from a previous visit before the reference is dropped.
            _selRow.control.StyleName = string.Empty;
        }

        _selRow = null;
        Menu.current.SetLogo(MenuSelectTournament.current.region);
        Menu.current.SetHeader("NEW TOURNAMENT", string.Empty);
        Menu.current.SetInfo("SELECT YOUR TEAM");
        EUTeam.LoadTeams(MenuSelectTournament.current.region);
        LoadGrids();

    }

    

    private void LoadGrids()
    {
        _isGridLoaded = true;

        int gridCount = 4;
        if (MenuSelectTournament.current.region == EURegion.europa)
        {
            gridCount = 6;
        }

        // Every grid is hidden first, so grids beyond gridCount stay hidden. The grids list needs
        // at least gridCount entries, because they are read by index.
        foreach (GridController grid in grids)
        {
            grid.control.Visible = false;
        }

        for (int i = 0; i < gridCount; i++)
        {

            JSTable tbl = new JSTable();
            
            foreach (EUTeam team in EUTeam.teams)
            {

                // A team goes to the grid whose object name equals the string form of the team's
                // group.
                if (team.group.ToString() == grids[i].name)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row["object"] = team;
                    row["ad"] = team.ad;
                    row["logo"] = team.logo;
                    tbl.AddRow(row);
                }


                // Checked after each team, so a grid stops at four rows even if more teams share
                // the group.
                if (tbl.rows.Count > 3)
                {
                    break;
                }

            }

            grids[i].control.Visible = true;

            grids[i].BindTable(tbl);

        }
    }

    #endregion


    #region Private Methods

    private void NewRowAdded(object sender, GridRow row)
    {

        row.control.StyleName = string.Empty;
        row.control.playSound = true;

    }

    private void Row_MouseClick(object sender, MouseEventArgs e)
    {

        GridRow row = sender as GridRow;
        if (_selRow != null)
        {
            _selRow.control.StyleName = string.Empty;
        }

        _selRow = row;
        row.control.StyleName = "white control";
        row.control.SetColor(new UnityEngine.Color(1f,1f,0f,0.4f));
        
        Menu.current.SetInfo("READY");

    }

    private void Back_Click(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuSelectTournament.current);
    }
    private void Start_Click(object sender, MouseEventArgs e)
    {
        if (_selRow != null)
        {
            EUTeam team = _selRow.data as EUTeam;
            Tournament.Create(MenuSelectTournament.current.region, team.group, team.id);
            Tournament.Save();
            Menu.Pass(this, MenuTournament.current);
        }
        else
        {
            // With no selection, setting the same info text again replays its fade as a prompt.
            Menu.current.SetInfo(Menu.current.info.Text);
        }
    }

    #endregion


}
