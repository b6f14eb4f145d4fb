/*
 * Fades the alpha of a BitControl on the same object between minAlpha and maxAlpha, stepping by
 * speed each frame once In or Out starts it. When the fade ends it runs the stored callback, and a
 * fade out also hides the control.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class FadeControl : MonoBehaviour
{
    public float speed = 0.01f;
    public float minAlpha = 0.0f;
    public float maxAlpha = 0.5f;

    BitControl _control;
    NotifyEvent _callBack;
    int _direction;
    bool _anime;

    void Awake() { 
        _control = GetComponent<BitControl>();
    }

    void Update() {
        if (_anime) {
            // Steps from the current alpha, and SetAlpha clamps the result to the bounds. With
            // speed 0.01, a fade in from 0 reaches 0.5 in about 50 frames.
            float a = _control.Color.a + speed * _direction;
            SetAlpha(a);

            if (_direction == 1)
            {
                _anime = a < maxAlpha;
            }
            else {
                _anime = a > minAlpha;
            }

            if (!_anime && _callBack != null) {
                _callBack.Invoke();
            }

            if (!_anime && _direction == -1) {
                _control.Visible = false;
            }
        }
    }

    public void In(NotifyEvent callBack = null) { 
        SetAlpha(minAlpha);
        _anime = true;
        _direction = 1;
        _callBack = callBack;
        _control.Visible = true;
    }

    public void Out(NotifyEvent callBack = null)
    {
        SetAlpha(maxAlpha);
        _anime = true;
        _direction = -1;
        _callBack = callBack;
        _control.Visible = true;
    }

    public void SetAlpha(float a) {
        Color c = _control.Color;
        c.a = Geom.ApplyLimit(a, minAlpha, maxAlpha);
        _control.SetColor(c);
    }
}
