/*
 * Shared menu frame that the screens reach through the static current instance to set the header,
 * title, info text and region logo, and to move between screens. Pass records the outgoing screen
 * in top, closes it and hides the header while the frame fades. The fade callback then shows the
 * target and restores the header.
 */
using UnityEngine;

public class Menu : BaseGUIMenu
{
    public static Menu current;
    public static BaseGUIMenu top;

    public BitControl logo;
    public BitControl header;
    public BitControl title;
    public BitControl info;

    public Texture euLogo;
    public Texture caLogo;
    public Texture afcLogo;


    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;
        Stage.menu = control.Stage;
        Cam.menu = Camera.main;

        Close();

        title.Text = string.Empty;
        info.Text = string.Empty;
    }

    #endregion


    #region Public Methods

    public void SetLogo(EURegion region) 
    {

        // A region with no case, such as none from the main menu, leaves texture null and clears
        // the logo.
        Texture texture = null;
        switch (region)
        {
            case EURegion.europa:
                texture = euLogo;
                break;
            case EURegion.america:
                texture = caLogo;
                break;
            case EURegion.asia:
                texture = afcLogo;
                break;
        }

        logo.Image = texture;
    }

    public void SetHeader(string title,string info) 
    {

        this.title.Text = title;

        SetInfo(info);

    }

    public void SetInfo(string info) { 
    
        this.info.Text = info;

        // Empty text skips the fade. Setting the same text again replays the half-second fade-in,
        // which the pickers use as a prompt.
        if (info != string.Empty)
        {
            JQ.Fade(this.info, 0, 1, 0.5f);
        }

    }

    #endregion


    #region Internal Methods

    public static void Pass(BaseGUIMenu active, BaseGUIMenu target)
    {

        top = active;
        active.Close();
        current.header.Visible = false;

        // The frame fades from 0.5 to 1 over one second, and the next screen appears only after
        // that.
        JQ.Fade(current.control, 0.5f, 1, 1, delegate()
        {
            target.Show();
            current.header.Visible = true;
        });
    }


    #endregion

    
}
