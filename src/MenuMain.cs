/*
 * Main menu: on wake it closes itself and initializes the game state, and on start it wires its
 * five buttons and initializes ads. Each show resets the logo and header and loads a saved
 * tournament if none is in memory. The continue button's text and image are enabled only when a
 * tournament exists. Every button moves to its screen through Menu.Pass.
 */
using Bitverse.Unity.Gui;
using System.Security.Cryptography;



public class MenuMain : BaseGUIMenu
{
    public static MenuMain current;
    public BitControl btn_new;
    public BitControl btn_continue;
    public BitControl btn_quick;
    public BitControl btn_settings;
    public BitControl btn_multiPlayer;

   
    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;

        Close();
        

        Game.Initialize();
    }

    #endregion


    #region Private Methods

    protected override void OnStart()
    {
        
        btn_new.MouseClick += new MouseClickEventHandler(new_MouseClick);
        btn_continue.MouseClick += new MouseClickEventHandler(continue_MouseClick);
        btn_quick.MouseClick += new MouseClickEventHandler(quick_MouseClick);
        btn_settings.MouseClick += new MouseClickEventHandler(settings_MouseClick);
        btn_multiPlayer.MouseClick += new MouseClickEventHandler(multiPlayer_MouseClick);

        Ads.Init();
    }

    protected override void OnShow()
    {
        Menu.current.SetLogo(EURegion.none);
        Menu.current.SetHeader("MAIN MENU", string.Empty);

        
        
        // Load runs only while nothing is in memory; the second check tests whether it produced a
        // tournament.
        if (Tournament.current == null)
        {
            Tournament.Load();
        }


        if (Tournament.current == null)
        {
            btn_continue.FindControl("text").Enabled = false;
            btn_continue.FindControl("image").Enabled = false;
        }
        else {
            btn_continue.FindControl("text").Enabled = true;
            btn_continue.FindControl("image").Enabled = true;
        }
    }
    
    private void new_MouseClick(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuSelectTournament.current);
    }

    private void continue_MouseClick(object sender, MouseEventArgs e)
    {
        // Without a tournament the click is ignored, matching the disabled look set in OnShow.
        if (Tournament.current != null)
        {
            Menu.Pass(this, MenuTournament.current);
        }
    }
    private void quick_MouseClick(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuQuickMatch.current);
    }



    private void settings_MouseClick(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuAyarlar.current);
    }
    private void multiPlayer_MouseClick(object sender, MouseEventArgs e)
    {
        Menu.Pass(this, MenuMultiPlayer.current);
        
    }


    #endregion




}
