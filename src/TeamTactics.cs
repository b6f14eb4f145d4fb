/*
 * Holds a team's tactical settings and its eleven player and position assignments. The constructor
 * creates the lists and calls Reset, which zeroes every setting. Load copies values from a JSON
 * node and appends the ids, and SetupPoints then turns the position ids into board points. Load
 * and SetupPoints both append without clearing, so call Reset before loading again.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class TeamTactics {
		public int id;
		public int team_id;
		public int mentality;
		public int defenceLine;
		public int converge;
		public int passDirection;
		public int passDistance;
		public int tempo;
		public int press;
		public int freekickDistance;
		public bool useCounterAttack;
		public bool useForwardPassing;
		public bool useLongTanc;
		public bool useShortCorner;
		public bool useLongGoalShot;
		public bool useOffsideTactic;
		public Player penaltyUser;
		public Player freekickUser;
		public List<int> pointIdList;
		public List<int> playerIdList;
		public List<TacticalPoint> points;

		public TeamTactics () {
				pointIdList = new List<int>();
				playerIdList = new List<int>();
				points = new List<TacticalPoint>();
				// Reset calls Clear on the lists, so they must be created first.
				Reset ();
		}

		public void Reset() {
				mentality 			= 0;
				defenceLine 		= 0;
				converge 			= 0;
				passDirection 		= 0;
				passDistance 		= 0;
				tempo 				= 0;
				press 				= 0;
				freekickDistance 	= 0;
				useCounterAttack	= false;
				useForwardPassing 	= false;
				useLongTanc 		= false;
				useShortCorner 		= false;
				useLongGoalShot 	= false;
				useOffsideTactic 	= false;
				penaltyUser 		= null;
				freekickUser 		= null;
				pointIdList.Clear ();
				playerIdList.Clear ();
				points.Clear ();
		}

		public void Load (JSONNode data) {
				id 					= data ["id"].AsInt;
				team_id 			= data ["team_id"].AsInt;
				converge 			= data ["converge"].AsInt;
				defenceLine 		= data ["defenceLine"].AsInt;
				freekickDistance 	= data ["freekickDistance"].AsInt;
				mentality 			= data ["mentality"].AsInt;
				passDirection 		= data ["passDirection"].AsInt;
				passDistance 		= data ["passDistance"].AsInt;
				press 				= data ["press"].AsInt;
				tempo 				= data ["tempo"].AsInt;
				useCounterAttack 	= data ["useCounterAttack"].AsBool;
				useForwardPassing 	= data ["useForwardPassing"].AsBool;
				useLongGoalShot 	= data ["useLongGoalShot"].AsBool;
				useLongTanc 		= data ["useLongTanc"].AsBool;
				useShortCorner 		= data ["useShortCorner"].AsBool;
				useOffsideTactic 	= data ["useOffsideTactic"].AsBool;
				// Reads keys "player0" to "player10" and "pos0" to "pos10". Both lists share index
				// i, so entry i of playerIdList and entry i of pointIdList describe the same slot.
				for (int i = 0; i < 11; i++) {
						playerIdList.Add (data ["player" + i].AsInt);
						pointIdList.Add (data ["pos" + i].AsInt);
				}
		}

		/// <summary>
		/// Run after Load. Each position id is used as an index into TacticsEditor.points, so
		/// points ends up in the same order as pointIdList.
		/// </summary>
		public void SetupPoints() {
				foreach (int pointId in pointIdList) {
						points.Add (TacticsEditor.points[pointId]);
				}
		}
}
