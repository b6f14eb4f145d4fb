/*
 * Records per-team and per-player match statistics, holds the signed-in manager's profile, squad
 * and tactics, plays match crowd sounds, and reads rows of tabular XML data. Match events go to
 * TeamStats, which ignores any player not on its own team, so each team's instance can be handed
 * every event. User is static shared state: players must be filled before GetPlayer and any
 * tactics or stats loading run. ViewerController drives one AudioSource, so each clip it plays
 * replaces the one before. XmlDataTable parses an XML string into XmlDataRecord rows, and each row
 * reads its fields as child elements by name.
 */
using Bitverse.Unity.Gui;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Counts match events for one team; each Add method returns early unless the player belongs to
/// that team.
/// </summary>
public class TeamStats
{
	private BaseTeam _team;
	/// <summary>
	/// Time until which further shots are ignored, in Time.time seconds.
	/// </summary>
	private float _lastShotTime;
	/// <summary>
	/// Set by a recorded shot and cleared by the first success, so each shot can count as valid
	/// once.
	/// </summary>
	private bool _shotActive;
	private bool _passActive;

	public List<BasePlayer> goal_players;
	public List<BasePlayer> shot_players;

	public int score;
	public int ballRate;
	public int ourZoneBallRate;
	public int rivalZoneBallRate;
	public int corner;
	public int freekick;
	public int offside;
	public int shot;
	public int validShot;
	public int pass;
	public int validPass;
	public int foul;
	public int ycard;
	public int rcard;
	public int ballSteal;
	public int ballLose;
	public float ourZoneTime;
	public float rivalZoneTime;
	/// <summary>
	/// Points and minute of the current attack, set elsewhere and copied into every goal and shot
	/// record.
	/// </summary>
	public PositionInfo shotInfo;
	public List<string> dakikaGol;

	public TeamStats(BaseTeam team)
	{
		_team = team;
		shotInfo = new PositionInfo();
		goal_players = new List<BasePlayer>();
		shot_players = new List<BasePlayer>();
		dakikaGol = new List<string>();
		ClearStats();
	}

	public BaseTeam team { get { return _team; } }
	/// <summary>
	/// Resets the counters, the shot and pass flags and the goal lists; shot_players is left as it
	/// is.
	/// </summary>
	public void ClearStats()
	{
		score = 0;
		ballRate = 0;
		ourZoneBallRate = 0;
		rivalZoneBallRate = 0;

		corner = 0;
		freekick = 0;
		offside = 0;
		shot = 0;
		validShot = 0;
		pass = 0;
		validPass = 0;
		foul = 0;
		ycard = 0;
		rcard = 0;
		ballSteal = 0;
		ballLose = 0;
		ourZoneTime = 0;
		rivalZoneTime = 0;
		_lastShotTime = 0;
		_shotActive = false;
		_passActive = false;

		goal_players.Clear();
		dakikaGol.Clear();
	}

	/// <summary>
	/// Stores the minute from the event and the points from shotInfo; a goal whose previous state
	/// was Penalty is tagged "P".
	/// </summary>
	public void AddGoal(EventInfo e, BasePlayer player, BasePlayer helper)
	{
		if (player.team != _team) return;

		PositionInfo info = new PositionInfo();
		info.info = string.Empty;
		info.minute = e.minute;
		info.passPoint = shotInfo.passPoint;
		info.shotPoint = shotInfo.shotPoint;
		info.targetPoint = shotInfo.targetPoint;

		if (e.oldState == GameState.Penalty)
			info.info = "P";

		player.stats.goal++;
		player.stats.goals.Add(info);

		if (!goal_players.Contains(player))
			goal_players.Add(player);

		// An assist is credited only to a different player from the same team.
		if (helper != null && helper != player && helper.team == _team)
			helper.stats.assist++;
	}

	/// <summary>
	/// Logs the goal with tag "KK" on the scoring player's list and in goal_players, but does not
	/// raise the player's goal count; the points are the player's and the ball's positions at that
	/// moment.
	/// </summary>
	public void AddOwnGoal(EventInfo e, BasePlayer player)
	{
		if (player.team != _team) return;

		PositionInfo info = new PositionInfo();
		info.info = "KK";
		info.minute = e.minute;
		info.passPoint = player.position2d;
		info.shotPoint = player.position2d;
		info.targetPoint = player.ball.position2d;
		player.stats.goals.Add(info);

		if (!goal_players.Contains(player))
			goal_players.Add(player);
	}

	/// <summary>
	/// The card type sets the player's card and minute; any other card value still counts the foul.
	/// </summary>
	public void AddFoul(CardState card, BasePlayer player, int minute)
	{
		if (player.team != _team) return;

		switch (card)
		{
			case CardState.yellow:
				ycard++;
				player.stats.cardMinute = minute;
				player.stats.card = CardState.yellow;
				break;

			// A second yellow adds to both the yellow and the red totals.
			case CardState.yellowToRed:
				ycard++;
				rcard++;
				player.stats.cardMinute = minute;
				player.stats.card = CardState.yellowToRed;
				break;

			case CardState.red:
				rcard++;
				player.stats.cardMinute = minute;
				player.stats.card = CardState.red;
				break;
		}

		foul++;
		player.stats.foul++;
	}

	/// <summary>
	/// Only free kick, corner and offside states are counted; offside is also credited to the
	/// player.
	/// </summary>
	public void AddPosition(GameState state, BasePlayer player)
	{
		if (player.team != _team) return;

		switch (state)
		{
			case GameState.FreekickPosition:
				freekick++;
				break;

			case GameState.CornerPosition:
				corner++;
				break;

			case GameState.Offside:
				offside++;
				player.stats.offside++;
				break;
		}
	}

	/// <summary>
	/// Shots within 2 seconds of a recorded one are ignored; for example, a shot at 10.0 s blocks
	/// until 12.0 s. After ClearStats the limit is 0, so the first shot always counts.
	/// </summary>
	public void AddShot(BasePlayer player)
	{
		if (player.team == _team && Time.time > _lastShotTime)
		{
			_shotActive = true;
			_lastShotTime = Time.time+2;

			var info = new PositionInfo();
			info.info = string.Empty;
			info.minute = shotInfo.minute;
			info.passPoint = shotInfo.passPoint;
			info.shotPoint = shotInfo.shotPoint;
			info.targetPoint = shotInfo.targetPoint;
			
			shot++;
			player.stats.shot++;
			player.stats.shots.Add(info);
			if (!shot_players.Contains(player))
				shot_players.Add(player);
		}
	}

	/// <summary>
	/// Counts only when a shot was recorded and not yet confirmed, so repeated calls add at most
	/// one.
	/// </summary>
	public void AddSuccessfulShot(BasePlayer player)
	{
		if (player.team == _team && _shotActive)
		{
			validShot++;
			player.stats.validShot++;
			_shotActive = false;
		}
	}

	public void AddPass(BasePlayer player)
	{
		if (player.team == _team)
		{
			pass++;
			player.stats.pass++;
			_passActive=true;
		}
	}

	/// <summary>
	/// Needs a prior AddPass; the flag is shared by the team, so it confirms the latest pass
	/// whoever completes it.
	/// </summary>
	public void AddSuccessfulPass(BasePlayer player)
	{
		if (player.team == _team && _passActive)
		{
			validPass++;
			player.stats.validPass++;
			_passActive = false;
		}
	}

	public void AddBallSteal(BasePlayer player)
	{
		if (player.team == _team)
		{
			ballSteal++;
			player.stats.ballSteal++;
		}
	}

	public void AddBallLose(BasePlayer player)
	{
		if (player.team == _team)
		{
			ballLose++;
			player.stats.ballLose++;
		}
	}
}

/// <summary>
/// Session data for the signed-in manager; players must be set before any lookup method runs.
/// </summary>
public static class User
{
	public static int id;
	public static string isim;
	public static string eposta;
	public static bool isLogin;
	public static int kazanim;
	public static bool isTestUser;

	public static SimpleJSON.JSONNode data;
	public static EUTeam team;
	public static TeamTactics tactics;
	public static List<Player> players;

	public static string usc = "YOUR_USC_CODE";

	/// <summary>
	/// Sets only id, name and email; the other fields are filled by the loaders below.
	/// </summary>
	public static void Load(SimpleJSON.JSONNode data)
	{
		id = data["id"].AsInt;
		isim = data["isim"];
		eposta = data["eposta"];
	}

	/// <summary>
	/// Every request form carries the action name, the usc value and the user id.
	/// </summary>
	public static WWWForm NewForm(string action)
	{
		WWWForm form = new WWWForm();
		form.AddField("__action", action);
		form.AddField("usc", usc);
		form.AddField("user", id);
		return form;
	}

	/// <summary>
	/// Rows whose id matches no loaded player are skipped; Convert.ToByte throws for values above
	/// 255.
	/// </summary>
	public static void LoadPlayerStats(JSTable data)
	{
		foreach (Dictionary<string, object> row in data.rows)
		{
			Player p = GetPlayer(Convert.ToInt32(row["id"]));
			if (p == null) continue;
			
			var stats = p.data.stats;
			stats.assist = Convert.ToByte(row["asist"]);
			stats.goal = Convert.ToByte(row["gol"]);
			stats.matchCount = Convert.ToByte(row["mac_sayisi"]);
			stats.rcard = Convert.ToByte(row["k_kart"]);
			stats.ycard = Convert.ToByte(row["s_kart"]);
			stats.cardState = Convert.ToByte(row["kart_durum"]);
			stats.disabilityState = Convert.ToByte(row["sakatlik_durum"]);
		}
	}

	/// <summary>
	/// Replaces tactics and reads keys player0 to player10 with pos0 to pos10; players not found
	/// are skipped, and the free kick or penalty taker is null when their id is not found.
	/// </summary>
	public static void LoadTeamTactics(Dictionary<string, object> data)
	{
		tactics = new TeamTactics();

		tactics.id = Convert.ToInt32(data["id"]);
		tactics.converge = Convert.ToInt32(data["converge"]);
		tactics.defenceLine = Convert.ToInt32(data["defenceLine"]);
		tactics.freekickDistance = Convert.ToInt32(data["freekickDistance"]);
		tactics.mentality = Convert.ToInt32(data["mentality"]);
		tactics.passDirection = Convert.ToInt32(data["passDirection"]);
		tactics.passDistance = Convert.ToInt32(data["passDistance"]);
		tactics.press = Convert.ToInt32(data["press"]);
		tactics.tempo = Convert.ToInt32(data["tempo"]);
		tactics.useCounterAttack = Convert.ToBoolean(data["useCounterAttack"]);
		tactics.useForwardPassing = Convert.ToBoolean(data["useForwardPassing"]);
		tactics.useLongGoalShot = Convert.ToBoolean(data["useLongGoalShot"]);
		tactics.useLongTanc = Convert.ToBoolean(data["useLongTanc"]);
		tactics.useShortCorner = Convert.ToBoolean(data["useShortCorner"]);
		tactics.useOffsideTactic = Convert.ToBoolean(data["useOffsideTactic"]);
		tactics.freekickUser = GetPlayer(Convert.ToInt32(data["freekickUser"]));
		tactics.penaltyUser = GetPlayer(Convert.ToInt32(data["penaltyUser"]));

		for (int i = 0; i < 11; i++)
		{
			Player p = GetPlayer(Convert.ToInt32(data["player" + i]));
			if (p == null) continue;

			p.isSquad = true;
			p.squadId = Convert.ToInt32(data["pos" + i]);
		}
	}

	/// <summary>
	/// Needs tactics.playerIdList and tactics.points with at least 11 entries each, and
	/// TacticsEditor.points indexed by squad id.
	/// </summary>
	public static void ApplyTeamTactics()
	{
		for (int i = 0; i < 11; i++)
		{
			Player p = GetPlayer(tactics.playerIdList[i]);
			if (p == null) continue;
			p.isSquad = true;
			p.squadId = tactics.points[i].id;
		}

		// Every squad player, including those marked by earlier loads, is focused on its tactics
		// point.
		foreach (Player p in players)
			if (p.isSquad)
				p.tacticsHandler.FocusPoint(TacticsEditor.points[p.squadId]);
	}

	/// <summary>
	/// Linear search by id; returns the first match, or null.
	/// </summary>
	public static Player GetPlayer(int playerId)
	{
		foreach (Player p in players)
			if (p.data.per.id == playerId)
				return p;

		return null;
	}

	/// <summary>
	/// Returns the players with a tactics point, sorted by line position, ties kept in list order.
	/// For positions [2,1,2], the first player gets rank 1, the second 0 and the third 2, giving
	/// [second, first, third].
	/// </summary>
	public static List<Player> GetAcePlayers()
	{
		List<Player> list = new List<Player>();

		foreach (Player player in players)
		{
			if (player.tacticsHandler.point == null) continue;
			list.Add(player);
		}

		List<Player> aceList = new List<Player>(list);

		for (int i = 0; i < list.Count; i++)
		{
			int pos = 0;
			byte lineA = (byte)list[i].tacticsHandler.point.position;
			for (int t = 0; t < list.Count; t++)
			{
				if (t == i)
					continue;

				byte lineB = (byte)list[t].tacticsHandler.point.position;

				// Equal lines rank by index, so every player gets a unique slot from 0 to Count-1
				// and no slot is overwritten.
				bool sameLineEarlier = lineA == lineB && i > t;
				if (lineA > lineB || sameLineEarlier)
					pos++;
			}

			aceList[pos] = list[i];
		}

		return aceList;
	}
}

public class ViewerController : MonoBehaviour
{
	[HideInInspector]
	public GameSystem system;
	[HideInInspector]
	public BaseBall ball;
	[HideInInspector]
	public BaseTeam homeTeam;
	[HideInInspector]
	public BaseTeam awayTeam;

	public AudioClip background;
	public AudioClip cheer;
	public AudioClip homeGoal;
	public AudioClip awayGoal;
	public AudioClip effectiveAttack;
	public AudioClip effectiveShot;
	public AudioClip reaction;
	public AudioClip winner;

	/// <summary>
	/// Time of the last effective-shot sound; it starts at 0, so that sound cannot play during the
	/// first 15 seconds.
	/// </summary>
	float _lastEffectiveShotTime;

	public bool isPlaying(AudioClip clip)
	{
		return GetComponent<AudioSource>().clip == clip && GetComponent<AudioSource>().isPlaying;
	}

	public void StopSounds()
	{
		GetComponent<AudioSource>().Stop();
	}

	public void PlayHomeGoalSound()
	{
		GetComponent<AudioSource>().clip = homeGoal;
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
	}

	public void PlayAwayGoalSound()
	{
		GetComponent<AudioSource>().clip = awayGoal;
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
	}

	public void PlayWinnerSound()
	{
		GetComponent<AudioSource>().clip = winner;
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
	}

	public void PlayReactionSound()
	{
		GetComponent<AudioSource>().clip = reaction;
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Plays the effective-shot sound at most every 15 seconds, when a goal shot leaves the ball
	/// unowned, faster than 15, lower than 4 and within 8 of the goal centre. Otherwise it restarts
	/// the looping background only when nothing is playing, so goal and reaction clips play to the
	/// end first.
	/// </summary>
	public void Loop()
	{
		// Clients use the speed received over the network.
		float speed = Game.IsClientMode() ? ball.speedNetwork : ball.speed;

		if (Time.time - _lastEffectiveShotTime > 15 && ball.shotInf.lastShotType == ShotType.goalShot && ball.isUnowned && speed > 15 && ball.height < 4 && ball.Distance(ball.owner.rivalZone.goalCentre) < 8)
		{
			_lastEffectiveShotTime = Time.time;
			GetComponent<AudioSource>().clip = effectiveShot;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().Play();
		}
		else if (!GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().clip = background;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
	}
}

/// <summary>
/// One row of a table: reads and writes child elements of the node by name. A missing key makes the
/// XmlNode indexer return null, so every getter except GetBytes throws.
/// </summary>
public class XmlDataRecord
{
	private int _index;
	private XmlNode _node;

	public XmlDataRecord(int recIndex, XmlNode node)
	{
		_index = recIndex;
		_node = node;
	}

	/// <summary>
	/// Builds a detached row with one child element per entry, in dictionary order; index stays 0.
	/// </summary>
	public XmlDataRecord(string name, Dictionary<string, string> values)
	{
		XmlDocument doc = new XmlDocument();
		string[] keys = new string[values.Keys.Count];

		_node = doc.CreateNode(XmlNodeType.Element, name, string.Empty);
		values.Keys.CopyTo(keys, 0);

		foreach (string key in keys)
		{
			XmlElement e = doc.CreateElement(key);
			e.InnerText = values[key];
			_node.AppendChild(e);
		}
	}

	public int index
	{
		get { return _index; }
	}

	public string this[string key]
	{
		get { return _node[key].InnerText; }
		set { _node[key].InnerText = value; }
	}

	public bool GetBool(string key)
	{
		return Convert.ToBoolean(_node[key].InnerText);
	}

	public byte GetByte(string key)
	{
		return Convert.ToByte(_node[key].InnerText);
	}

	public int GetInt(string key)
	{
		return Convert.ToInt32(_node[key].InnerText);
	}

	/// <summary>
	/// Swaps the old decimal separator for the current one, since Convert.ToSingle parses with the
	/// current culture.
	/// </summary>
	public float GetFloat(string key)
	{
		return Convert.ToSingle(_node[key].InnerText.Replace(Global.oldDecSeparator, Global.decSeparator));
	}

	/// <summary>
	/// Returns null for a missing or empty element instead of throwing; other text is decoded as
	/// Base64.
	/// </summary>
	public byte[] GetBytes(string key)
	{
		XmlElement e = _node[key];

		if (e != null && !string.IsNullOrEmpty(e.InnerText))
			return Convert.FromBase64String(e.InnerText);
		else
			return null;
	}
}

public class XmlDataTable
{
	private XmlDocument _doc;
	private List<XmlDataRecord> _records;

	public XmlDataTable()
	{
		_doc = new XmlDocument();
		_records = new List<XmlDataRecord>();
	}

	public XmlDataTable(string xml, string tableName)
	{
		_doc = new XmlDocument();
		_records = new List<XmlDataRecord>();
		LoadXmlData(xml, tableName);
	}

	public List<XmlDataRecord> records { get { return _records; } }

	public int recordCount { get { return _records.Count; } }

	/// <summary>
	/// Records are cleared first, so XML that fails to parse leaves the table empty and the error
	/// is swallowed.
	/// </summary>
	public void LoadXmlData(string xml, string tableName)
	{
		try
		{
			_records.Clear();
			_doc.RemoveAll();
			// A null resolver keeps the parser from fetching external resources such as DTDs.
			_doc.XmlResolver = null;
			_doc.LoadXml(xml);
		}
		catch
		{
			return;
		}

		// Matches the children named tableName of a root element called DocumentElement; record
		// index is the position among them.
		XmlNodeList list = _doc.SelectNodes("DocumentElement/" + tableName);

		for (int i = 0; i < list.Count; i++)
			_records.Add(new XmlDataRecord(i, list[i]));
	}

	/// <summary>
	/// Case-insensitive text match that returns the first row, or null; a row lacking the field
	/// throws.
	/// </summary>
	public XmlDataRecord FindRecord(string field, string key)
	{
		key = key.ToLower();
		
		foreach (XmlDataRecord record in _records)
			if (record[field].ToLower() == key) return record;
		
		return null;
	}
	
	public XmlDataRecord FindRecord(string field, int key)
	{
		return FindRecord(field, key.ToString());
	}
	
	/// <summary>
	/// Same match as FindRecord but collects every row; an empty list means no match.
	/// </summary>
	public List<XmlDataRecord> FindRecords(string field, string key)
	{
		key = key.ToLower();
		List<XmlDataRecord> list = new List<XmlDataRecord>();
		
		foreach (XmlDataRecord record in _records)
			if (record[field].ToLower() == key) list.Add(record);
		
		return list;
	}
	
	public List<XmlDataRecord> FindRecords(string field, int key)
	{
		return FindRecords(field, key.ToString());
	}
}
