/*
 * Prepares and starts a match between two fixed teams. On start it reads the tactics and player
 * resources, splits the players by team id, then builds tactic points and applies them for the
 * user and the rival. When shown it displays both teams' logos and names under a loading header
 * and hands StartGame to JQ.Trigger. StartGame resets the game state, picks kits and loads the
 * stadium, pitch and game scenes on top of this one.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMacBaslat : BaseGUIMenu {

    public static MenuMacBaslat current;

    //==================================================
    protected override void OnAwake () {
        current = this;
    }

    protected override void OnStart() {
        // Tactics must be loaded first, because SetupPoints and ApplyTeamTactics below use the
        // tactics and players set by these two calls.
        LoadTacticsData();
        LoadPlayersData();

        TacticsEditor.LoadPlayerHandlers(User.players);
        User.tactics.SetupPoints();
        User.ApplyTeamTactics();

        Rival.tactics.SetupPoints();
        Rival.ApplyTeamTactics();
    }

    protected override void OnShow () {
        Menu.current.SetHeader("LOADING...", string.Empty);
        control.FindControl("logo1").Image = Game.teamData1.logo;
        control.FindControl("ad1").Text = Game.teamData1.ad;
        control.FindControl("logo2").Image = Game.teamData2.logo;
        control.FindControl("ad2").Text = Game.teamData2.ad;

        JQ.Trigger(1, StartGame);
    }

    public void StartGame() {
        Game.Reset();
        // The test flags follow whether the game runs on PC, and the weather is always clear.
        Game.isTesting = Game.isPC;
        User.isTestUser = Game.isPC;
        Game.havaDurum = Weather.clear;

        LoadTeamUniforms();
        LoadScenes();
    }

    private void LoadTacticsData() {
        JSONNode dt = JSON.Parse(DataFile.GetResourceData("tactics"));

        TeamTactics userTactics = new TeamTactics();
        TeamTactics rivalTactics = new TeamTactics();

        // Entry 0 of the tactics array goes to the user and entry 1 to the rival.
        userTactics.Load(dt[0]);
        rivalTactics.Load(dt[1]);

        User.tactics = userTactics;
        Rival.tactics = rivalTactics;
    }

    private void LoadPlayersData() {
        JSONNode dt = JSON.Parse(DataFile.GetResourceData("players"));
        User.players = new List<Player>();
        // Each loop parses every entry again into a new Player. Team id 1 goes to the user, team
        // id 2 to the rival, and any other id is dropped.
        for (int i = 0; i < dt.Count; i++) {
            Player plyr = new Player();
            plyr.Load(dt[i]);
            if (plyr.data.per.team_id == 1) {
                User.players.Add(plyr);
            }
        }

        Rival.players = new List<Player>();
        for (int i = 0; i < dt.Count; i++) {
            Player plyr = new Player();
            plyr.Load(dt[i]);
            if (plyr.data.per.team_id == 2) {
                Rival.players.Add(plyr);
            }
        }
    }

    private void LoadTeamUniforms() {
        string forma1 = Game.teamData1.id;
        string forma2 = Game.teamData2.id;
        Texture formaGK = Resources.Load("uniforms/gk") as Texture;

        // The kit name is the team id plus a variant. Team 2 uses its "2" kit unless team 1's
        // renk1 matches team 2's renk2, in which case both use "1". For ids "a" and "b" with
        // different colours this loads "uniforms/a1" and "uniforms/b2".
        if (Game.teamData1.renk1 != Game.teamData2.renk2) {
            forma1 += "1";
            forma2 += "2";
        } else {
            forma1 += "1";
            forma2 += "1";
        }

        Game.teamData1.formaGk = formaGK;
        Game.teamData2.formaGk = formaGK;

        Game.teamData1.forma = Resources.Load("uniforms/" + (forma1)) as Texture;
        Game.teamData2.forma = Resources.Load("uniforms/" + (forma2)) as Texture;
    }

    private void LoadScenes() {
        // High graphics loads the "stad" stadium and anything else loads "stad2". All three loads
        // are additive, so this menu scene stays open.
        SceneManager.LoadScene(Settings.graphicLevel == GraphicLevel.high ? "stad" : "stad2", LoadSceneMode.Additive);
        SceneManager.LoadScene("saha", LoadSceneMode.Additive);
        SceneManager.LoadScene("game", LoadSceneMode.Additive);
    }
}
