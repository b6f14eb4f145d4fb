/*
 * Builds and serves the static team list that the rest of the game resolves ids against. LoadTeams
 * replaces it with the teams of one region or all, each with strength, group, short name, flag
 * texture and two kit colours. GetGroupMatches returns the hard-coded round-robin fixtures of one
 * group, and SelectRandomTeam draws knockout opponents from the loaded list by strength tier.
 * Every lookup here and in Tournament and EUMatch requires LoadTeams to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EUTeam
{
    /// <summary>
    /// Null until LoadTeams runs; GetTeam, SelectRandomTeam and AddTeam all dereference it, so any
    /// call before that throws. It is replaced rather than cleared on each load, so instances
    /// fetched earlier are no longer in it.
    /// </summary>
    public static List<EUTeam> teams;

    public string id;
    public string kisaAd;
    public string ad;
    public string ad2;
    /// <summary>
    /// Only 45, 60, 75 and 90 occur, and SelectRandomTeam matches them exactly rather than by
    /// range.
    /// </summary>
    public int guc; // team power
    /// <summary>
    /// Compared with passiveGroup in SelectRandomTeam; when every region is loaded, the letters a
    /// to d are shared by teams of several regions.
    /// </summary>
    public EUGroup group;
    /// <summary>
    /// renk1 and renk2 are set only by DefineUniformColors, which gives red and white to ids
    /// without a case there.
    /// </summary>
    public Color renk1;
    public Color renk2;
    public Texture logo;
    /// <summary>
    /// sac, forma and formaGk are set to null by both AddTeam and CreateTeam.
    /// </summary>
    public Texture sac;
    public Texture forma;
    public Texture formaGk;

   

    public EUTeam()
    {
    }

    /// <summary>
    /// Linear search returning the first team whose id matches exactly, or null when none does; the
    /// comparison is case-sensitive, so "FRA" finds nothing because ids are lowercase.
    /// </summary>
    public static EUTeam GetTeam(string id)
    {
        foreach (var team in teams)
        {
            if (team.id == id)
                return team;
        }
        return null;
    }

    /// <summary>
    /// Draws a random opponent for a knockout round: the round maps to a strength tier (round of 16
    /// 45, quarter-finals 60, semi-finals 75, final 90), and every loaded team of exactly that
    /// strength outside passiveGroup is a candidate.
    /// </summary>
    public static EUTeam SelectRandomTeam(EULevel level, EUGroup passiveGroup)
    {
        // Any other level leaves power at 0; no loaded team has strength 0, so the candidate list
        // ends up empty.
        int power = 0;
        var list = new List<EUTeam>();
        if (level == EULevel.roundOf16)
        {
            power = 45;
        }
        else if (level == EULevel.quarterFinals)
        {
            power = 60;
        }
        else if (level == EULevel.semiFinals)
        {
            power = 75;
        }
        else if (level == EULevel.final)
        {
            power = 90;
        }
        foreach (var team in teams)
        {
            // Each group holds one team per tier, so skipping one group leaves per tier five teams
            // for Europe and three for America or Asia; with every region loaded and one of a to d
            // skipped it is eleven.
            if (team.group == passiveGroup)
                continue;
            if (team.guc == power)
                list.Add(team);
        }
        // Unity's integer Random.Range excludes the upper bound, so rnd lies in 0 to Count - 1;
        // e.g. five candidates give 0 to 4. With no candidates the range yields 0 and list[0]
        // throws.
        int rnd = Random.Range(0, list.Count);
        return list[rnd];
    }

    /// <summary>
    /// Private factory called only by LoadTeams, so teams already exists when it runs.
    /// </summary>
    private static void AddTeam(string id, string ad, string ad2, int guc, EUGroup group)
    {
        // An empty ad2 falls back to ad, so ad2 is never empty afterwards; e.g. "Spain" gets ad2
        // "Spain", while "Czech Republic" keeps "Czech Rep".
        if (ad2 == string.Empty)
            ad2 = ad;

        // The team is appended before its fields are set; the list holds the reference, so the
        // entry sees every later assignment.
        var team = new EUTeam();
        teams.Add(team);
        team.id = id;
        team.guc = guc;
        // kisaAd is the id in upper case, e.g. "fra" becomes "FRA".
        team.kisaAd = id.ToUpper();
        team.ad = ad;
        team.ad2 = ad2;
        team.group = group;
        team.sac = null;
        team.forma = null;
        team.formaGk = null;
        // Loads the flag from the Resources path "flags/" plus id; the as cast leaves logo null
        // when no asset is found or it is not a Texture.
        team.logo = Resources.Load("flags/"+id) as Texture;
        // Colours come last because DefineUniformColors switches on team.id, which must already be
        // assigned.
        DefineUniformColors(team);
    }

    /// <summary>
    /// Returns a separate instance copying the loaded team's names, strength, group and logo, with
    /// kit colours recomputed and the other three textures null, so field changes on the copy do
    /// not reach the list entry. The id must be loaded: otherwise GetTeam gives null and reading
    /// team.id throws.
    /// </summary>
    public static EUTeam CreateTeam(string id)
    {
        var team = GetTeam(id);

        var newteam = new EUTeam();
        newteam.id = team.id;
        newteam.guc = team.guc;
        newteam.kisaAd = team.kisaAd;
        newteam.ad = team.ad;
        newteam.ad2 = team.ad2;
        newteam.group = team.group;
        newteam.sac = null;
        newteam.forma = null;
        newteam.formaGk = null;
        // Texture is a reference type, so the copy shares the same logo object as the list entry.
        newteam.logo = team.logo;
        DefineUniformColors(newteam);
        return newteam;
    }

    /// <summary>
    /// Rebuilds teams from scratch for one region, or for all three when region is EURegion.all (24
    /// + 16 + 16 = 56 teams). Within each region every group has exactly one team at each of 45,
    /// 60, 75 and 90, which the per-tier draw in SelectRandomTeam relies on.
    /// </summary>
    public static void LoadTeams(EURegion region)
    {
        teams = new List<EUTeam>();
        // Europa
        if (region == EURegion.all || region == EURegion.europa)
        {
            // Europe uses groups a to f with four teams each; group a, for example, is fra 90, sui
            // 75, rou 60 and alb 45.
            AddTeam("fra", "France", string.Empty, 90, EUGroup.a);
            AddTeam("esp", "Spain", string.Empty, 90, EUGroup.d);
            AddTeam("ger", "Germany", string.Empty, 90, EUGroup.c);
            AddTeam("eng", "England", string.Empty, 90, EUGroup.b);
            AddTeam("por", "Portugal", string.Empty, 90, EUGroup.f);
            AddTeam("bel", "Belgium", string.Empty, 90, EUGroup.e);

            AddTeam("ita", "Italy", string.Empty, 75, EUGroup.e);
            AddTeam("sui", "Switzerland", string.Empty, 75, EUGroup.a);
            AddTeam("cro", "Croatia", string.Empty, 75, EUGroup.d);
            AddTeam("aut", "Austria", string.Empty, 75, EUGroup.f);
            AddTeam("rus", "Russia", string.Empty, 75, EUGroup.b);
            AddTeam("ukr", "Ukraine", string.Empty, 75, EUGroup.c);

            // Where ad2 is given it is a shorter form of ad; string.Empty elsewhere makes AddTeam
            // reuse ad.
            AddTeam("cze", "Czech Republic", "Czech Rep", 60, EUGroup.d);
            AddTeam("swe", "Sweden", string.Empty, 60, EUGroup.e);
            AddTeam("pol", "Poland", string.Empty, 60, EUGroup.c);
            AddTeam("rou", "Romania", string.Empty, 60, EUGroup.a);
            AddTeam("svk", "Slovakia", string.Empty, 60, EUGroup.b);
            AddTeam("hun", "Hungary", string.Empty, 60, EUGroup.f);

            AddTeam("tur", "Turkey", string.Empty, 45, EUGroup.d);
            AddTeam("irl", "Republic of Ireland", "Rep of Ireland", 45, EUGroup.e);
            AddTeam("isl", "Iceland", string.Empty, 45, EUGroup.f);
            AddTeam("wal", "Wales", string.Empty, 45, EUGroup.b);
            AddTeam("alb", "Albania", string.Empty, 45, EUGroup.a);
            AddTeam("nir", "Northern Ireland", "Nort Ireland", 45, EUGroup.c);
        }
        // America
        if (region == EURegion.all || region == EURegion.america)
        {
            // America and Asia are listed by group and use only groups a to d; their ids do not
            // repeat any of Europe's, so loading all regions keeps every id unique for GetTeam.
            AddTeam("usa", "USA", string.Empty, 60, EUGroup.a);
            AddTeam("col", "Colombia", string.Empty, 75, EUGroup.a);
            AddTeam("cri", "Costa Rica", string.Empty, 45, EUGroup.a);
            AddTeam("pry", "Paraguay", string.Empty, 90, EUGroup.a);

            AddTeam("bra", "Brazil", string.Empty, 90, EUGroup.b);
            AddTeam("ecu", "Ecuador", string.Empty, 60, EUGroup.b);
            AddTeam("hti", "Haiti", string.Empty, 45, EUGroup.b);
            AddTeam("per", "Peru", string.Empty, 75, EUGroup.b);

            AddTeam("mex", "Mexico", string.Empty, 75, EUGroup.c);
            AddTeam("ury", "Uruguay", string.Empty, 90, EUGroup.c);
            AddTeam("jam", "Jamaica", string.Empty, 45, EUGroup.c);
            AddTeam("ven", "Venezuela", string.Empty, 60, EUGroup.c);

            AddTeam("arg", "Argentina", string.Empty, 90, EUGroup.d);
            AddTeam("chl", "Chile", string.Empty, 75, EUGroup.d);
            AddTeam("pan", "Panama", string.Empty, 45, EUGroup.d);
            AddTeam("bol", "Bolivia", string.Empty, 60, EUGroup.d);
        }
        // Asia
        if (region == EURegion.all || region == EURegion.asia)
        {
            AddTeam("aus", "Australia", string.Empty, 90, EUGroup.a);
            AddTeam("kor", "Korea Republic", "Korea Rep", 75, EUGroup.a);
            AddTeam("omn", "Oman", string.Empty, 60, EUGroup.a);
            AddTeam("kwt", "Kuwait", string.Empty, 45, EUGroup.a);

            AddTeam("uzb", "Uzbekistan", string.Empty, 45, EUGroup.b);
            AddTeam("sau", "Saudi Arabia", string.Empty, 60, EUGroup.b);
            AddTeam("chn", "China PR", string.Empty, 90, EUGroup.b);
            AddTeam("prk", "Korea DPR", string.Empty, 75, EUGroup.b);

            AddTeam("irn", "Iran", string.Empty, 90, EUGroup.c);
            AddTeam("are", "United Arab Emirates", "UAE", 75, EUGroup.c);
            AddTeam("qat", "Qatar", string.Empty, 60, EUGroup.c);
            AddTeam("bhr", "Bahrain", string.Empty, 45, EUGroup.c);

            AddTeam("jpn", "Japan", string.Empty, 90, EUGroup.d);
            AddTeam("jor", "Jordan", string.Empty, 60, EUGroup.d);
            AddTeam("irq", "Iraq", string.Empty, 75, EUGroup.d);
            AddTeam("pse", "Palestine", string.Empty, 45, EUGroup.d);
        }
    }

    /// <summary>
    /// Returns the six round-robin fixtures of one group: ids 1 to 6, num as the round 1 to 3, and
    /// two matches per round at levels m1, m2 and m3, so every pair of the group's four teams meets
    /// exactly once. A region and group without a block, including EURegion.all and America or Asia
    /// groups e and f, yields an empty list.
    /// </summary>
    public static List<EUMatch> GetGroupMatches(EURegion region, EUGroup group)
    {
        // A fresh list of new EUMatch objects per call, each starting at status 0 with a 0 to 0
        // score, so no two tournaments share match state.
        var matches = new List<EUMatch>();
        if (region == EURegion.europa)
        {
            if (group == EUGroup.a)
            {
                // Group A
                matches.Add(EUMatch.Create(group, 1, 1, "fra", "rou", EULevel.m1));
                // Within each round the two fixtures cover all four teams once, so
                // Tournament.GetGroupMatch finds exactly one match per team and round.
                matches.Add(EUMatch.Create(group, 2, 1, "alb", "sui", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "rou", "sui", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "fra", "alb", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "rou", "alb", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "sui", "fra", EULevel.m3));
            }
            else if (group == EUGroup.b)
            {
                // Group B
                matches.Add(EUMatch.Create(group, 1, 1, "wal", "svk", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "eng", "rus", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "rus", "svk", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "eng", "wal", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "rus", "wal", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "svk", "eng", EULevel.m3));
            }
            else if (group == EUGroup.c)
            {
                // Group C
                matches.Add(EUMatch.Create(group, 1, 1, "pol", "nir", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "ger", "ukr", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "ukr", "nir", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "ger", "pol", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "ukr", "pol", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "nir", "ger", EULevel.m3));
            }
            else if (group == EUGroup.d)
            {
                // Group D
                matches.Add(EUMatch.Create(group, 1, 1, "tur", "cro", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "esp", "cze", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "cze", "cro", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "esp", "tur", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "cze", "tur", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "cro", "esp", EULevel.m3));
            }
            else if (group == EUGroup.e)
            {
                // Group E
                matches.Add(EUMatch.Create(group, 1, 1, "irl", "swe", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "bel", "ita", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "ita", "swe", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "bel", "irl", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "ita", "irl", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "swe", "bel", EULevel.m3));
            }
            else if (group == EUGroup.f)
            {
                // Group F
                matches.Add(EUMatch.Create(group, 1, 1, "aut", "hun", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "por", "isl", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "isl", "hun", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "por", "aut", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "isl", "aut", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "hun", "por", EULevel.m3));
            }
        }
        else if (region == EURegion.america)
        {
            // The America and Asia blocks follow the same layout; their ids must match teams
            // loaded for that region, because EUMatch resolves them through GetTeam.
            if (group == EUGroup.a)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "usa", "col", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "cri", "pry", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "usa", "cri", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "col", "pry", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "col", "cri", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "usa", "pry", EULevel.m3));
            }
            else if (group == EUGroup.b)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "bra", "ecu", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "hti", "per", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "ecu", "per", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "bra", "hti", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "ecu", "hti", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "bra", "per", EULevel.m3));
            }
            else if (group == EUGroup.c)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "jam", "ven", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "mex", "ury", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "mex", "jam", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "ury", "ven", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "mex", "ven", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "ury", "jam", EULevel.m3));
            }
            else if (group == EUGroup.d)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "pan", "bol", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "arg", "chl", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "arg", "pan", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "chl", "bol", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "chl", "pan", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "arg", "bol", EULevel.m3));
            }
        }
        else if (region == EURegion.asia)
        {
            if (group == EUGroup.a)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "aus", "kor", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "omn", "kwt", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "aus", "kwt", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "kor", "omn", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "kwt", "kor", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "aus", "omn", EULevel.m3));
            }
            else if (group == EUGroup.b)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "uzb", "sau", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "chn", "prk", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "prk", "uzb", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "sau", "chn", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "uzb", "chn", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "sau", "prk", EULevel.m3));
            }
            else if (group == EUGroup.c)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "irn", "are", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "qat", "bhr", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "are", "qat", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "bhr", "irn", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "irn", "qat", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "bhr", "are", EULevel.m3));
            }
            else if (group == EUGroup.d)
            {
                matches.Add(EUMatch.Create(group, 1, 1, "jpn", "jor", EULevel.m1));
                matches.Add(EUMatch.Create(group, 2, 1, "pse", "irq", EULevel.m1));

                matches.Add(EUMatch.Create(group, 3, 2, "jor", "irq", EULevel.m2));
                matches.Add(EUMatch.Create(group, 4, 2, "pse", "jpn", EULevel.m2));

                matches.Add(EUMatch.Create(group, 5, 3, "jor", "pse", EULevel.m3));
                matches.Add(EUMatch.Create(group, 6, 3, "jpn", "irq", EULevel.m3));
            }
        }
        return matches;
    }

    /// <summary>
    /// Sets renk1 and renk2 from a fixed table keyed by lowercase id; ids missing from the switch,
    /// or written in another case, keep the red and white defaults. Both fields are always
    /// overwritten, so a repeated call resets any colours set elsewhere.
    /// </summary>
    static void DefineUniformColors(EUTeam team)
    {
        Color c1 = Color.red;
        Color c2 = Color.white;
        switch (team.id)
        {
            // Europa
            case "fra":
                c1 = Color.black;
                c2 = Color.white;
                break;
            case "esp":
                c1 = Color.red;
                c2 = Color.black;
                break;
            case "ger":
                c1 = Color.white;
                c2 = Color.black;
                break;
            case "eng":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "por":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "bel":
                c1 = Color.red;
                c2 = Color.yellow;
                break;
            case "ita":
                c1 = Color.blue;
                c2 = Color.white;
                break;
            case "sui":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "cro":
                c1 = Color.red;
                c2 = Color.blue;
                break;
            case "aut":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "rus":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "ukr":
                c1 = Color.yellow;
                c2 = Color.blue;
                break;
            case "cze":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "swe":
                c1 = Color.yellow;
                c2 = Color.black;
                break;
            case "pol":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "rou":
                c1 = Color.yellow;
                c2 = Color.red;
                break;
            case "svk":
                c1 = Color.white;
                c2 = Color.blue;
                break;
            case "hun":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "tur":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "irl":
                c1 = Color.green;
                c2 = Color.black;
                break;
            case "isl":
                c1 = Color.white;
                c2 = Color.blue;
                break;
            case "wal":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "alb":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "nir":
                c1 = Color.green;
                c2 = Color.white;
                break;

            // America
            case "usa":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "col":
                c1 = Color.yellow;
                c2 = Color.red;
                break;
            case "cri":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "pry":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "bra":
                c1 = Color.yellow;
                c2 = Color.blue;
                break;
            case "ecu":
                c1 = Color.yellow;
                c2 = Color.black;
                break;
            case "hti":
                c1 = Color.blue;
                c2 = Color.white;
                break;
            case "per":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "mex":
                c1 = Color.green;
                c2 = Color.red;
                break;
            case "ury":
                c1 = Color.blue;
                c2 = Color.white;
                break;
            case "jam":
                c1 = Color.yellow;
                c2 = Color.green;
                break;
            case "ven":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "arg":
                c1 = Color.white;
                c2 = Color.black;
                break;
            case "chl":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "pan":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "bol":
                c1 = Color.green;
                c2 = Color.white;
                break;

            // Asia
            case "aus":
                c1 = Color.yellow;
                c2 = Color.black;
                break;
            case "kor":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "omn":
                c1 = Color.white;
                c2 = Color.red;
                break;
            case "kwt":
                c1 = Color.blue;
                c2 = Color.white;
                break;
            case "uzb":
                c1 = Color.blue;
                c2 = Color.white;
                break;
            case "sau":
                c1 = Color.white;
                c2 = Color.green;
                break;
            case "chn":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "prk":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "irn":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "are":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "qat":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "bhr":
                c1 = Color.red;
                c2 = Color.white;
                break;
            case "jpn":
                c1 = Color.blue;
                c2 = Color.green;
                break;
            case "jor":
                c1 = Color.red;
                c2 = Color.yellow;
                break;
            case "irq":
                c1 = Color.green;
                c2 = Color.white;
                break;
            case "pse":
                c1 = Color.black;
                c2 = Color.white;
                break;
        }
        // Assigning after the switch means every path, matched or not, writes both colours.
        team.renk1 = c1;
        team.renk2 = c2;
    }

}

/// <summary>
/// Group letters shared by all regions; only Europe has teams or fixtures in e and f.
/// </summary>
public enum EUGroup
{
    a,
    b,
    c,
    d,
    e,
    f
}
