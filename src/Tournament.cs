/*
 * Holds one player's run through the competition in the static current instance. Create fills it
 * with the chosen group's six fixtures and one drawn opponent per knockout round, and Save and
 * Load keep it under the app's persistent data folder. Matches store only team ids, so every team
 * lookup here goes through EUTeam.teams, which must be loaded for the same region first, also
 * after Load. Group queries filter groupMatches by round and add up finished results into
 * standings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Tournament
{
    public static Tournament current;

    public int status;
    public bool win;
    public string teamId;
    public EURegion region;
    public EUGroup group; // participant's group
    public EULevel level;

    public EUMatch[] groupMatches;
    public EUMatch m_roundOf16;
    public EUMatch m_quarterFinals;
    public EUMatch m_semiFinals;
    public EUMatch m_final;


    public Tournament()
    {
    }

    public EUTeam GetMyTeam()
    {
        return EUTeam.GetTeam(teamId);
    }

    /// <summary>
    /// Teams come back in order of first appearance; Contains compares references, which works
    /// because GetTeam returns the same instance for a given id.
    /// </summary>
    public List<EUTeam> GetGroupTeams()
    {
        var list = new List<EUTeam>();
        foreach (var match in groupMatches)
        {
            var team1 = match.GetTeam1();
            var team2 = match.GetTeam2();
            if (!list.Contains(team1))
                list.Add(team1);
            if (!list.Contains(team2))
                list.Add(team2);
        }
        return list;
    }

    /// <summary>
    /// Returns the first match of that round involving the team, or null; the fixture lists give
    /// each team exactly one match per round.
    /// </summary>
    public EUMatch GetGroupMatch(EUTeam team, EULevel level)
    {
        foreach (var match in groupMatches)
        {
            if (match.level != level)
                continue;
            if (match.team1_id == team.id || match.team2_id == team.id)
            {
                return match;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the other fixture of the same round, told apart by id; e.g. Europe group A round m1
    /// match 1 (fra v rou) yields match 2 (alb v sui).
    /// </summary>
    public EUMatch GetOtherGroupMatch(EUMatch match)
    {
        foreach (var m in groupMatches)
        {
            if (m.level != match.level)
                continue;
            if (m.id != match.id)
                return m;
        }
        return null;
    }

    public List<EUMatch> GetGroupMatches(EULevel level)
    {
        var list = new List<EUMatch>();
        foreach (var m in groupMatches)
        {
            if (m.level == level)
                list.Add(m);
        }
        return list;
    }

    public EUStats GetGroupStats(EUTeam team)
    {
        var st = new EUStats();
        foreach (var match in groupMatches)
        {
            // Only status 1 results count, so unplayed fixtures leave every total unchanged.
            if (match.status != 1)
                continue;
            if (match.team1_id == team.id)
            {
                st.a += match.goal1;
                st.y += match.goal2;
                if (match.goal1 > match.goal2)
                {
                    st.g ++;
                }
                else if (match.goal1 < match.goal2)
                {
                    st.m ++;
                }
                else
                {
                    st.b ++;
                }
            }
            else if (match.team2_id == team.id)
            {
                st.a += match.goal2;
                st.y += match.goal1;
                if (match.goal2 > match.goal1)
                {
                    st.g++;
                }
                else if (match.goal2 < match.goal1)
                {
                    st.m++;
                }
                else
                {
                    st.b++;
                }
            }
        }
        // After the loop o = g + b + m, av = a - y and p = 3g + b; e.g. g 2, b 1, m 0 with 5
        // scored and 2 conceded gives o 3, av 3, p 7.
        st.o = st.g + st.b + st.m;
        st.av = st.a - st.y;
        st.p = st.g * 3 + st.b;
        return st;
    }

    public static void        Create(EURegion region, EUGroup group, string teamId)
    {
        current = new Tournament();
        current.status = 1;
        current.win = false;
        current.region = region;
        current.group = group;
        current.teamId = teamId;
        current.level = EULevel.m1;
        current.groupMatches = EUTeam.GetGroupMatches(region, group).ToArray();
        {
            // Each round draws from a different strength (45, 60, 75, 90) and skips the player's
            // group, so the four opponents are always distinct and never group rivals; the player
            // is team1 in the round of 16 and semi-final and team2 in the other two.
            var team = EUTeam.SelectRandomTeam(EULevel.roundOf16, group);
            current.m_roundOf16 = EUMatch.Create(group, 1, 1, teamId, team.id, EULevel.roundOf16);
        }
        {
            var team = EUTeam.SelectRandomTeam(EULevel.quarterFinals, group);
            current.m_quarterFinals = EUMatch.Create(group, 1, 1, team.id, teamId, EULevel.quarterFinals);
        }
        {
            var team = EUTeam.SelectRandomTeam(EULevel.semiFinals, group);
            current.m_semiFinals = EUMatch.Create(group, 1, 1, teamId, team.id, EULevel.semiFinals);
        }
        {
            var team = EUTeam.SelectRandomTeam(EULevel.final, group);
            current.m_final = EUMatch.Create(group, 1, 1, team.id, teamId, EULevel.final);
        }
    }

    public static void Load()
    {
        string path = Application.persistentDataPath+"/tournament";
        current = Serializer.Load<Tournament>(path);
    }

    public static void Save()
    {
        string path = Application.persistentDataPath + "/tournament";
        Serializer.Save<Tournament>(path, current);
    }
}
