/*
 * One fixture between two teams held by id, with its score, group and round; each team getter
 * resolves the id through EUTeam's loaded list on every call.
 */
using UnityEngine;

[System.Serializable]
public class EUMatch
{
    public int id;
    public int num;
    /// <summary>
    /// Create sets 0; Tournament.GetGroupStats counts a match only once this is 1.
    /// </summary>
    public int status;
    /// <summary>
    /// goal1 belongs to team1_id and goal2 to team2_id.
    /// </summary>
    public int goal1;
    public int goal2;
    public string team1_id;
    public string team2_id;
    public EUGroup group;
    public EULevel level;

    public EUMatch()
    {
    }

    public EUTeam GetTeam1()
    {
        return EUTeam.GetTeam(team1_id);
    }

    public EUTeam GetTeam2()
    {
        return EUTeam.GetTeam(team2_id);
    }

    public static EUMatch Create(EUGroup group, int id, int num, string team1_id, string team2_id, EULevel level)
    {
        var match = new EUMatch();
        match.id = id;
        match.num = num;
        match.team1_id = team1_id;
        match.team2_id = team2_id;
        match.group = group;
        match.status = 0;
        match.goal1 = 0;
        match.goal2 = 0;
        match.level = level;
        return match;
    }
}
