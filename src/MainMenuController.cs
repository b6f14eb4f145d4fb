/*
 * Keeps one submenu button active at a time. Start hooks every listed submenu control's click to
 * Menu_MouseClick and paints it in the default color. A click closes and repaints the previous
 * menu, then highlights and shows the clicked one. Subclasses extend the class through OnAwake,
 * which runs after _control is set, and OnStart, which runs after the wiring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MainMenu sınıfının controllerı
/// </summary>
public class MainMenuController : MonoBehaviour {
    public Color activeBtnColor;
    public Color defaultBtnColor;
    public List<SubMenuController> menus;

    private BitControl _control;
    private SubMenuController _activeMenu;    

    public BitControl control { get { return _control; } }
    public SubMenuController activeMenu { get { return _activeMenu; } }

    void Awake() {
        _control = GetComponent<BitControl>();
        OnAwake();
    }

    void Start() {        
        foreach (var m in menus) {
            m.control.MouseClick += Menu_MouseClick;
            m.control.SetColor(defaultBtnColor);            
        }
        OnStart();
    }

    protected virtual void OnAwake() { }
    protected virtual void OnStart() { }

    private void Menu_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {
        // Clicking the menu that is already active does nothing, so it is not closed and shown
        // again.
        if (_activeMenu != null && sender.Equals(_activeMenu.control)) { return; }
        if (_activeMenu != null) {
            _activeMenu.control.SetColor(defaultBtnColor);
            _activeMenu.Close();
        }
        _activeMenu = (sender as BitControl).GetComponent<SubMenuController>();
        _activeMenu.control.SetColor(activeBtnColor);
        _activeMenu.Show();
    }

    /// <summary>
    /// Goes through the same click path with empty event args, so closing, coloring and showing
    /// behave as for a real click. SetActiveMenu runs first, and a menu without a controller is
    /// ignored.
    /// </summary>
    public void OpenMenu(BaseGUIMenu menu) {
        if (menu.controller != null) {
            menu.controller.SetActiveMenu(menu);
            Menu_MouseClick(menu.controller.control, new Bitverse.Unity.Gui.MouseEventArgs());
        }
    }
}
