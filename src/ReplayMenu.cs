/*
 * Steps through a match's goal and attempt events as a replay. StartReplay stops the recorder's
 * replay, takes events from PositionIndicatorController and sets the cursor to -1, so the first
 * PlayNextPos(1) lands on index 0. The next and back buttons move the cursor. Cancel calls
 * StopReplay, which shows MacSonu after half, extra or full time and otherwise returns to
 * PositionsMenu.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class ReplayMenu: BaseGUIMenu
{
    //Singleton
    public static ReplayMenu current;

    bool _isStarting = false;

    public bool isStarting
    {
        get { return _isStarting; }
    }

    int _lastEventId;
    List<EventInfo> _events;

    protected override void OnAwake()
    {
        current = this;

        control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;

        GetButton("btn_nextPos", BtnNextPos_Click);
        GetButton("btn_backPos", BtnBackPos_Click);
        GetButton("btn_cancel", BtnCancel_Click);
    }

    void BtnNextPos_Click(object sender, MouseEventArgs e)
    {
        PlayNextPos(1);
    }

    void BtnBackPos_Click(object sender, MouseEventArgs e)
    {
        PlayNextPos(-1);
    }

    void BtnCancel_Click(object sender, MouseEventArgs e)
    {
        StopReplay();
    }

    public void StartReplay()
    {
        Game.system.recorder.StopReplay();
        _lastEventId = -1;
        _isStarting = true;
        // PlayNextPos reads _events, so StartReplay must run before any next or back click.
        _events = PositionIndicatorController.current.GetGoalEvents();
    }

    public void StopReplay()
    {
        _isStarting = false;
        Game.system.recorder.StopReplay();

        if (Game.system.state == GameState.HalfTime || Game.system.state == GameState.ExtraTime || Game.system.state == GameState.FullTime)
        {
            Stage.game.Visible = true;
            Stage.replay.Visible = false;
            MacSonu.current.Show();
        }
        else
        {
            this.Close();
            PositionsMenu.current.Show();
        }
    }

    public bool PlayNextPos(int direction)
    {
        _lastEventId += direction;

        // The cursor moves before the range check, so a failed move leaves it outside 0 to
        // Count-1. For example, pressing back at index 0 sets it to -1 and plays nothing.
        bool success = _lastEventId > -1 && _lastEventId < _events.Count;

        if (success)
        {
            // Events whose state is neither Goal nor GoalPosition are shown with an empty type.
            string posType = string.Empty;
            EventInfo currentEvent = _events[_lastEventId];

            switch (currentEvent.state)
            {
                case GameState.Goal:
                    posType = "GOAL";
                    break;
                case GameState.GoalPosition:
                    posType = "ATTEMPT";
                    break;
            }

            GetControl("pos_name").Text = currentEvent.minute + "'  " + posType + " - " + currentEvent.actionOwner.team.data.ad2;

            PositionIndicatorController.current.Play(currentEvent, 0.025f, false);
        }

        // The buttons are recomputed whether or not the move succeeded. Next stays enabled while a
        // later event exists, including at cursor -1, and back is enabled only past the first
        // event.
        this.GetControl("btn_nextPos").Enabled = (_lastEventId < _events.Count - 1);
        this.GetControl("btn_backPos").Enabled = (_lastEventId > 0);

        return success;
    }
}
