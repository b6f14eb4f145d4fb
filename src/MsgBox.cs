/*
 * Provides one shared message box. Awake stores its controls in static fields and wires three
 * buttons, so Show and isShowing work only after Awake has run. Show sets the text and callback,
 * centers the panel and chooses which buttons appear and with which labels. Each button hides the
 * box and calls the callback with true for yes or ok and false for no.
 */
using UnityEngine;

public class MsgBox : MonoBehaviour {
    private static BitControl _control;
    private static BitControl _panel;
    private static BitControl _text;
    private static BitControl _btn_yes;
    private static BitControl _btn_no;
    private static BitControl _btn_ok;
    /// <summary>
    /// Only one callback is held, so a second Show before a click replaces the first caller's
    /// callback.
    /// </summary>
    private static MsgBoxEvent _callBack;

    void Awake() {
        _control = GetComponent<BitControl>();
        _panel = Gui.GetControl(_control, "panel");
        _text = Gui.GetControl(_control, "text");
        _btn_yes = Gui.GetButton(_control, "btn_yes", Yes_Click);
        _btn_no = Gui.GetButton(_control, "btn_no", No_Click);
        _btn_ok = Gui.GetButton(_control, "btn_ok", Ok_Click);
    }

    private void Yes_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e) { 
        _control.Visible = false;
        if (_callBack != null) { _callBack(true); }
    }

    private void No_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {        
        _control.Visible = false;
        if (_callBack != null) { _callBack(false); }
    }

    private void Ok_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {
        _control.Visible = false;
        if (_callBack != null) { _callBack(true); }    
    }

    public static bool isShowing { get { return _control.Visible; } }

    public static void Show(string msg, MsgBoxBtn btn, MsgBoxEvent callBack = null) {
        _text.Text = msg;
        _callBack = callBack;
        _control.Visible = true;
        
        //ekranýn ortasýna oturt, halihazýrda bu implementasyon için ekranýn orasýna bir taným koymak
        //ileride bu hale dönüþtürülebilir ya da belirli koþullar sonrasý.
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        // Centers the panel on screen: an 800x600 screen and a 300x200 panel give a location of
        // (250, 200).
        _panel.Location = new Bitverse.Unity.Gui.Point(center.x - (_panel.Size.Width / 2), center.y - (_panel.Size.Height / 2));

        // ok shows only the single button, and every other kind shows the yes and no pair. Kinds
        // other than the three listed keep whatever labels those buttons had before.
        _btn_yes.Visible    = (btn != MsgBoxBtn.ok);
        _btn_no.Visible     = (btn != MsgBoxBtn.ok);
        _btn_ok.Visible     = (btn == MsgBoxBtn.ok);
        if(btn == MsgBoxBtn.ok) {
            _btn_ok.Text = "Tamam";
        } else if(btn == MsgBoxBtn.yesNo){
            _btn_yes.Text = "Evet";
            _btn_no.Text = "Hayır";
        } else if(btn == MsgBoxBtn.continueCancel) {
            _btn_yes.Text = "Devam";
            _btn_no.Text = "Vazgeç";
        }
    }
}
