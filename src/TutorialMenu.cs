/*
 * Shows a run of tutorial images in a panel, starting at a given index. Show stores a callback and
 * displays the first image; each press of the continue button moves to the next, and after the
 * last image the panel hides and the callback runs. Close hides the panel without running the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class TutorialMenu : MonoBehaviour
{
    public static TutorialMenu current;

    public List<Texture> images;

    BitControl _control;
    BitControl _image;
    BitControl _btn;
    NotifyEvent _callBack;
    /// <summary>
    /// Index of the shown image, or -1 after Close.
    /// </summary>
    int _imgIndex;

    private void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        _image = Gui.GetControl(_control, "image");
        _btn = Gui.GetButton(_control, "btn_devam", Devam_Click);
        _control.Visible = false;
    }

    public int activeImgIndex
    {
        get { return _imgIndex; }
    }

    void Devam_Click(object sender, MouseEventArgs e)
    {
        // For example, with 3 images, index 2 plus a click gives 3, which hides the panel and runs
        // the callback instead of reading past the list.
        _imgIndex++;
        if (_imgIndex >= images.Count)
        {
            _control.Visible = false;
            if (_callBack != null)
            {
                _callBack();
            }
            return;
        }
        _image.Image = images[_imgIndex];
    }

    /// <summary>
    /// imgId must be a valid index into images. With showBtn false nothing here advances the
    /// images, so the panel stays until Close or another Show.
    /// </summary>
    public void Show(int imgId, NotifyEvent callBack, bool showBtn = true)
    {
        _callBack = callBack;
        _imgIndex = imgId;
        _control.Visible = true;
        _btn.Visible = showBtn;
        _image.Image = images[_imgIndex];
    }

    public void Close()
    {
        _imgIndex = -1;
        _control.Visible = false;
    }

}
