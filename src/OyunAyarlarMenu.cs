/*
 * Runs the in-match settings screen. Awake wires every button and sets the two setting images from
 * the current Settings. The tactics, positions and continue buttons fade the screen out and then
 * switch to their stage from the fade callback, while exit loads the menu scene at once. Two
 * toggle pairs cycle the control mode and camera view. The screen is opened from OyunUstMenu,
 * whose fade-in callback shows the panel and turns window input back on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Bitverse.Unity.Gui;

public class OyunAyarlarMenu : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; OyunUstMenu reaches panel, window, fade and the buttons through it.
    /// </summary>
    public static OyunAyarlarMenu current;

    public FadeControl fade;
    public BitControl window;
    public BitControl panel;
    public BitButton btn_taktik, btn_pozisyonlar, btn_devam, btn_exit;
    public BitButton btn_n1, btn_b1, btn_n2, btn_b2;
    public BitControl set1_value, set2_value;

    public Texture img_bende, img_oyuncularda;
    public Texture img_kamera_yan, img_kamera_genis, img_kamera_tepe;

    void Awake() {
        current = this;
        btn_taktik.MouseClick += btn_taktik_click;
        btn_pozisyonlar.MouseClick += btn_pozisyonlar_click;
        btn_devam.MouseClick += btn_devam_click;
        btn_exit.MouseClick += btn_exit_click;
        // Both buttons of each pair share one handler, so either one toggles the same setting.
        btn_n1.MouseClick += btn_n1_click;
        btn_b1.MouseClick += btn_n1_click;
        btn_n2.MouseClick += btn_n2_click;
        btn_b2.MouseClick += btn_n2_click;

        //Settings
        if (Settings.control == ControlType.user)
            set1_value.Image = img_bende;
        else
            set1_value.Image = img_oyuncularda;

        // In 3D the camera image follows cameraView, which the button cycles and a later match
        // keeps.
        if (Settings.engine == EngineMode.d3 && Settings.cameraView == CameraView.near)
            set2_value.Image = img_kamera_yan;
        else if (Settings.engine == EngineMode.d3 && Settings.cameraView == CameraView.wide)
            set2_value.Image = img_kamera_genis;
        else
            set2_value.Image = img_kamera_tepe;
    }

    void btn_taktik_click(object sender, MouseEventArgs e) {
        // Input stays off so that a second click cannot restart the fade; it is switched back on
        // only when OyunUstMenu reopens the screen.
        window.MouseEnabled = false;
        fade.Out(OpenTacticsMenu);
    }

    void btn_pozisyonlar_click(object sender, MouseEventArgs e) {
        window.MouseEnabled = false;
        fade.Out(ShowReplayMenu);
    }

    void btn_devam_click(object sender, MouseEventArgs e) {
        window.MouseEnabled = false;
        fade.Out(ShowGameMenu);
    }

    void btn_exit_click(object sender, MouseEventArgs e)
    {
        // In multiplayer, the network is closed before the scene load.
        if (Game.mode == GameMode.multiPlayer) {
            GameController.current.CloseNetwork();
        }
        SceneManager.LoadScene("_menu1");
    }

    public void OpenTacticsMenu() {

        Game.controller.viewer.StopSounds();
        Stage.game.Visible = false;
        Stage.settings.Visible = false;
        Stage.tactics.Visible = true;
        Cam.menu.enabled = true;
        Cam.game.enabled = false;
        UIController.current.SetMobileUIVisibility(false);
        // Calls Taktik's click handler with a null sender and default arguments, so its formation
        // view opens as if clicked.
        Taktik.current.btn_dizilis_click(null, default(MouseEventArgs));
    }


    void ShowReplayMenu()
    {
        Game.controller.viewer.StopSounds();
        Stage.game.Visible = false;
        Stage.settings.Visible = false;
        Stage.replay.Visible = true;
        // Stops any running replay and closes the replay menu before the positions menu is shown.
        ReplayMenu.current.StopReplay();
        ReplayMenu.current.Close();
        PositionsMenu.current.Show();
    }

    void ShowGameMenu() {

        // Undoes the Game.Pause done by OyunUstMenu when it opened this screen.
        Game.Resume();
        
        Stage.game.Visible = true;
        Stage.settings.Visible = false;

        UIController.current.UpdateMobileUIVisibility();
    }

    void btn_n1_click(object sender, MouseEventArgs e) {

        // In client mode the click is ignored, so neither the image nor the setting changes.
        if (Game.IsClientMode()) return;

        // Toggles between user and automatic; any value other than user becomes user.
        if (Settings.control == ControlType.user) {
            set1_value.Image = img_oyuncularda;
            Settings.control = ControlType.automatic;
        }
        else {
            set1_value.Image = img_bende;
            Settings.control = ControlType.user;
        }
    }

    void btn_n2_click(object sender, MouseEventArgs e) {

        // Ignored in 2D. In 3D each click moves near to wide, wide to top and top to near,
        // updating the image and rerunning camera setup; any other value changes nothing.
        if (Game.is2D) return;

        if (Settings.cameraView == CameraView.near) {
            set2_value.Image = img_kamera_genis;
            Settings.cameraView = CameraView.wide;
            CameraController.current.Setup();
        }
        else
        if (Settings.cameraView == CameraView.wide)
        {
            set2_value.Image = img_kamera_tepe;
            Settings.cameraView = CameraView.top;
            CameraController.current.Setup();
        }
        else if (Settings.cameraView == CameraView.top) {
            set2_value.Image = img_kamera_yan;
            Settings.cameraView = CameraView.near;
            CameraController.current.Setup();
        }
    }
}
