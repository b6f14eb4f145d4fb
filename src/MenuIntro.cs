using Bitverse.Unity.Gui;
using System.Timers;

public class MenuIntro : BaseGUIMenu
{
    public static MenuIntro current;

    public BitControl spl_logo;
    public BitControl spl_map;

    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;

        Close();
    }

    #endregion



    #region Private Methods

    /// <summary>
    /// The intro starts at cb3, so cb1 and cb2 are never reached from the shown code.
    /// </summary>
    protected override void OnStart()
    {
        cb3();
    }

    private void cb1()
    {
        JQ.Trigger(1.0f, cb2);
    }

    private void cb2()
    {
        JQ.Fade(this.control, 1, 0, .5f, cb3);
    }

    private void cb3()
    {
        JQ.Fade(Menu.current.control, 0, 1, 1f, cb4);
    }

    /// <summary>
    /// Picks the first menu from Game.mode, so returning from a match reopens the tournament or
    /// quick match screen.
    /// </summary>
    private void cb4()
    {
        Close();
        if (Game.mode == GameMode.tournamet)
        {
            MenuTournament.current.Show();
        }
        else  if(Game.mode == GameMode.quickMatch)
        {
            MenuQuickMatch.current.Show();
        }
        else
        {
            MenuMain.current.Show();
        }
    }
    #endregion
}
