/*
 * Shows both teams' lineups on two tactics boards, with an edit button for the user's side. Start
 * creates eleven TacticsEditorHandler objects per board and prepares both teams' tactics.
 * LoadPlayers then binds each player to a handler by list order and places it at the player's
 * tactical point. Team id 1 marks the User's side throughout: it decides which edit button shows
 * and whether User fills players1 or players2.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuTaktik : MonoBehaviour
{
	public static MenuTaktik current;
	public BitControl tacticsArea1;
	public BitControl tacticsArea2;
	public BitButton btn_duzenle1; 
	public BitButton btn_duzenle2;
	public Object handlerObject;
	
	public List<Player> players1;
	public List<Player> players2;
	public List<Player> myPlayers;

	private BitControl _control;
	private List<TacticsEditorHandler> _handlers1, _handlers2;
	private bool _isLoaded;

	public MenuTaktik ()
	{		
	}
	
	void Awake ()
	{
		current = this;
		_control = GetComponent<BitControl>();
		btn_duzenle1.MouseClick += new MouseClickEventHandler(btn_duzenle_click);
		btn_duzenle2.MouseClick += new MouseClickEventHandler(btn_duzenle_click);
		btn_duzenle1.Visible = 1 == Match.t1_id;
		btn_duzenle2.Visible = 1 == Match.t2_id;
	}
	
	// Use this for initialization
	void Start ()
	{				
		_handlers1 = new List<TacticsEditorHandler>();
		for (int i = 0; i< 11; i++) {
			TacticsEditorHandler handler = (Instantiate(handlerObject) as GameObject).GetComponent<TacticsEditorHandler>();
			handler.control.ID = System.Guid.NewGuid();
			handler.control.Parent = tacticsArea1;
			_handlers1.Add(handler);
		}
		
		_handlers2 = new List<TacticsEditorHandler>();
		for (int i = 0; i< 11; i++) {
			TacticsEditorHandler handler = (Instantiate(handlerObject) as GameObject).GetComponent<TacticsEditorHandler>();
			handler.control.ID = System.Guid.NewGuid();
			handler.control.Parent = tacticsArea2;
			_handlers2.Add(handler);
		}

		// Tactics are set up and applied before LoadPlayers, which reads each player's position
		// through GetTacticalPoint.
		User.tactics.SetupPoints();
		Rival.tactics.SetupPoints();
		User.ApplyTeamTactics();
		Rival.ApplyTeamTactics();
		LoadPlayers();
	}
	
	public void LoadPlayers() {
		// The first call fills both sides; later calls fetch only the User's side again, so the
		// Rival lineup stays as first loaded.
		if (!_isLoaded) {
			_isLoaded = true;
	
			if (Match.team1.id == 1) {
				players1 = User.GetAcePlayers();
				players2 = Rival.GetAcePlayers();
				
				myPlayers = players1;
			}
			else {			
				players1 = Rival.GetAcePlayers();
				players2 = User.GetAcePlayers();
	
				myPlayers = players2;
			}	
		}
		else {
			if (Match.team1.id == 1) {
				players1 = User.GetAcePlayers();
				myPlayers = players1;
			}
			else {			
				players2 = User.GetAcePlayers();
				myPlayers = players2;
			}		
		}

				
		// Handlers are matched to players by list order, so each list may hold at most eleven
		// players; a twelfth would index past the end of _handlers1 or _handlers2.
		int i = 0;
		foreach (Player p in players1) {
			TacticalPoint point = p.GetTacticalPoint();
			_handlers1[i].Initialize(p);
			_handlers1[i].ShowBar(false);
			_handlers1[i].stateIcon = null;
			_handlers1[i].Coord = point.Coord;
			_handlers1[i].SetColors(Match.team1.color1, GetNumColor(Match.team1.color1), Color.white);
			// Goalkeepers get fixed green and black colors and are placed 8 units lower on y than
			// their tactical point.
			if (point.position == TacticPos.GK) {
				_handlers1[i].SetColors(Color.green, Color.black, Color.white);
				_handlers1[i].Coord = new Vector2(point.Coord.x, point.Coord.y - 8f);
			}
			i++;
		}	

		i = 0;
		foreach (Player p in players2) {
			TacticalPoint point = p.GetTacticalPoint();
			_handlers2[i].Initialize(p);
			_handlers2[i].ShowBar(false);
			_handlers2[i].stateIcon = null;
			_handlers2[i].Coord = point.Coord;
			// Team 2 uses color2 where team 1 uses color1.
			_handlers2[i].SetColors(Match.team2.color2, GetNumColor(Match.team2.color2), Color.white);
			if (point.position == TacticPos.GK) {
				_handlers2[i].SetColors(Color.green, Color.black, Color.white);
				_handlers2[i].Coord = new Vector2(point.Coord.x, point.Coord.y - 8f);
			}
			i++;
		}	
	}
	
	private Color GetNumColor(Color teamColor) {
		// The number color is black when the average of r, g and b is above 0.5, otherwise white;
		// yellow (1,1,0) averages 0.67 and gets black, and red (1,0,0) averages 0.33 and gets
		// white.
		return (((teamColor.r + teamColor.g + teamColor.b) / 3f) > 0.5f) ? Color.black : Color.white;
	}
	
	public void btn_duzenle_click (object sender, MouseEventArgs e)
	{
		// Switches from the menu stage to the tactics stage, then passes the click on to
		// Taktik.current.btn_dizilis_click.
		Stage.menu.Visible = false;
		Stage.tactics.Visible = true;
		Taktik.current.btn_dizilis_click(sender, e);
	}
}
