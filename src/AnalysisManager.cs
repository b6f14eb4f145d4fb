using UnityEngine;
using System.Collections.Generic;

// One player's match analysis, fed by his team's PositionManager.Loop during live play: the distance
// he ran, the time he dribbled, and every period seconds of open play a point of where he stood, kept
// per half and per state (dribbling, our ball, their ball), in the team's own frame (attacking +x).
public class AnalysisManager
{
    BasePlayer _player;
    float _period;
    float _lastTime;
    float _lastSample;
    Vector2 _lastPosition;
    float _runDistance;
    float _dribbleTime;
    Dictionary<PointState, List<Vector2>>[] _points;

    public AnalysisManager(BasePlayer player, float period)
    {
        _player = player;
        _period = period;
        _points = new Dictionary<PointState, List<Vector2>>[] { new Dictionary<PointState, List<Vector2>>(), new Dictionary<PointState, List<Vector2>>() };
    }

    public void Reset()
    {
        _points[0].Clear();
        _points[1].Clear();
        _runDistance = 0;
        _dribbleTime = 0;
        _lastTime = -1;
        _lastSample = -1000;
    }

    public void Loop()
    {
        // A gap over 0.5 s (pause, replay, first call) adds no time, and a jump faster than 20 m/s
        // (kick-off spots, substitution) adds no distance.
        float dt = _lastTime < 0 ? 0 : Time.time - _lastTime;
        if (dt > 0.5f) dt = 0;
        _lastTime = Time.time;
        Vector2 position = _player.position2d;
        float dist = Vector2.Distance(position, _lastPosition);
        if (dist < dt * 20f) _runDistance += dist;
        _lastPosition = position;

        if (!_player.team.isGameContinue) return;
        BasePlayer owner = _player.ball.owner;
        PointState state = _player.isBallDribbling ? PointState.dribble : (owner != null && owner.team == _player.team ? PointState.offence : PointState.defence);
        if (state == PointState.dribble) _dribbleTime += dt;

        if (Time.time - _lastSample < _period) return;
        _lastSample = Time.time;
        if (_player.team.direction == GD.right) position = -position;
        Dictionary<PointState, List<Vector2>> half = _points[_player.team.system.period > 1 ? 1 : 0];
        if (!half.ContainsKey(state)) half[state] = new List<Vector2>();
        half[state].Add(position);
    }

    // A copy: the caller may clear it.
    public List<Vector2> GetPoints(PointState state, int half)
    {
        List<Vector2> points;
        if (_points[half > 1 ? 1 : 0].TryGetValue(state, out points)) return new List<Vector2>(points);
        return new List<Vector2>();
    }

    public float GetDribbleTime()
    {
        return Mathf.Round(_dribbleTime);
    }

    public float GetRunDistance()
    {
        return Mathf.Round(_runDistance);
    }
}
