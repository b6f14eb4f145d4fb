/*
 * Intro screen that closes itself on wake and, on start, fades the shared menu frame in over one
 * second. It then closes and opens the first screen for Game.mode: the tournament screen, the
 * quick match screen, or otherwise the main menu.
 */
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
    /// The intro starts at FadeInMenu, so HoldIntro and FadeOutIntro are never reached from the shown code.
    /// </summary>
    protected override void OnStart()
    {
        FadeInMenu();
    }

    private void HoldIntro()
    {
        JQ.Trigger(1.0f, FadeOutIntro);
    }

    private void FadeOutIntro()
    {
        JQ.Fade(this.control, 1, 0, .5f, FadeInMenu);
    }

    private void FadeInMenu()
    {
        JQ.Fade(Menu.current.control, 0, 1, 1f, ShowFirstMenu);
    }

    private void ShowFirstMenu()
    {
        Close();
        // Any other mode, including multiPlayer, falls through to the main menu.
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
