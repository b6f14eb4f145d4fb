/*
 * Handles the match's settings and goal-replay buttons and a fading points label. The settings
 * button pauses the game, hides the game stage and fades in OyunAyarlarMenu, then shows its panel
 * from the fade callback.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class OyunUstMenu : BaseGUIMenu
{
    public static OyunUstMenu current;
    public FadeControl labelFade;
    public BitButton btn_ayarlar;
    public BitButton btn_tekrar;
    public BitLabel lbl_kazanim;


    public OyunUstMenu() : base()
    {

    }

    protected override void OnAwake()
    {
        current = this;

        btn_ayarlar.MouseClick += btn_ayarlar_click;
        btn_tekrar.MouseClick += btn_tekrar_click;
        btn_tekrar.Visible = false;

    }

    void btn_tekrar_click(object sender, MouseEventArgs e) {

        // Replays happen only outside client mode and only while the match continues.
        if (Game.IsClientMode() || !Game.system.isGameContinue) return;

        var goals = PositionIndicatorController.current.GetGoalEvents();

        if (goals.Count > 0) {
            // Plays only the latest goal event; with an empty list nothing happens.
            PositionIndicatorController.current.Play(goals[goals.Count - 1], 0.025f, true);
        }
    }

    void btn_ayarlar_click(object sender, MouseEventArgs e) {

        // Settings cannot be opened while the state is Centre.
        if (Game.system.state == GameState.Centre) return;

        Game.Pause();
        Game.controller.viewer.StopSounds();

        Stage.game.Visible = false;
        Stage.settings.Visible = true;
        UIController.current.SetMobileUIVisibility(false);

        // The panel stays hidden until the fade-in callback ShowSettingsPanel shows it and
        // re-enables window input.
        OyunAyarlarMenu.current.panel.Visible = false;
        OyunAyarlarMenu.current.fade.In(ShowSettingsPanel);
    }

    void ShowSettingsPanel() {

        OyunAyarlarMenu.current.panel.Visible = true;
        OyunAyarlarMenu.current.window.MouseEnabled = true;

        OyunAyarlarMenu.current.btn_taktik.Enabled = Game.system.isGameContinue;
        OyunAyarlarMenu.current.btn_pozisyonlar.Enabled = Game.system.isGameContinue;
    }

    public void UpdateGainScore(int value) {

        // Zero takes the else branch: 5 shows a green "+5P", while 0 shows a red "0P" and -3 a red
        // "-3P".
        if (value > 0)
        {
            lbl_kazanim.Text = "+" + value + "P";
            lbl_kazanim.Color = Color.green;
        }
        else {
            lbl_kazanim.Text = value + "P";
            lbl_kazanim.Color = Color.red;
        }

        labelFade.In();
    }
}
