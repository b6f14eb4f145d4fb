using System.Collections.Generic;

/// <summary>
/// A player's roster data as Player.Load reads it from data/players; every part exists from the
/// start.
/// </summary>
public class PlayerData
{
	public PersonalData per = new PersonalData();
	public PhysicalData phys = new PhysicalData();
	public TechnicalData tech = new TechnicalData();
	public MentalData mental = new MentalData();
	public StatisticsData stats = new StatisticsData();
}

public class PersonalData
{
	public int id;
	public int team_id;
	public string name = string.Empty;
	public int state;
	public int skin;
	public int hair;
	public int birth;
	public int age;
	public int contract;
	public string country = string.Empty;	// Countrys symbol, e.g. "fra"
	public Foots foot;
	public int kilo;
	public int length;
	public MainPos mainPos;
	public int number;
	public int payment;
	public int price;
	public int photo;
	public float quality;
	public List<TacticPos> playPos = new List<TacticPos>();

	/// <summary>
	/// Initial and surname, e.g. "Ali Can Yilmaz" gives "A. Yilmaz"; a single name stays as it is.
	/// </summary>
	public string shortName
	{
		get
		{
			string[] parts = name.Trim().Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2) return name.Trim();
			return parts[0].Substring(0, 1) + ". " + parts[parts.Length - 1];
		}
	}

	public string mainPosName
	{
		get
		{
			switch (mainPos)
			{
				case MainPos.D: return "Savunma";
				case MainPos.M: return "Orta Saha";
				case MainPos.F: return "Hücum";
			}
			return "Kaleci";
		}
	}

	public string PlayPositions
	{
		get
		{
			string s = string.Empty;
			foreach (TacticPos pos in playPos)
				s += (s == string.Empty ? string.Empty : ", ") + pos;
			return s;
		}
	}

	public string numName(string separator)
	{
		return number + separator + name;
	}
}

public class PhysicalData
{
	public int acceleration;
	public int agility;
	public int balance;
	public int condition;
	public int fitness;
	public int jumping;
	public int speed;
	public int stamina;
}

public class TechnicalData
{
	public int ballControl;
	public int ballSteal;
	public int dribbling;
	public int finishing;
	public int freekick;
	public int gkRate;
	public int pass;
	public int penalty;
	public int shot;
	public int tricking;
}

public class MentalData
{
	public int aggressive;
	public int feel;
	public int morale;
}

/// <summary>
/// Season figures; cardState above 3 and disabilityState above 0 keep a player out.
/// </summary>
public class StatisticsData
{
	public int matchCount;
	public int goal;
	public int assist;
	public int rcard;
	public int ycard;
	public int cardState;
	public int disabilityState;
}
