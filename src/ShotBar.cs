/*
 * Shows a screen-space shot power bar above a player, using the static current set in Awake. Show
 * enables the bar, and Update follows the player on screen and hides the bar once the ball is more
 * than 4 away. UpdateBar sets the fill from a percentage, and the network methods send and apply
 * visibility and percent.
 */
using System;

using UnityEngine;

public class ShotBar : MonoBehaviour {
  public static ShotBar current;

  public GUITexture bar;
  public GUITexture frame;

  bool _visible;
  BasePlayer _player;
  float _percent;
  int _shows;

  void Awake() {
    current = this;
  }

  void Start() {
    do_hide();

    // For example, at 1600 wide a 64-pixel frame becomes 85.
    if (Screen.width > 1200) {
      int size = Convert.ToInt32(Screen.width * frame.pixelInset.width / 1200f);
      bar.pixelInset = new Rect(new Vector2(size * -0.5f, 0), new Vector2(size, size));
      frame.pixelInset = new Rect(new Vector2(size * -0.5f, 0), new Vector2(size, size));
    }
  }

  void Update() {
    // _visible is read from the bar itself, so network packets reflect what is actually shown.
    _visible = bar.enabled;
    if(_visible) {
      Vector3 player_point = _player.position;
      if(Game.is3D) player_point += Vector3.up*3.2f;
      else player_point += Vector3.forward*1.5f;

      // GUITexture placement uses viewport coordinates.
      Vector3 point = Cam.game.WorldToViewportPoint(player_point);
      bar.transform.position = point;
      frame.transform.position = point;

      if(_player.ballDistance3d > 4) {
        Hide();
      }
    }
  }

  public void Show(BasePlayer player) {
    _player = player;
    // Each Show bumps the counter, so a pending delayed hide sees the change and does nothing.
    _shows++;

    bar.enabled = true;
    frame.enabled = true;

    // Places the bar at once instead of waiting for the next frame.
    Update();
  }

  public void Hide() {
    // Hiding is delayed 0.3 seconds; a Show in the meantime cancels it.
    int shows = _shows;
    JQ.Trigger(0.3f, delegate { if (shows == _shows) do_hide(); });
  }
  void do_hide() {
    bar.enabled = false;
    frame.enabled = false;
  }

  public void UpdateBar(float percent) {
    _percent = percent;
    Rect rect = bar.pixelInset;

    // For example, 50 percent of a 64-pixel frame gives 32, clamped between 1 and the full width.
    float px = percent * frame.pixelInset.width / 100.0f;
    rect.width = Mathf.Clamp(px, 1, frame.pixelInset.width);

    bar.pixelInset = rect;
  }


  #region NETWORK
  public ShotBarPackage GetNetworkData() {
    return new ShotBarPackage {
      show = _visible,
      percent = (byte)_percent
    };
  }
  public void NetworkUpdate(ShotBarPackage package) {
    // The receiving side shows the bar over the ball's owner.
    _player = Game.ball.owner;

    bar.enabled = package.show;
    frame.enabled = package.show;

    if (package.show) {
      UpdateBar(package.percent);
      Update();
    }
  }
  #endregion

}
