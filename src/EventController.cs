/*
 * Shows a fading event banner with a name, player, info line and icon. Either Show overload fills
 * the child controls, directly or from an EventInfo's state, and starts a fade-in by setting the
 * alpha to 0 and raising `_startShowing`. Each frame Update first raises the alpha, then counts
 * `_period` down in seconds, then calls StartClosing and the callback, and finally fades out and
 * hides the control. While the goal sprite runs, Update returns early, so fading and the countdown
 * wait for it. Awake must run before any Show, because it looks up the child controls that Show
 * writes to.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class EventController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened banner; other scripts reach the
    /// banner through it.
    /// </summary>
    public static EventController current;
    public BitSprite goalAnim;
    public BitSprite replayAnim;
    public List<Texture> icons;
    BitControl _control;    
    BitControl _eventName;
    BitControl _eventInfo;
    BitControl _eventIcon;
    BitControl _eventPlayer;
    /// <summary>
    /// Opacity shared by fade-in and fade-out; Update clamps it to the range 0 to 1.
    /// </summary>
    float _alpha;
    /// <summary>
    /// Seconds the banner stays fully shown; Update only counts it down once no fade is running.
    /// </summary>
    float _period;
    /// <summary>
    /// Seconds left for the goal sprite; while it is positive and the sprite is visible, Update
    /// skips all other banner work.
    /// </summary>
    float _goalAnimPeriod;
    bool _startShowing;
    bool _startClosing;
    NotifyEvent _callBack;
    /// <summary>
    /// Only the EventInfo overload of Show sets this; the text overload leaves the previous event
    /// in place.
    /// </summary>
    EventInfo _lastEvent;

    public BitControl control { get { return _control; } }
    public EventInfo lastEvent { get { return _lastEvent; } }

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        _eventName = Gui.GetControl(this, "_name");
        _eventInfo = Gui.GetControl(this, "_info");
        _eventIcon = Gui.GetControl(this, "_icon");
        _eventPlayer = Gui.GetControl(this, "_player");

        goalAnim.Visible = false;
        // Has an effect only if the replay sprite starts out visible, because ReplayAnim returns
        // early when the visibility already matches.
        ReplayAnim(false);
    }

    void StartGoalAnim()
    {
        // Three seconds at 0.1 s between frames, which is about 30 sprite frames.
        _goalAnimPeriod = 3f;
        goalAnim.Visible = true;
        goalAnim.TimeBetweenFrames = 0.1f;
    }
    
    public void ReplayAnim(bool isPlay)
    {
        // The early return keeps repeated calls, such as GameController's call for every applied
        // network package, from resetting the sprite's frame timing.
        if (replayAnim.Visible == isPlay)
            return;
        
        replayAnim.Visible = isPlay;
        if (isPlay) {
            replayAnim.TimeBetweenFrames = 0.5f;
        }
        else {
            replayAnim.TimeBetweenFrames = -1f;
        }
    }

    void Update()
    {
        // A hidden banner does nothing at all, so the goal sprite countdown also stops while
        // hidden.
        if (!_control.Visible)
            return;

        if (goalAnim.Visible && _goalAnimPeriod > 0f) {

            _goalAnimPeriod -= Time.deltaTime;
            // Returns even on the frame the sprite ends, so fading resumes on the next frame.
            if (_goalAnimPeriod < 0f) {
                goalAnim.Visible = false;
            }
            return;
        }
        if (_startShowing)
        {
            // Steps are per frame rather than per second: 0.04 per frame reaches full opacity
            // after about 25 frames, whatever the frame rate.
            _alpha += 0.04f;
            if (_alpha > 1f)
            {
                _alpha = 1f;
                _startShowing = false;
            }
            SetOpacity(_alpha);
        }
        else if (_startClosing)
        {
            // At 0.01 per frame, fading out takes about 100 frames, four times longer than fading
            // in.
            _alpha -= 0.01f;
            if (_alpha < 0f)
            {
                _alpha = 0f;
                _startClosing = false;
                _control.Visible = false;
            }
            SetOpacity(_alpha);
        }
        else if (_period > 0f)
        {
            _period -= Time.deltaTime;
            // Runs once, on the frame the period crosses zero; afterwards `_period` is negative
            // and `_startClosing` is set, so this branch and the callback do not repeat.
            if (_period < 0f)
            {
                StartClosing();
                if (_callBack != null)
                {
                    _callBack();
                }
            }
        }
    }

    Texture GetIcon(string iconName)
    {
        // Linear search by texture name, where the first match wins; an unknown name gives null,
        // which leaves the icon empty.
        foreach (Texture t in icons)
        {
            if (t.name == iconName)
                return t;
        }
        return null;
    }

    /// <summary>
    /// Fading out always starts from full opacity, even if the fade-in had not finished.
    /// </summary>
    void StartClosing()
    {
        _alpha = 1;
        _startShowing = false;
        _startClosing = true;

        _control.Visible = true;
        SetOpacity(_alpha);
    }

    void SetOpacity(float value)
    {
        // Children are gathered on every call, so controls added later also fade; this runs on
        // every fade frame.
        BitControl[] arr = _control.GetComponentsInChildren<BitControl>();
        foreach (BitControl c in arr)
        {
            // Only the alpha changes; each control keeps its own RGB.
            Color tcolor = c.Color;
            tcolor.a = value;
            c.SetColor(tcolor);
        }
        Color color = _control.Color;
        color.a = value;
        _control.SetColor(color);
    }

    /// <summary>
    /// If eventName is empty, the period, texts, icon and callback are still overwritten, but no
    /// fade-in starts.
    /// </summary>
    public void Show(string eventName, string infoText, string iconName, float period, NotifyEvent callBack = null)
    {
        _period       = period;
        _eventName.Text = eventName;
        _eventPlayer.Text = string.Empty;
        _eventInfo.Text = infoText;
        _eventIcon.Image = GetIcon(iconName);
        _callBack     = callBack;

        if (_eventName.Text != string.Empty) {
            _alpha = 0;
            _startShowing = true;
            _startClosing = false;
            _control.Visible = true;
            SetOpacity(_alpha);
        }
    }

    /// <summary>
    /// States not handled below leave the name empty, so nothing is shown, but `_lastEvent`,
    /// `_period` and the callback are still replaced.
    /// </summary>
    public void Show(EventInfo info, float period, NotifyEvent callBack = null)
    {
        _lastEvent = info;
        _period = period;
        _eventName.Text = string.Empty;
        _eventPlayer.Text = string.Empty;
        _eventInfo.Text = string.Empty;
        _eventIcon.Image = null;
        _callBack = callBack;

        if (info.state == GameState.Freekick || info.state == GameState.Penalty)
        {
            // Fouls and penalties show actionOwner's name and userTeam's name in upper case.
            _eventPlayer.Text = info.actionOwner.data.per.name;
            _eventInfo.Text = info.userTeam.data.ad.ToUpper();
            string lastCard = string.Empty;

            if (info.state == GameState.Penalty) 
            {
                _eventName.Text = "PENALTY";
            }
            else 
            {
                _eventName.Text = "FOUL";
            }

            // The card state picks the icon: yellow, red, or second yellow turning red; any other
            // state shows the whistle.
            Texture t = null;
            if (info.cardState == CardState.yellow) 
            {
                t = GetIcon("ycard");
                lastCard += " - Yellow Card";
            }
            else if (info.cardState == CardState.red) 
            {
                t = GetIcon("rcard");
                lastCard += " - Red Card";
            }
            else if (info.cardState == CardState.yellowToRed) 
            {
                t = GetIcon("yrcard");
                lastCard += " - 2 Yellow Card > Red Card";
            }
            else 
            {
                t = GetIcon("whistle");
            }
            _eventIcon.Image = t;
        }
        else if (info.state == GameState.Corner)
        {
            _eventName.Text = "CORNER";
            _eventPlayer.Text = info.actionOwner.data.per.name;
            _eventIcon.Image = GetIcon("corner");
            _eventInfo.Text = info.userTeam.data.ad.ToUpper();
        }
        else if (info.state == GameState.Offside)
        {
            _eventName.Text = "OFFSIDE";
            // Offside names the affected player and shows actionOwner's team, unlike fouls and
            // corners, which show userTeam.
            _eventPlayer.Text = info.affected.data.per.name;
            _eventIcon.Image = GetIcon("offside");
            _eventInfo.Text = info.actionOwner.team.data.ad.ToUpper();
        }
        else if (info.state == GameState.Goal)
        {
            _eventName.Text = "GOAL";
            // Period 3 counts as golden-goal time; GameController sets its `_goldenGoal` flag with
            // the same test.
            if (Game.system.period == 3) 
            {
                _eventName.Text = "GOLDEN GOAL";
            }
            _eventPlayer.Text = info.actionOwner.data.per.name;
            _eventIcon.Image = GetIcon("icon_ball");
            _eventInfo.Text = info.actionOwner.team.data.ad.ToUpper();
            // The 3-second goal sprite holds back the fade-in, so the period passed in (2.5 s from
            // GameController) only starts once the sprite ends.
            StartGoalAnim();
        }
        else if (info.state == GameState.HalfTime)
        {
            _eventName.Text = "HALF TIME";
            _eventIcon.Image = GetIcon("whistle");
            // Builds text such as "ABC  2 - 1  XYZ", with two spaces around the score.
            _eventInfo.Text = Game.homeTeam.data.ad.ToUpper() + "  " + Game.homeTeam.stats.score + " - " 
                    + Game.awayTeam.stats.score + "  " + Game.awayTeam.data.ad.ToUpper();
        }
        else if (info.state == GameState.FullTime || info.state == GameState.ExtraTime)
        {
            // ExtraTime also shows "FULL TIME"; GameController switches info.state to ExtraTime
            // when a drawn tournament knockout match continues.
            _eventName.Text = "FULL TIME";
            _eventIcon.Image = GetIcon("whistle");
            _eventInfo.Text = Game.homeTeam.data.ad.ToUpper() + "  " + Game.homeTeam.stats.score + " - " 
                    + Game.awayTeam.stats.score + "  " + Game.awayTeam.data.ad.ToUpper();
        }

        // Same start of fade-in as the text overload: opacity 0, showing flag set, any running
        // close cancelled.
        if (_eventName.Text != string.Empty) {
            _alpha = 0;
            _startShowing = true;
            _startClosing = false;
            _control.Visible = true;
            SetOpacity(_alpha);
        }
    }

}
