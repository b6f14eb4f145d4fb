/*
 * Holds the current league as static fields and reads team, player and tactics data from JSON text
 * assets under Resources. Load copies a league node into the statics and takes the logo from
 * Country.GetFlag for the league's country. GetTeams and FindTeam parse the team file anew on each
 * call, and GetTeamTactics does the same with the tactics file. LoadPlayers fills a private cache
 * that GetPlayer and GetPlayers search, so it has to run before either of them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


public static class League {

	public static int id;
	public static int seviye;
	public static int sezon;
	public static int hafta;
	public static string ulke;
	public static string ad;
	public static Texture logo;
	
	/// <summary>
	/// Cache filled by LoadPlayers; it is null until the first call, so GetPlayer and GetPlayers
	/// throw a NullReferenceException if called before then.
	/// </summary>
	private static List<Player> _players;
	
	public static void Load(JSONNode data) {
		id = data["id"].AsInt;
		seviye = data["seviye"].AsInt;
		sezon = data["sezon"].AsInt;
		hafta = data["hafta"].AsInt;
		ulke = data["ulke"];
		ad = data["ad"];
		
		// The league logo is the flag for the ulke string, not a separate league image.
		logo = Country.GetFlag(ulke);		
	}
	
	public static List<Team> GetTeams(string country, int level) {
		List<Team> teams = new List<Team>();

		// The asset path is built from both arguments, so country "tr" and level 1 load
		// "teams/data_tr_1"; if no such asset exists, textAsset is null and the next line throws.
		TextAsset textAsset = Resources.Load("teams/data_" + country + "_"+ level) as TextAsset;				
		JSONNode node = JSON.Parse(textAsset.text);
		foreach (JSONNode _node in node.Childs)
		{			
			Team team = new Team();
			// The team is added before its fields are set; the list holds the same reference, so
			// the assignments below still show up in the returned list.
			teams.Add(team);
			team.id = _node["id"].AsInt;
			team.lig_id = _node["lig_id"].AsInt;
			team.yildiz = _node["yildiz"].AsInt;
			team.ad = _node["ad"];
			team.kisa_ad = _node["kisa_ad"];
			team.color1 = Trans.MakeColor(_node["color1"].AsInt);
			team.color2 = Trans.MakeColor(_node["color2"].AsInt);
			// The logo path appends the raw id node, so id 12 loads "Logo/teams/t12".
			team.logo = Resources.Load("Logo/teams/t"+ _node["id"]) as Texture;
			
			// The home kit takes color1 then color2, the away kit swaps them, the third kit starts
			// from color2 alone and the goalkeeper kit from color1 alone; the lines below then
			// force single fields of the goalkeeper and third kits.
			team.forma1 = new Uniform(team.color1, team.color2);
			team.forma2 = new Uniform(team.color2, team.color1);
			team.forma3 = new Uniform(team.color2, team.color2);
			team.gkForma = new Uniform(team.color1, team.color1);
			team.gkForma.corap2 = team.color1;
			team.forma3.tSort2 = team.color2;
			team.forma3.sort1 = team.color2;
			team.forma3.corap2 = team.color2;
		}
		return teams;
	}
	
	public static void LoadPlayers() {
		// Reusing and clearing the list makes a repeat call replace the cache rather than append
		// to it.
		if (_players == null) _players = new List<Player>();
		else _players.Clear();
		
		TextAsset textAsset = Resources.Load("data/players") as TextAsset;				
		JSONNode node = JSON.Parse(textAsset.text);		
		foreach (JSONNode _node in node.Childs)
		{
			Player player = new Player();
			_players.Add(player);
			
			player.data.per.id = _node["id"].AsInt;
			player.data.per.team_id = _node["team_id"].AsInt;
			player.data.per.name = _node["name"];
			player.data.per.state = _node["state"].AsInt;
			player.data.per.skin = _node["skin"].AsInt;
			player.data.per.hair = _node["hair"].AsInt;
			player.data.per.birth = _node["birth"].AsInt;
			// Age uses calendar years only: the current year minus birth, whether or not the
			// birthday has passed.
			player.data.per.age = DateTime.Now.Year - player.data.per.birth;
			player.data.per.contract = _node["contract"].AsInt;
			player.data.per.country = _node["country"];
			player.data.per.foot = (Foots)_node["foot"].AsInt;
			player.data.per.kilo = _node["kilo"].AsInt;
			player.data.per.length = _node["length"].AsInt;
			player.data.per.mainPos = (MainPos)_node["mainPos"].AsInt;
			player.data.per.number = _node["number"].AsInt;
			player.data.per.payment = _node["payment"].AsInt;
			player.data.per.price = _node["price"].AsInt;
			player.data.per.photo = _node["photo"].AsInt;
			// Quality is the sum of two node values, e.g. posQ 3.5 and physQ 2 give 5.5.
			player.data.per.quality = _node["posQ"].AsFloat + _node["physQ"].AsFloat;
			
			// playPos holds slash-separated numbers, e.g. "1/4" adds TacticPos 1 and TacticPos 4;
			// each piece must parse as a byte or Convert.ToByte throws.
			string[] data = _node["playPos"].Value.Split(new char[]{'/'});
			foreach (string s in data) {
				player.data.per.playPos.Add((TacticPos)Convert.ToByte(s));
			}
			
			player.data.phys.acceleration = _node["acceleration"].AsInt;
			player.data.phys.agility = _node["agility"].AsInt;
			player.data.phys.balance = _node["balance"].AsInt;
			player.data.phys.condition = _node["condition"].AsInt;
			player.data.phys.fitness = _node["fitness"].AsInt;
			player.data.phys.jumping = _node["jumping"].AsInt;
			player.data.phys.speed = _node["speed"].AsInt;
			player.data.phys.stamina = _node["stamina"].AsInt;
			
			player.data.tech.ballControl = _node["ballControl"].AsInt;
			player.data.tech.ballSteal = _node["ballSteal"].AsInt;
			player.data.tech.dribbling = _node["dribbling"].AsInt;
			player.data.tech.finishing = _node["finishing"].AsInt;
			player.data.tech.freekick = _node["freekick"].AsInt;
			player.data.tech.gkRate = _node["gkRate"].AsInt;
			player.data.tech.pass = _node["pass"].AsInt;
			player.data.tech.penalty = _node["penalty"].AsInt;
			player.data.tech.shot = _node["shot"].AsInt;
			player.data.tech.tricking = _node["tricking"].AsInt;
			
            // Stats keys such as mac_say and gol are not read here, unlike in Player.Load.
            player.data.mental.aggressive = _node["aggressive"].AsInt;
            player.data.mental.feel = _node["feel"].AsInt;
            player.data.mental.morale = _node["morale"].AsInt;
		}
	}

	public static Team FindTeam(string country, int level, int teamId) {
		// Parses the whole team file on every lookup and returns null when no team has that id.
		List<Team> list = GetTeams(country, level);
		foreach (Team t in list) {
			if (t.id == teamId) {
				return t;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Linear search of the cache by id; returns the first match or null.
	/// </summary>
	public static Player GetPlayer(int playerId) {
		foreach (Player p in _players) {
			if (p.id == playerId) {
				return p;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Always returns a new list, which is empty when no cached player has that team_id.
	/// </summary>
	public static List<Player> GetPlayers(int teamId) {
		List<Player> list = new List<Player>();
		
		foreach (Player p in _players) {
			if (p.data.per.team_id == teamId) {
				list.Add(p);
			}
		}
		
		return list;
	}
	
	public static TeamTactics GetTeamTactics(int teamId) {
		TeamTactics tactics = new TeamTactics();
		
		TextAsset textAsset = Resources.Load("data/tactics") as TextAsset;				
		JSONNode node = JSON.Parse(textAsset.text);		
		// Only the first node with a matching team_id is used; if none matches, the returned
		// TeamTactics keeps the values its constructor set.
		foreach (JSONNode _node in node.Childs)
		{
			if (_node["team_id"].AsInt == teamId) {
				tactics.converge = _node["converge"].AsInt;
				tactics.defenceLine = _node["defenceLine"].AsInt;
				tactics.freekickDistance = _node["freekickDistance"].AsInt;
				tactics.mentality = _node["mentality"].AsInt;
				tactics.passDirection = _node["passDirection"].AsInt;
				tactics.passDistance = _node["passDistance"].AsInt;
				tactics.press = _node["press"].AsInt;
				tactics.tempo = _node["tempo"].AsInt;
				tactics.useCounterAttack = _node["useCounterAttack"].AsBool;
				tactics.useForwardPassing = _node["useForwardPassing"].AsBool;
				tactics.useLongGoalShot = _node["useLongGoalShot"].AsBool;
				tactics.useLongTanc = _node["useLongTanc"].AsBool;
				tactics.useShortCorner = _node["useShortCorner"].AsBool;
				tactics.useOffsideTactic = _node["useOffsideTactic"].AsBool;
				// Reads exactly eleven slots, player0 to player10 and pos0 to pos10; each pos
				// value indexes TacticsEditor.points, e.g. pos3 = 7 adds TacticsEditor.points[7].
				for (int i =0; i<11; i++) {
					tactics.playerIdList.Add(_node["player"+i].AsInt);
					tactics.points.Add(TacticsEditor.points[_node["pos"+i].AsInt]);
				}
				break;
			}
		}
		return tactics;
	}
}
