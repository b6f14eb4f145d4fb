/*
 * Sets up the main menu. On awake it registers itself as the shared instance, stores the main
 * camera and assigns its two stages to the menu and tactics slots, showing only the menu stage. On
 * start it fills in the badge and name from User.team. Exit is refused while Game.startGame is
 * set; otherwise it is confirmed and then passed to the host page through
 * Application.ExternalCall.
 */
using System;
using UnityEngine;
using Bitverse.Unity.Gui;

public class AnaMenu_ : MainMenuController
{
    public BitButton btnExit;
    public BitStage stage1;
    public BitStage stage2;

    public static AnaMenu_ current;

    protected override void OnAwake()
    {
        current = this;
		Cam.menu = Camera.main;

        Stage.menu = stage1;
        Stage.tactics = stage2;

        Stage.menu.Visible = true;           
        Stage.tactics.Visible = false;
    }

    protected override void OnStart()
    {       
		Gui.GetControl(this, "takim_logo").Image = User.team.logo;
		Gui.GetControl(this, "takim_ad").Text = User.team.ad.ToUpper() + " - TAKIM TAKTİĞİ";
    }

    public void UpdateButtonStatus()
    {
        // Submenus are disabled while a match is running, and enabled again once it is over.
        foreach (SubMenuController menu in menus)
            menu.control.Enabled = !Game.startGame;

        // This runs after the loop so the tactics menu stays enabled even when the loop has just
        // disabled it.
        Taktik.current.controller.control.Enabled = true;
    }

    void Exit_Click(object sender, MouseEventArgs e)
    {
        if (Game.startGame)
            MsgBox.Show("Maçın tamamlanmasını bekleyiniz!", MsgBoxBtn.ok, null);
        else
            MsgBox.Show("Oyundan çıkmak istiyor musunuz?", MsgBoxBtn.yesNo, DoExitGame);
    }

    void DoExitGame(bool response)
    {
        if (response)
            Application.ExternalCall("ExitGame", new object[] { String.Empty });
    }

	/// <summary>
	/// The sign is built by hand and the minus is trimmed from the number. For example, -5 gives "-
	/// 5", 5 gives "+ 5" and 0 gives "0".
	/// </summary>
	public void UpdateMenScore(int value)
	{
		string symbol = String.Empty;
		if (value > 0) symbol = "+ ";
		if (value < 0) symbol = "- ";
		
		Gui.GetControl(this, "men_puan").Text = symbol + value.ToString().Trim(new char[]{'-'});
	}

    public void UpdateMenName()
    {
    }
}
