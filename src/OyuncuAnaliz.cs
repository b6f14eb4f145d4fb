/*
 * Builds a match analysis menu with a stats grid of the team's players and a pitch-like marker
 * area that shows one of three views, picked by buttons: score markers, shot and goal position
 * markers, or run-point brushes for the selected player. OnUpdateData rebuilds everything:
 * LoadPlayerStats recreates rows and markers, then the first row and the score view are selected.
 * Selecting a row fills the info grids and rebuilds the six point lists through BuildPoints.
 * AreaAfterDraw runs after the canvas draws and reads the flags set by the view buttons to decide
 * whether to paint goal lines, run points or nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class OyuncuAnaliz : BaseGUIMenu
{
	#region variables

	/// <summary>
	/// Set in OnAwake, so it refers to the most recently awakened instance.
	/// </summary>
	public static OyuncuAnaliz current;
	
	public GridController	grid_players;
	public GridController	grid1_info;
	public GridController	grid2_info;
	
	public BitGroup					markerArea;
	public PlayerPositionMarker		player;
	public UnityEngine.Object		playerScoreMarkerPreff;
	public UnityEngine.Object		playerPositionMarkerPreff;
	
	public Texture 					posIcon;
	public Texture 					dribbleBrush;
	public Texture 					defenceBrush;
	public Texture 					offenceBrush;
	/// <summary>
	/// Grey used for the lines from a goal's pass point to its goal marker.
	/// </summary>
	private Color					_lineColor = Trans.MakeColor(195, 195, 195, 255);
	
	private BitToggle				_tgl_goller;
	private BitToggle				_tgl_sutlar;
	private BitToggle				_tgl_topla;
	private BitToggle				_tgl_ofansif;
	private BitToggle				_tgl_defansif;
	
	private List<PlayerScoreMarker>	_scoreMarkers;
	private List<PlayerPositionMarker>	_positionMarkers;
	/// <summary>
	/// Holds the coord of each entry in _positionMarkers, in the same order, so Area_MouseMove can
	/// compare the mouse against plain points.
	/// </summary>
	private List<Vector2>			_positionPoints;
	/// <summary>
	/// Kept so the previous row's highlight can be reset to the grid's row color on the next click.
	/// </summary>
	private GridRow					_selRow;
	/// <summary>
	/// Guard for ShowPlayerStat; OnUpdateData nulls it so the first row is always rebuilt after new
	/// data.
	/// </summary>
	private BasePlayer				_selPlayer;
	private BitControl				_activeBtn;
	/// <summary>
	/// Set only by the view buttons; in AreaAfterDraw, _drawPositionLines is checked first and wins
	/// if both are set.
	/// </summary>
	private bool					_drawRunPoints;
	private bool					_drawPositionLines;

	/// <summary>
	/// Lists ending in 1 hold points from GetPoints with second argument 1, those ending in 2 with
	/// argument 2, each converted to editor coordinates in BuildPoints.
	/// </summary>
	private List<Vector2>			dribblePoints1;
	private List<Vector2>			defencePoints1;
	private List<Vector2>			offencePoints1;
	private List<Vector2>			dribblePoints2;
	private List<Vector2>			defencePoints2;
	private List<Vector2>			offencePoints2;

	#endregion

	#region methods

	/// <summary>
	/// The lists are created here because LoadPlayerStats begins with ClearMarkers, and BuildPoints
	/// clears the point lists, so both need them to exist before OnUpdateData.
	/// </summary>
	protected override void OnAwake()
	{
		current = this;
		control.Visible = true;
		
		grid_players.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
		grid_players.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
		
		GetButton("btn_puan", new MouseClickEventHandler(Puan_MouseClick));
		GetButton("btn_pozisyon", new MouseClickEventHandler(Pozisyon_MouseClick));
		GetButton("btn_kosu", new MouseClickEventHandler(Kosu_MouseClick));
		
		markerArea.MouseMove += new MouseMoveEventHandler(Area_MouseMove);
		// The painting hook is attached to the area's "canvas" child, so AreaAfterDraw draws on
		// top of that child after it is drawn.
		Gui.GetControl(markerArea, "canvas").AfterDraw = AreaAfterDraw;
		
		_tgl_goller = GetControl("tgl_goller") as BitToggle;
		_tgl_sutlar = GetControl("tgl_sutlar") as BitToggle;
		_tgl_goller.ValueChanged += new ValueChangedEventHandler(PositionToggle_ValueChanged);
		_tgl_sutlar.ValueChanged += new ValueChangedEventHandler(PositionToggle_ValueChanged);
		
		_tgl_topla = GetControl("tgl_topla") as BitToggle;
		_tgl_ofansif = GetControl("tgl_ofansif") as BitToggle;
		_tgl_defansif = GetControl("tgl_defansif") as BitToggle;
		
		_positionPoints = new List<Vector2>();
		_scoreMarkers = new List<PlayerScoreMarker>();
		_positionMarkers = new List<PlayerPositionMarker>();
		
		dribblePoints1	= new List<Vector2>();
		defencePoints1	= new List<Vector2>();
		offencePoints1	= new List<Vector2>();
		dribblePoints2	= new List<Vector2>();
		defencePoints2	= new List<Vector2>();
		offencePoints2	= new List<Vector2>();
	}
	
	/// <summary>
	/// Order matters: the grid must be bound before rows[0] is read, which assumes at least one
	/// player row, and _selPlayer must be null so the click is not skipped.
	/// </summary>
	protected override void OnUpdateData()
	{
		LoadPlayerStats();
		GetControl("takim_logo").Image = Game.myTeam.data.logo;
		GetControl("takim_ad").Text = Game.myTeam.data.ad.ToUpper();
		_selPlayer = null;
		// The handlers ignore their event args, so a default value is enough to simulate the
		// clicks.
		Row_MouseClick(grid_players.rows[0], default(MouseEventArgs));
		Puan_MouseClick(GetControl("btn_puan"), default(MouseEventArgs));
		(GetControl("TabbedPane1") as BitTabbedPane2).SelectedTabIndex = 0;

		Debug.Log("OyuncuIst.OnUpdateData");
	}
	
	#region position tab
	
	/// <summary>
	/// Shows labels only for the marker whose coord equals points[0], the first entry
	/// Geom.SortPoints returns for the mouse position, and only within 30 units of the mouse; all
	/// others are hidden. With no markers the loop never reads points[0]. Markers with identical
	/// coords would all show.
	/// </summary>
	private void Area_MouseMove(object sender, Vector2 mousePos)
	{
		Vector2[] points = Geom.SortPoints(_positionPoints.ToArray(), mousePos);
		foreach (PlayerPositionMarker m in _positionMarkers)
		{
			m.playerName.Visible = (m.coord == points[0] && Vector2.Distance(m.coord, mousePos) < 30);
			m.minutes.Visible = m.playerName.Visible;
		}
	}
	
	/// <summary>
	/// Destroys each marker's GameObject before clearing the lists; _positionPoints is cleared
	/// together with _positionMarkers to keep them aligned.
	/// </summary>
	private void ClearMarkers()
	{
		foreach (PlayerScoreMarker m in _scoreMarkers)
		{
			GameObject.Destroy(m.gameObject);
		}
		foreach (PlayerPositionMarker m in _positionMarkers)
		{
			GameObject.Destroy(m.gameObject);
		}
		_scoreMarkers.Clear();
		_positionMarkers.Clear();
		_positionPoints.Clear();
	}
	
	private void ShowScoreMarkers(bool value)
	{
		foreach (PlayerScoreMarker m in _scoreMarkers)
		{
			m.visible = value;
		}
	}
	
	private void ShowPositionMarkers(bool value)
	{
		foreach (PlayerPositionMarker m in _positionMarkers)
		{
			m.visible = value;
		}
		_drawPositionLines = value;
	}
	
	/// <summary>
	/// Starts the move animation of every score marker with the value 200.
	/// </summary>
	public void StartMarkersAnim()
	{
		foreach (PlayerScoreMarker m in _scoreMarkers)
		{
			m.StartMoving(200);
		}
	}
	
	/// <summary>
	/// Players in friends get a stats row and a score marker at their tactical point; exitPlayers
	/// get only a row, so grid rows list friends first. Shot markers are then created before goal
	/// markers, with labels hidden until hovered.
	/// </summary>
	private void LoadPlayerStats()
	{
		ClearMarkers();
		
		JSTable table = new JSTable();
		foreach (BasePlayer p in Game.myTeam.friends)
		{
			p.stats.CalcScore();
			table.AddRow(MakeStatsRow(p));
			
			GameObject go = Instantiate(playerScoreMarkerPreff) as GameObject;
			PlayerScoreMarker m = go.GetComponent<PlayerScoreMarker>();
			_scoreMarkers.Add(m);
			markerArea.AddControl(m.control);
			m.Initialize(p, p.info.GetTacticalPoint(), false);
		}
		
		foreach (BasePlayer p in Game.myTeam.exitPlayers)
		{
			p.stats.CalcScore();
			table.AddRow(MakeStatsRow(p));
		}
		
		// Bound after both loops so every player, including those in exitPlayers, gets a row.
		grid_players.BindTable(table);
		
		foreach (BasePlayer p in Game.myTeam.stats.shot_players)
		{
			foreach (PositionInfo info in p.stats.shots)
			{
				GameObject go = Instantiate(playerPositionMarkerPreff) as GameObject;
				PlayerPositionMarker m = go.GetComponent<PlayerPositionMarker>();
				m.minutes.Visible = false;
				m.playerName.Visible = false;
				markerArea.AddControl(m.control);
				m.Initialize(p.data.per.shortName, info, PositionType.shot);
				_positionMarkers.Add(m);
				// Appended in step with _positionMarkers so both lists keep the same indices.
				_positionPoints.Add(m.coord);
			}
		}
		
		foreach (BasePlayer p in Game.myTeam.stats.goal_players)
		{
			foreach (PositionInfo info in p.stats.goals)
			{
				GameObject go = Instantiate(playerPositionMarkerPreff) as GameObject;
				PlayerPositionMarker m = go.GetComponent<PlayerPositionMarker>();
				m.minutes.Visible = false;
				m.playerName.Visible = false;
				markerArea.AddControl(m.control);
				m.Initialize(p.data.per.shortName, info, PositionType.goal);
				_positionMarkers.Add(m);
				_positionPoints.Add(m.coord);
			}
		}
	}
	
	private void PositionToggle_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		UpdatePositionMarkerShows();
	}
	
	/// <summary>
	/// Goal markers follow the goals toggle and shot markers the shots toggle; markers of any other
	/// type are left unchanged.
	/// </summary>
	private void UpdatePositionMarkerShows()
	{
		foreach (PlayerPositionMarker m in _positionMarkers)
		{
			if (m.positionType == PositionType.goal) m.visible = _tgl_goller.Value;
			else if (m.positionType == PositionType.shot) m.visible = _tgl_sutlar.Value;
		}
	}
	
	/// <summary>
	/// Puts the player itself under "object" next to the display values; "in" and "out" become true
	/// only when the matching minute is above zero.
	/// </summary>
	private Dictionary<string, object> MakeStatsRow(BasePlayer p)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		
		dict["object"] = p;
		dict["in"] = p.stats.inMinute > 0;
		dict["out"] = p.stats.outMinute > 0;
		dict["adi"] = p.data.per.shortName;
		dict["asist"] = p.stats.assist;
		dict["top_calma"] = p.stats.ballSteal;
		dict["top_kaybi"] = p.stats.ballLose;
		dict["faul"] = p.stats.foul;
		dict["mevki"] = p.tactic.position;
		dict["mevki_renk"] = TacticsEditor.GetPosColor(p.tactic.position);

		return dict;
	}
	
	/// <summary>
	/// Goal icons are cumulative: 2 goals show gol1 and gol2 only. yellowToRed shows both the
	/// yellow and the red card. The "0" to "-" pass runs last, so the "a / b" shot and pass texts
	/// are never affected.
	/// </summary>
	private void NewRowAdded(object sender, GridRow row)
	{
		BasePlayer p = row.data as BasePlayer;
		row["gol1"].Visible = p.stats.goal > 0;
		row["gol2"].Visible = p.stats.goal > 1;
		row["gol3"].Visible = p.stats.goal > 2;
		row["s_kart"].Visible = p.stats.card == CardState.yellow || p.stats.card == CardState.yellowToRed;
		row["k_kart"].Visible = p.stats.card == CardState.red || p.stats.card == CardState.yellowToRed;
		row["sakatlik"].Visible = p.stats.disability != DisabilityState.none;
		row["sut"].Text = p.stats.shot + " / " + p.stats.validShot;
		row["pas"].Text = p.stats.pass + " / " + p.stats.validPass;
		
		BitControl[] controls = row.GetControls();
		foreach (BitControl c in controls)
		{
			if (c.Text == "0") c.Text = "-";
		}
	}
	
	void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
		BasePlayer p = row.data as BasePlayer;
		
		if (_selRow != null) _selRow.control.SetColor(grid_players.rowColor);
		_selRow = row;
		// Highlight color for the selected row; the previous row was already reset.
		_selRow.control.SetColor(Trans.MakeColor(255, 240, 195, 140));
		
		ShowPlayerStat(p);
	}
	
	private void ShowPlayerStat(BasePlayer p)
	{
		// Clicking the already selected player skips the rebuild.
		if (_selPlayer == p) return;
		_selPlayer = p;
		
		BuildPoints(_selPlayer);
		
		GetControl("sel_skor").Text = p.stats.scoreAsText;
		// Star width scales with score: score 7 gives 21; below the 15 minimum it is raised, so
		// score 4 (width 12) ends up 15.
		GetControl("sel_star").Size = new Size(30 * p.stats.score / 10.0f, 30);
		GetControl("sel_ad").Text = p.data.per.numName("   ") + "   -   " + p.data.per.mainPosName;
		
		if (GetControl("sel_star").Size.Width < 15)
		{
			GetControl("sel_star").Size = new Size(15, 30);
		}
		
		JSTable table = new JSTable();
		
		int shotRate = 0, passRate = 0;
		// Integer percentages truncate: 7 valid of 9 shots gives 700 / 9 = 77; with zero attempts
		// the rate stays 0 instead of dividing by zero.
		if (p.stats.shot > 0) shotRate = 100 * p.stats.validShot / p.stats.shot;
		if (p.stats.pass > 0) passRate = 100 * p.stats.validPass / p.stats.pass;
			
		table.AddKeyRow("Şut Yüzdesi", "%" + shotRate);
		table.AddKeyRow("Pas Yüzdesi", "%" + passRate);
		table.AddKeyRow("Kurtarış", p.stats.keepShot);
		
		grid1_info.BindTable(table);
		
		JSTable table2 = new JSTable();
		table2.AddKeyRow("Ceza", "Yok");
		table2.AddKeyRow("Sakatlık", "Yok");
		table2.AddKeyRow("Topla Oynama", p.analysis.GetDribbleTime() + " Sn");
		table2.AddKeyRow("Koşu Mesafesi", p.analysis.GetRunDistance() + " M");
		
		grid2_info.BindTable(table2);
	}
	
	/// <summary>
	/// Restores the previous button's normal image before giving the new sender its active image.
	/// </summary>
	private void SetActiveBtn(object sender)
	{
		if (_activeBtn != null) _activeBtn.Image = _activeBtn.normalImage;
		_activeBtn = sender as BitControl;
		_activeBtn.Image = _activeBtn.activeImage;
	}
	
	/// <summary>
	/// Score view: only score markers are shown and neither lines nor run points are drawn.
	/// </summary>
	private void Puan_MouseClick(object sender, MouseEventArgs e)
	{
		SetActiveBtn(sender);
		
		ShowScoreMarkers(true);
		ShowPositionMarkers(false);
		_drawRunPoints = false;
		player.visible = false;
	}
	
	private void Pozisyon_MouseClick(object sender, MouseEventArgs e)
	{
		SetActiveBtn(sender);
		
		ShowScoreMarkers(false);
		ShowPositionMarkers(true);
		// Re-applies the goals and shots toggles, since ShowPositionMarkers made every position
		// marker visible.
		UpdatePositionMarkerShows();
		_drawRunPoints = false;
		player.visible = false;
	}
	
	/// <summary>
	/// Run view: the player marker is shown and AreaAfterDraw paints the selected player's points.
	/// </summary>
	private void Kosu_MouseClick(object sender, MouseEventArgs e)
	{
		SetActiveBtn(sender);
		
		ShowScoreMarkers(false);
		ShowPositionMarkers(false);
		_drawRunPoints = true;
		player.visible = true;
	}

	/// <summary>
	/// Goal markers that are visible get a line from their pass point to their coord and an 8x8
	/// icon centred on the pass point. In the run view each point gets a 14x14 brush centred on it;
	/// defence is drawn first, then offence, then dribble, so later kinds paint over earlier ones
	/// where they overlap.
	/// </summary>
	void AreaAfterDraw(Matrix4x4 matrix)
	{
		if (_drawPositionLines)
		{
			// draw lines...
			foreach (PlayerPositionMarker m in _positionMarkers)
			{
				if (m.visible && m.positionType == PositionType.goal)
				{
					Drawing.DrawLine(m.passPoint, m.coord, _lineColor);
					Graphics.DrawTexture(new Rect(m.passPoint.x - 4, m.passPoint.y - 4, 8, 8), posIcon);
				}
			}
		}
		else if (_drawRunPoints)
		{
			Vector2 last;
			
			// draw defence...
			if (_tgl_defansif.Value)
			{
				for (int i = 0; i < defencePoints1.Count; i++)
				{
					last = defencePoints1[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), defenceBrush);
				}
				for (int i = 0; i < defencePoints2.Count; i++)
				{
					last = defencePoints2[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), defenceBrush);
				}
			}
			
			// draw offence...
			if (_tgl_ofansif.Value)
			{
				for (int i = 0; i < offencePoints1.Count; i++)
				{
					last = offencePoints1[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), offenceBrush);
				}
				for (int i = 0; i < offencePoints2.Count; i++)
				{
					last = offencePoints2[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), offenceBrush);
				}
			}
			
			// draw dribble...
			if (_tgl_topla.Value)
			{
				for (int i = 0; i < dribblePoints1.Count; i++)
				{
					last = dribblePoints1[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), dribbleBrush);
				}
				for (int i = 0; i < dribblePoints2.Count; i++)
				{
					last = dribblePoints2[i];
					Graphics.DrawTexture(new Rect(last.x - 7, last.y - 7, 14, 14), dribbleBrush);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears all six lists first so a new player never inherits old points. Each list returned by
	/// GetPoints is cleared after its points are converted, before the next call.
	/// </summary>
	private void BuildPoints(BasePlayer p)
	{
		dribblePoints1.Clear();
		defencePoints1.Clear();
		offencePoints1.Clear();
		dribblePoints2.Clear();
		defencePoints2.Clear();
		offencePoints2.Clear();

		// Places the player marker at the tactical editor position and labels it with the short
		// name.
		player.coord = p.tactic.editorCoord;
		player.playerName.Text = p.data.per.shortName;

		List<Vector2> points;
		points = p.analysis.GetPoints(PointState.dribble, 1);
		foreach (Vector2 v in points) dribblePoints1.Add(TacticsEditor.WorldToEditorPos(v));
		
		points.Clear();
		points = p.analysis.GetPoints(PointState.defence, 1);
		foreach (Vector2 v in points) defencePoints1.Add(TacticsEditor.WorldToEditorPos(v));

		points.Clear();
		points = p.analysis.GetPoints(PointState.offence, 1);
		foreach (Vector2 v in points) offencePoints1.Add(TacticsEditor.WorldToEditorPos(v));

		points.Clear();
		points = p.analysis.GetPoints(PointState.dribble, 2);
		foreach (Vector2 v in points) dribblePoints2.Add(TacticsEditor.WorldToEditorPos(v));
		
		points.Clear();
		points = p.analysis.GetPoints(PointState.defence, 2);
		foreach (Vector2 v in points) defencePoints2.Add(TacticsEditor.WorldToEditorPos(v));

		points.Clear();
		points = p.analysis.GetPoints(PointState.offence, 2);
		foreach (Vector2 v in points) offencePoints2.Add(TacticsEditor.WorldToEditorPos(v));
	}
	
	#endregion

	#endregion
}
