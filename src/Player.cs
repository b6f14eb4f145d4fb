/*
 * Wraps one player's PlayerData, exposes id, number and name from it, and links the player to an
 * optional in-game BasePlayer object and a tactics board handler. Load fills the data from a
 * server JSON node, CreateObj and DestroyObj manage the scene object, and GetTacticalPoint prefers
 * the handler's point over the player's own.
 */
using UnityEngine;


public class Player
{				
	public int squadId;		
	public bool isSquad;
	/// <summary>
	/// Fallback position, used by GetTacticalPoint only when tacticsHandler is null.
	/// </summary>
	public TacticalPoint point;
	public TacticsEditorHandler tacticsHandler;
	private PlayerData _data;
	private BasePlayer _obj;
	
	public Player()
	{
		_data = new PlayerData();
	}
	
	public int id
	{
		get { return _data.per.id; }
	}
	
	public int number
	{
		get { return _data.per.number; }		
	}
	
	public string name
	{
		get { return _data.per.name; }		
	}
	
	public PlayerData data
	{
		get { return _data; }
	}
	
	public BasePlayer obj
	{
		get { return _obj; }
	}	
	
	public void Load(SimpleJSON.JSONNode data) {
		_data.per.id = data["id"].AsInt;
		_data.per.team_id = data["team_id"].AsInt;
		_data.per.name = data["name"];
		_data.per.state = data["state"].AsInt;
		_data.per.skin = data["skin"].AsInt;
		_data.per.hair = data["hair"].AsInt;
		_data.per.birth = data["birth"].AsInt;
		// Age counts calendar years only: the current year minus birth.
		_data.per.age = System.DateTime.Now.Year - _data.per.birth;
		_data.per.contract = data["contract"].AsInt;
		_data.per.country = data["country"];
		_data.per.foot = (Foots)data["foot"].AsInt;
		_data.per.kilo = data["kilo"].AsInt;
		_data.per.length = data["length"].AsInt;
		_data.per.mainPos = (MainPos)data["mainPos"].AsInt;
		_data.per.number = data["number"].AsInt;
		_data.per.payment = data["payment"].AsInt;
		_data.per.price = data["price"].AsInt;
		_data.per.photo = data["photo"].AsInt;
		// posQ and physQ are added together, e.g. 3.5 and 2 give 5.5.
		_data.per.quality = data["posQ"].AsFloat + data["physQ"].AsFloat;
		
		// Entries are appended to playPos, so loading the same Player twice adds them again; each
		// slash-separated piece must parse as a byte.
		string[] arr = data["playPos"].Value.Split(new char[]{'/'});
		foreach (string s in arr) {
			_data.per.playPos.Add((TacticPos)System.Convert.ToByte(s));
		}
		
		_data.phys.acceleration = data["acceleration"].AsInt;
		_data.phys.agility = data["agility"].AsInt;
		_data.phys.balance = data["balance"].AsInt;
		_data.phys.condition = data["condition"].AsInt;
		_data.phys.fitness = data["fitness"].AsInt;
		_data.phys.jumping = data["jumping"].AsInt;
		_data.phys.speed = data["speed"].AsInt;
		_data.phys.stamina = data["stamina"].AsInt;
		
		_data.tech.ballControl = data["ballControl"].AsInt;
		_data.tech.ballSteal = data["ballSteal"].AsInt;
		_data.tech.dribbling = data["dribbling"].AsInt;
		_data.tech.finishing = data["finishing"].AsInt;
		_data.tech.freekick = data["freekick"].AsInt;
		_data.tech.gkRate = data["gkRate"].AsInt;
		_data.tech.pass = data["pass"].AsInt;
		_data.tech.penalty = data["penalty"].AsInt;
		_data.tech.shot = data["shot"].AsInt;
		_data.tech.tricking = data["tricking"].AsInt;
		
        _data.mental.aggressive = data["aggressive"].AsInt;
        _data.mental.feel = data["feel"].AsInt;
        _data.mental.morale = data["morale"].AsInt;

		// Stats come from keys such as mac_say and gol, which are read here but not in
		// League.LoadPlayers.
		_data.stats.matchCount = data["mac_say"].AsInt;
        _data.stats.goal = data["gol"].AsInt;
        _data.stats.assist = data["asist"].AsInt;
       	_data.stats.cardState = data["k_durum"].AsInt;
       	_data.stats.disabilityState = data["s_durum"].AsInt;
	}
		
	
	public void CreateObj(Object prefab)
	{		
		// Destroys any earlier object first, so a player has at most one BasePlayer at a time.
		DestroyObj();
		_obj = (Object.Instantiate(prefab) as GameObject).GetComponent<BasePlayer>();		
		_obj.Initialize(this);
	}
	
	public void DestroyObj()
	{
		if (_obj != null) {
			// Exceptions from Destroy are ignored, and the reference is cleared either way.
			try {
				Object.Destroy(_obj.gameObject);
			}
			catch {
			}
			_obj = null;
		}
		
		// The handler is unlocked even when no object existed.
		if (tacticsHandler != null) {
			tacticsHandler.UnLocked();
		}
	}
	
	public TacticalPoint GetTacticalPoint()
	{		
		return (tacticsHandler != null) ? tacticsHandler.point : point;
	}
}
