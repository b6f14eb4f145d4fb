/*
 * Stores and edits the match settings: length in minutes, difficulty, graphics level and 2D/3D
 * view. On start it reads the saved "settings" string into the static Settings, or sets defaults
 * if nothing is saved, and then fills the four value displays. Each pair of arrow buttons changes
 * one setting and updates its display at once. Pressing next writes all values back through
 * DataFile before passing control to the main menu.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using Bitverse.Unity.Gui;

public class MenuAyarlar : BaseGUIMenu {

    public static MenuAyarlar current;
    public BitControl btn_next;

    public BitButton btn_n1;
    public BitButton btn_b1;
    public BitButton btn_n2;
    public BitButton btn_b2;
    public BitButton btn_n3;
    public BitButton btn_b3;
    public BitButton btn_n4;
    public BitButton btn_b4;

    public BitControl set1_value;
    public BitControl set2_value;
    public BitControl set3_value;
    public BitControl set4_value;

    public Texture img_easy;
    public Texture img_hard;

    //==================================================
    protected override void OnAwake () {
        // Keeps a static handle to this menu so other code can reach it.
        current = this;

        btn_next.MouseClick += next_Click;
        btn_n1.MouseClick += btn_n1_click;
        btn_b1.MouseClick += btn_b1_click;
        btn_n2.MouseClick += btn_n2_click;
        // Difficulty, graphics and view have only two states, so both arrows of each pair share
        // one toggle handler.
        btn_b2.MouseClick += btn_n2_click;
        btn_n3.MouseClick += btn_n3_click;
        btn_b3.MouseClick += btn_n3_click;
        btn_n4.MouseClick += btn_n4_click;
        btn_b4.MouseClick += btn_n4_click;
    }

    protected override void OnStart() {
        string save = DataFile.Read("settings");
        // The saved format is "time$level$graphics$engine$squad", with each enum stored as its int
        // value; SaveSettings writes the same order.
        if (save != string.Empty) {
            string[] dt = save.Split('$');
            try {  
                Settings.gameTime = System.Convert.ToInt32(dt[0]);
                Settings.gameLevel = (GameLevel)System.Convert.ToInt32(dt[1]);
                Settings.graphicLevel = (GraphicLevel)System.Convert.ToInt32(dt[2]);
                Settings.engine = (EngineMode)System.Convert.ToInt32(dt[3]);
                Settings.squad = (Squad)System.Convert.ToInt32(dt[4]);
            } catch {

            }
        } else {
            // Defaults used when nothing is saved: 3 minutes, easy, low graphics, 3D view, 4-4-2.
            Settings.gameTime = 3;
            Settings.gameLevel = GameLevel.easy;
            Settings.graphicLevel = GraphicLevel.low;
            Settings.engine = EngineMode.d3;
            Settings.squad = Squad.x_4_4_2;
        }

        // Squad is loaded and saved but has no display here.
        set1_value.Text = Settings.gameTime + "'";
        set2_value.Image = Settings.gameLevel == GameLevel.easy ? img_easy : img_hard;
        set3_value.Text = Settings.graphicLevel.ToString().ToUpper();
        set4_value.Text = Settings.engine == EngineMode.d3 ?  "3D" : "2D";
    }

    protected override void OnShow () {
        Menu.current.SetHeader("SETTINGS", string.Empty);
    }

    public void SaveSettings() {
        string save = Settings.gameTime + "$" + (int)Settings.gameLevel + "$" + (int)Settings.graphicLevel + "$" + (int)Settings.engine + "$" + (int)Settings.squad;
        DataFile.Write("settings", save);
    }

    //==================================================
    private void btn_n1_click(object sender, MouseEventArgs e) {
        Settings.gameTime++;
        // The length cycles through 3 to 8 minutes: one press past 8 goes back to 3.
        if(Settings.gameTime > 8) {
            Settings.gameTime = 3;
        }
        set1_value.Text = Settings.gameTime + "'";
    }

    private void btn_b1_click(object sender, MouseEventArgs e) {
        Settings.gameTime--;
        // The reverse cycle: one press back from 3 goes to 8.
        if(Settings.gameTime < 3) {
            Settings.gameTime = 8;
        }
        set1_value.Text = Settings.gameTime + "'";
    }

    private void btn_n2_click(object sender, MouseEventArgs e) {
        if (Settings.gameLevel == GameLevel.hard) {
            set2_value.Image = img_easy;
            Settings.gameLevel = GameLevel.easy;
        } else {
            set2_value.Image = img_hard;
            Settings.gameLevel = GameLevel.hard;
        }
    }

    private void btn_n3_click(object sender, MouseEventArgs e) {
        if (Settings.graphicLevel == GraphicLevel.low) {
            Settings.graphicLevel = GraphicLevel.high;
        } else {
            Settings.graphicLevel  = GraphicLevel.low;
        }

        set3_value.Text = Settings.graphicLevel.ToString().ToUpper();
    }

    private void btn_n4_click(object sender, MouseEventArgs e) {
        if (Settings.engine == EngineMode.d2) {
            set4_value.Text = "3D";
            Settings.engine = EngineMode.d3;
        } else {
            set4_value.Text = "2D";
            Settings.engine = EngineMode.d2;
        }
    }

    private void next_Click(object sender, MouseEventArgs e) {
        // Saving happens only here, so changes are lost if the menu is left another way.
        SaveSettings();
        Menu.Pass(this, MenuMain.current);
    }
}
