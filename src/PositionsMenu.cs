/*
 * Wires the positions menu's two buttons. One closes the menu and opens ReplayMenu to start
 * stepping through goal events. The other closes the menu, resumes the game, stops the replay and
 * switches the stage back from replay to game view.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class PositionsMenu: BaseGUIMenu
{
    //Singleton
    public static PositionsMenu current;

    public BitButton btn_startReplay;
    public BitButton btn_close;

    protected override void OnAwake()
    {
        current = this;

        btn_startReplay.MouseClick += btn_startReplay_click;
        btn_close.MouseClick += btn_close_click;
    }

    void btn_startReplay_click(object sender, MouseEventArgs e)
    {
        Close();
        ReplayMenu.current.Show();
        ReplayMenu.current.StartReplay();
    }

    void btn_close_click(object sender, MouseEventArgs e)
    {
        Close();
        Game.Resume();
        ReplayMenu.current.Close();
        ReplayMenu.current.StopReplay();
        Stage.game.Visible = true;
        Stage.replay.Visible = false;
    }
}
