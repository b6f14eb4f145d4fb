/*
 * Slides a highlight control horizontally to the x stored for the clicked menu button. menuButtons
 * and menuPoints are parallel lists matched by index. A click swaps the button images and sets the
 * target, and Update then moves the slider by speed units per frame, without scaling by frame
 * time. Awake resets the slider to x 0 and selects the first button, which needs both lists to
 * hold at least one entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slider controllerýmýz
/// </summary>
public class SliderController : MonoBehaviour {
    public float speed = 0;        
    public List<int> menuPoints;    //menü butonlarý için slider hareketi için koordinatlar
    public List<BitControl> menuButtons;    //yine ayný gruba ait butonlar

    private BitControl _control;
    private BitControl _slider;
    private bool _go;
    private int _menuIndex;
    private float _targetX;
    private BitControl _activeBtn;
    public BitControl control { get { return _control; } }

    void Awake() {
        _control = GetComponent<BitControl>();
        _slider = Gui.GetControl(_control, "_slider");
        
        foreach (var m in menuButtons) {
            m.MouseClick += Btn_MouseClick;
        }
        ResetLocation();
    }

    void Update() {
        if (_go) {
            float x = _slider.Location.X;
            if (x > _targetX) {
                x -= speed;
            } else if (x < _targetX) {
                x += speed;
            }            
            _slider.Location = new Bitverse.Unity.Gui.Point(x, _slider.Location.Y);
            // Stops once the remaining distance is at most speed + 1 and snaps to the target. With
            // speed 5 and target 100, x = 94 leaves 6, which stops the slider.
            _go = Math.Abs(_targetX - x) > speed+1;
            if (!_go) { _slider.Location = new Bitverse.Unity.Gui.Point(_targetX, _slider.Location.Y); }
        }        
    }

    private void Btn_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {
        // The previously active button goes back to its normal image before the new one gets its
        // active image.
        if (_activeBtn != null) { _activeBtn.Image = _activeBtn.normalImage; }

        _activeBtn = sender as BitControl;
        _activeBtn.Image = _activeBtn.activeImage;
        // The button's position in menuButtons selects its target x in menuPoints.
        int index = menuButtons.IndexOf(_activeBtn);
        _go = true;
        _targetX = menuPoints[index];
    }

    public void ResetLocation() {
        _go = false;
        _slider.Location = new Bitverse.Unity.Gui.Point(0, _slider.Location.Y);
        // Selecting the first button sets _go again, so after a reset the slider starts at 0 and
        // then slides to menuPoints[0].
        Btn_MouseClick(menuButtons[0], new Bitverse.Unity.Gui.MouseEventArgs());
    }
}
