/*
 * Checks three data helpers on their own, with no game boot: a Player filled from a JSON record,
 * ordering of the players that hold a tactical point, and the country symbol and name table. Each
 * test builds its input in place and asserts on the parsed or sorted result.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class TypesTests
{
    [Fact]
    public void PlayerLoadReadsARecordIntoItsParts()
    {
        var p = new Player();
        p.Load(SimpleJSON.JSON.Parse("{\"id\":7,\"team_id\":2,\"name\":\"Ada\",\"country\":\"ger\",\"foot\":1,\"mainPos\":3,\"number\":9,\"posQ\":10,\"physQ\":12.5,"
            + "\"playPos\":\"11/10\",\"speed\":18,\"shot\":17,\"gkRate\":2,\"morale\":15,\"mac_say\":20,\"gol\":8}"));
        Assert.Equal(7, p.id);
        Assert.Equal(2, p.data.per.team_id);
        Assert.Equal(Foots.L, p.data.per.foot);
        Assert.Equal(MainPos.F, p.data.per.mainPos);
        // quality is the sum of posQ 10 and physQ 12.5.
        Assert.Equal(22.5f, p.data.per.quality);
        // The slash-separated playPos string becomes two positions, in the order written.
        Assert.Equal(new[] { TacticPos.FC, TacticPos.FL }, p.data.per.playPos.ToArray());
        Assert.Equal(18, p.data.phys.speed);
        Assert.Equal(17, p.data.tech.shot);
        Assert.Equal(15, p.data.mental.morale);
        Assert.Equal(8, p.data.stats.goal);
    }

    [Fact]
    public void AcePlayersComeInLineOrderKeeperFirst()
    {
        var order = new[] { TacticPos.FC, TacticPos.MC, TacticPos.GK, TacticPos.DL, TacticPos.MC, TacticPos.DR };
        // Rival.players is static, so the list is replaced before the test fills it.
        Rival.players = new List<Player>();
        for (int i = 0; i < order.Length; i++)
        {
            var p = new Player();
            p.data.per.id = i;
            p.point = new TacticalPoint(null) { position = order[i] };
            Rival.players.Add(p);
        }
        Rival.players.Add(new Player());  // on the bench: no point
        var ace = Rival.GetAcePlayers();
        // The keeper comes first, then the defenders, midfielders and forward, and the bench
        // player with no point is left out.
        Assert.Equal(new[] { TacticPos.GK, TacticPos.DL, TacticPos.DR, TacticPos.MC, TacticPos.MC, TacticPos.FC }, ace.Select(p => p.point.position).ToArray());
        // The two MC players keep their list order, with ids 1 and 4.
        Assert.Equal(new[] { 1, 4 }, ace.Where(p => p.point.position == TacticPos.MC).Select(p => p.id).ToArray());
    }

    [Fact]
    public void CountryTableMapsSymbolsAndNamesBothWays()
    {
        Country.Initialize();
        Assert.Equal("Germany", Country.GetName("ger"));
        Assert.Equal("ger", Country.GetSymbol("Germany"));
        // The symbol array has one entry for each Countrys enum name.
        Assert.Equal(System.Enum.GetNames(typeof(Countrys)).Length, Country.GetSymbolArray().Length);
    }
}
