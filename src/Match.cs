/*
 * Keeps one match's ids, scores and per-team point fields as static state that any code can read;
 * team1 and team2 are not set by Load.
 */
using UnityEngine;
using SimpleJSON;

public static class Match
{
	public static int id, lig_id, hafta, hava, t1_id, t2_id, t1_skor, t2_skor, t1_gal_puan, t1_ber_puan, t1_mal_puan, t1_skor_puan, t2_gal_puan, t2_ber_puan, t2_mal_puan, t2_skor_puan;
	public static Team team1;
	public static Team team2;
	
	/// <summary>
	/// Copies each field from the JSON key with the same name. Because the fields are static, each
	/// call replaces the previous match's values.
	/// </summary>
	public static void Load (JSONNode data) {
		Match.id = data ["id"].AsInt;
		Match.lig_id = data ["lig_id"].AsInt;
		Match.hafta = data ["hafta"].AsInt;
		Match.hava = data ["hava"].AsInt;
		Match.t1_id = data ["t1_id"].AsInt;
		Match.t2_id = data ["t2_id"].AsInt;
		Match.t1_skor = data ["t1_skor"].AsInt;
		Match.t2_skor = data ["t2_skor"].AsInt;
		Match.t1_gal_puan = data ["t1_gal_puan"].AsInt;
		Match.t1_ber_puan = data ["t1_ber_puan"].AsInt;
		Match.t1_mal_puan = data ["t1_mal_puan"].AsInt;
		Match.t1_skor_puan = data ["t1_skor_puan"].AsInt;
		Match.t2_gal_puan = data ["t2_gal_puan"].AsInt;
		Match.t2_ber_puan = data ["t2_ber_puan"].AsInt;
		Match.t2_mal_puan = data ["t2_mal_puan"].AsInt;
		Match.t2_skor_puan = data ["t2_skor_puan"].AsInt;
	}
}
