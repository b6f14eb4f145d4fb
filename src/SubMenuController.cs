/*
 * Builds a row of tab buttons from the comma-separated `buttons` string and pairs button i with
 * menus[i], so that each click switches which menu is open. Menu_MouseClick is the path every
 * switch takes: it restyles the previous button and closes its menu, then selects and shows the
 * new one. Show, SetActiveMenu and button clicks all go through it. Close hides the buttons and
 * closes their menus but keeps the active button, so the next Show reopens the same tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Bitverse.Unity.Gui;

public class SubMenuController : MonoBehaviour {
    public string buttons;
    public List<BaseGUIMenu> menus;

    private BitControl _control;

    private BitControl _activeBtn;
    private BitControl _buttonGroup;
    private List<BitControl> _buttons;

    public BitControl control { get { return _control; } }
    /// <summary>
    /// Null when nothing has been selected yet, or when the selected button has no menu in its
    /// Data.
    /// </summary>
    public BaseGUIMenu activeMenu { get { return (_activeBtn != null && _activeBtn.Data is BaseGUIMenu) ? _activeBtn.Data as BaseGUIMenu : null; } }

    void Awake() {
        _control = GetComponent<BitControl>();

        // load submenu buttons
        _buttons = new List<BitControl>();
        // The group is looked up from this control's grandparent, so the buttons are placed
        // outside this control.
        _buttonGroup = Gui.GetControl(control.Parent.Parent, "grp sub buttons");
        float x = 35;
        // Each entry becomes one button, whether or not a menu exists for its index. For example,
        // "A, B,-C" with two menus gives three buttons; the third opens nothing and is kept hidden
        // by Show.
        string[] btns = buttons.Split(',');
        for (int i = 0; i < btns.Length; i++) {
            BitControl item = BitControl.Create(typeof(BitButton), "btn_" + i);
            _buttons.Add(item);
            item.Parent = _buttonGroup;
            item.ID = Guid.NewGuid();
            item.MouseClick += new MouseClickEventHandler(Menu_MouseClick);
            item.StyleName = "btn sub";
            item.Text = btns[i].Trim();
            item.Visible = false;
            item.Size = new Size(132, 28);
            item.Location = new Point(x, 0);
            // Buttons overlap by 10 pixels. With width 132, x advances by 122, giving positions
            // 35, 157, 279 and so on.
            x += item.Size.Width - 10;
            item.RightButton = false;
            item.MiddleButton = false;
            item.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // Pairing is by index, which SetActiveMenu relies on. Each menu receives its
            // controller back-reference and an UpdateData(false) call before it is ever shown.
            if (i < menus.Count && menus[i] != null) {
                item.Data = menus[i];
                menus[i].controller = this;
                menus[i].UpdateData(false);
            }
        }
    }

    void Start() {

    }

    /// <summary>
    /// A button whose text is empty or starts with '-' stays hidden. The first Show selects
    /// button 0; later calls reopen the last active tab.
    /// </summary>
    public void Show() {
        // show buttons
        foreach (BitControl item in _buttons)
            item.Visible = item.Text != string.Empty && item.Text[0] != '-';
        // select active button
        if (_activeBtn == null)
            Menu_MouseClick(_buttons[0], new MouseEventArgs());
        else
            Menu_MouseClick(_activeBtn, new MouseEventArgs());
    }

    /// <summary>
    /// _activeBtn is left as it is, so Show restores the same tab.
    /// </summary>
    public void Close() {
        // hide buttons
        foreach (BitControl item in _buttons) {
            item.Visible = false;
            if (item.Data is BaseGUIMenu)
                (item.Data as BaseGUIMenu).Close();
        }
    }

    /// <summary>
    /// The old menu is closed before the new one is shown. Clicking the already active button
    /// therefore closes and then reopens its menu.
    /// </summary>
    private void Menu_MouseClick(object sender, MouseEventArgs e) {
        if (_activeBtn != null) {
            _activeBtn.StyleName = "btn sub";
            if (_activeBtn.Data is BaseGUIMenu)
                (_activeBtn.Data as BaseGUIMenu).Close();
        }
        _activeBtn = sender as BitControl;
        _activeBtn.StyleName = "btn sub sel";
        // open menu
        if (_activeBtn.Data is BaseGUIMenu)
            (_activeBtn.Data as BaseGUIMenu).Show();
    }

    /// <summary>
    /// IndexOf maps the menu back to its button through the index pairing made in Awake. A menu
    /// that is not in the list changes nothing.
    /// </summary>
    public void SetActiveMenu(BaseGUIMenu menu) {
        int i = menus.IndexOf(menu);
        if (i > -1)
            Menu_MouseClick(_buttons[i], new MouseEventArgs());
    }
}
