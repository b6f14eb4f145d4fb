/*
 * Runs the squad and formation screen. A grid lists the user's players, and a player is placed by
 * dragging his row or by dragging his on-pitch handler to a tactical point. Pressing a row sets
 * the shared selection (_selPlayer and the highlighted row) that the drop handlers act on, and
 * _dragStart links each press, drag and release. Edits only set isDataChanged and
 * playerChangeCount; during a match ContinueMatch later turns them into player exits, entries and
 * tactic updates and then resumes play. Save_MouseClick posts the lineup to the server, and the
 * Oyuncular screen shares selection, sorting and the move icon with this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Bitverse.Unity.Gui;

public class Taktik : BaseGUIMenu
{
    /// <summary>
    /// Set in OnAwake; other screens and ContinueMatch reach this menu through it.
    /// </summary>
    public static Taktik current;
    public GridController grid;
    public Color activeRowColor;
    public BitControl moveIcon;
    public GUITexture moveGui;

    public UnityEngine.Object playerPref;
    public UnityEngine.Object player2DPref;
    public UnityEngine.Object playerTargetHandlerPref;

    /// <summary>
    /// Set by drops and handler moves on this screen; ContinueMatch applies player changes only
    /// when it is set, and then clears it.
    /// </summary>
    [HideInInspector]
    public bool isDataChanged;

    /// <summary>
    /// Counts grid drops that gave a point to a player who had none. Once it reaches 3, Row_MouseUp
    /// refuses further grid drags while a match is on.
    /// </summary>
    [HideInInspector]
    public int playerChangeCount;
    private BitButton _activeButton;

    /// <summary>
    /// Player of the last pressed row; drops and penalty or free-kick taker choices act on him.
    /// </summary>
    private Player _selPlayer;
    /// <summary>
    /// _oldRow is the highlighted row and _oldRowColor is its colour from before the highlight,
    /// restored when another row is pressed.
    /// </summary>
    private Color _oldRowColor;
    private GridRow _oldRow;
    /// <summary>
    /// Row under the cursor, kept by Row_MouseMove and Row_MouseExit; Row_MouseUp treats it as the
    /// swap target.
    /// </summary>
    private GridRow _enterRow;
    /// <summary>
    /// Mouse position at the last row press; a drag event at that same position does not count as a
    /// drag.
    /// </summary>
    private Vector2 _lastMouseDownPos;
    /// <summary>
    /// Shared by the row path and the handler path; it is true from the first real drag movement
    /// until PlayerMovingEnd or a handler release.
    /// </summary>
    private bool _dragStart;
    /// <summary>
    /// Handler pressed on its icon or label; drag and release events from any other handler are
    /// ignored.
    /// </summary>
    private TacticsEditorHandler _selHandler;

    public List<Texture> icons;
    public BitTabbedPane2 tabbed;
    public BitButton btn_dizilis;
    public BitButton btn_kurgu;
    public BitButton btn_oyuncular;
    public BitButton btn_devam;

    /// <summary>
    /// Publishes this menu and its stage. A click anywhere on the stage ends a pending penalty or
    /// free-kick taker choice.
    /// </summary>
    protected override void OnAwake()
    {
        current = this;
        Stage.tactics = control.Stage;
        control.MouseClick += new MouseClickEventHandler(Mouse_Click);
    }

    protected override void OnStart()
    {
        // The move icon appears only once a row drag actually moves.
        moveIcon.Visible = false;

        grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
        grid.RowCompare = new RowCompareEvent(RowCompare);
        grid.RowIndexChanged = new RowIndexChangedEventHandler(RowIndexChanged);

        btn_dizilis.MouseClick += new MouseClickEventHandler(btn_dizilis_click);
        btn_kurgu.MouseClick += new MouseClickEventHandler(btn_kurgu_click);
        btn_oyuncular.MouseClick += new MouseClickEventHandler(btn_oyuncular_click);
        btn_devam.MouseClick += new MouseClickEventHandler(btn_devam_click);
        GetButton("btn_save", Save_MouseClick);
    }

    protected override void OnShow()
    {
        // The table is built once, on the first show; later shows only refresh the icons and bars.
        if (grid.table == null)
        {
            JSTable table = new JSTable();

            foreach (Player p in User.players)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["object"] = p;
                // One-digit numbers get two leading spaces so the names line up: 7 gives "  7   "
                // before the name, and 12 gives "12   ".
                row["adi"] = (p.data.per.number < 10 ? "  " + p.data.per.number : p.data.per.number.ToString()) + "   " + p.data.per.name;
                row["pozisyonlar"] = p.data.per.PlayPositions;
                // Placeholder until RowIndexChanged writes the player's tactical position.
                row["taktik_poz"] = "- - -";
                table.rows.Add(row);

                // Handler events are hooked here, once per player, as part of the one-time table
                // build.
                p.tacticsHandler.control.MouseDown += new MouseDownEventHandler(Handler_MouseDown);
                p.tacticsHandler.control.MouseUp += new MouseUpEventHandler(Handler_MouseUp);
                p.tacticsHandler.control.MouseDrag += new MouseDragEventHandler(Handler_MouseDrag);
            }

            grid.BindTable(table);
            grid.Sort();
            Oyuncular.current.grid.Sort();

            // Selects the first row so a player is selected and highlighted from the start; this
            // needs at least one player in the list.
            Row_MouseDown(grid.rows[0].control, null);
        }

        // Runs on every show, since cards, injuries and stamina can change between visits.
        UpdatePlayerStatus();
        UpdatePlayerStamina();
        UpdatePlayerStates();
    }

    protected override void OnClose()
    {
        // Closing ends any drag on either screen and any pending taker choice.
        PlayerMovingEnd();

        TeamTacticsEditor.current.FinishingSelPlayers();
    }

    private void Mouse_Click(object sender, MouseEventArgs e)
    {
        TeamTacticsEditor.current.FinishingSelPlayers();
    }

    private void UpdatePlayerStatus()
    {
        foreach (GridRow row in grid.rows)
        {
            Player p = (row.data as Player);

            Texture icon = null;
            // Card state 4 takes icons[0] and states above 4 take icons[1]; a disability takes
            // icons[2] only when neither applies. For example, state 4 with an injury still shows
            // icons[0], and state 3 with no disability shows no icon.
            if (p.data.stats.cardState == 4)
                icon = icons[0];
            else if (p.data.stats.cardState > 4)
                icon = icons[1];
            else if (p.data.stats.disabilityState > 0)
                icon = icons[2];

            row["durum"].Image = icon;
        }
    }

    private void UpdatePlayerStamina()
    {
        for (int i = 0; i < User.players.Count; i++)
        {
            Player p = User.players[i];

            // The bar receives Game.startGame as its flag on each show.
            p.tacticsHandler.ShowBar(Game.startGame);

            // Only players without a match object take their stamina from stored data here.
            if (p.obj == null)
                p.tacticsHandler.UpdateBar(p.data.phys.stamina);
        }
    }

    private void UpdatePlayerStates()
    {
        for (int i = 0; i < User.players.Count; i++)
        {
            Player pdata = User.players[i];

            Texture icon = null;
            // During a match, players with a match object use their live card and injury state,
            // and players without one get no icon. Before a match, the stored card and disability
            // values are mapped as in UpdatePlayerStatus.
            if (Game.startGame && pdata.obj != null)
            {
                if (pdata.obj.stats.card == CardState.yellow)
                    icon = pdata.tacticsHandler.iconYCard;
                else if (pdata.obj.stats.card == CardState.red || pdata.obj.stats.card == CardState.yellowToRed)
                    icon = pdata.tacticsHandler.iconRCard;
                else if (pdata.obj.stats.disability != DisabilityState.none)
                    icon = pdata.tacticsHandler.iconDis;
            }
            else if (!Game.startGame)
            {
                if (pdata.data.stats.cardState == 4)
                    icon = pdata.tacticsHandler.iconYCard;
                else if (pdata.data.stats.cardState > 4)
                    icon = pdata.tacticsHandler.iconRCard;
                else if (pdata.data.stats.disabilityState > 0)
                    icon = pdata.tacticsHandler.iconDis;
            }
            // A null icon clears any old state icon.
            pdata.tacticsHandler.stateIcon = icon;
        }
    }

    private void SetActiveButton(object sender)
    {
        BitButton btn = sender as BitButton;

        // There is no previous button on the first call, so only the new one changes image.
        if (_activeButton != null)
            _activeButton.Image = _activeButton.normalImage;

        _activeButton = btn;
        _activeButton.Image = _activeButton.activeImage;
    }

    /// <summary>
    /// This screen and Oyuncular are shown one at a time. This button and btn_kurgu open this menu,
    /// close Oyuncular and pick a tab, while btn_oyuncular does the reverse.
    /// </summary>
    public void btn_dizilis_click(object sender, MouseEventArgs e)
    {
        SetActiveButton(btn_dizilis);
        Show();

        Oyuncular.current.Close();

        tabbed.SelectedTabIndex = 0;
    }

    private void btn_kurgu_click(object sender, MouseEventArgs e)
    {
        SetActiveButton(btn_kurgu);
        Show();

        Oyuncular.current.Close();

        tabbed.SelectedTabIndex = 1;
    }

    private void btn_oyuncular_click(object sender, MouseEventArgs e)
    {
        SetActiveButton(btn_oyuncular);
        Close();

        Oyuncular.current.Show();
    }

    private void btn_devam_click(object sender, MouseEventArgs e)
    {
        // During a match the button resumes play; otherwise it leaves the tactics stage for the
        // menu and reloads the menu's player list.
        if (Game.startGame)
        {
            ContinueMatch();
        }
        else
        {
            this.Close();
            Stage.menu.Visible = true;
            Stage.tactics.Visible = false;

            MenuTaktik.current.LoadPlayers();
        }
    }

    private void ContinueMatch()
    {
        // Drags and taker choices are ended first so nothing half-done is carried into play.
        current.PlayerMovingEnd();

        TeamTacticsEditor.current.FinishingSelPlayers();

        // Nothing is applied after full time, and the tactics stage then stays visible.
        if (Game.startGame && Game.system.state != GameState.FullTime)
        {
            // Team-level settings are applied only when the tactics editor reports a change.
            if (TeamTacticsEditor.current.isDataChanged)
            {
                TeamTacticsEditor.current.ApplyTactics(Game.myTeam.tactics);
                Debug.Log("ApplyTeamTactics");
            }

            if (current.isDataChanged)
            {
                //exit players
                int i = 0;
                // Taken before the removal loop, then walked below to give match objects to
                // players who lack one and to update the rest.
                List<Player> exitPlayers = User.GetAcePlayers();

                // i advances only when a player stays, so the loop ends only if ExcludePlayer
                // takes the player out of friends and the next player moves into slot i.
                while (i < Game.myTeam.friends.Count)
                {
                    BasePlayer p = Game.myTeam.friends[i];

                    // A fielded player left with no tactical point is taken off, and the current
                    // minute is recorded as his out minute.
                    if (p.info.GetTacticalPoint() == null)
                    {
                        p.position2d = new Vector2(0, -50);
                        p.stats.outMinute = Game.system.minute;
                        Game.myTeam.ExcludePlayer(p);
                        Debug.Log("< Çıkan oyuncu : " + p.data.per.name);
                    }
                    else
                        i++;
                }

                //new players
                bool isNewPlayer = false;
                foreach (Player p in exitPlayers)
                {
                    // No match object means the player is coming on. He gets one from the 3D or 2D
                    // prefab, then his point, his animations, a team slot and the team's ball.
                    if (p.obj == null)
                    {
                        isNewPlayer = true;

                        p.CreateObj(Game.is3D ? playerPref : player2DPref);
                        p.tacticsHandler.point.ApplyToTacticsData(p.obj.tactic);
                        p.obj.LoadAnimations();

                        Game.myTeam.AddPlayer(p.obj);

                        p.obj.ball = p.obj.team.ball;

                        Vector2 pos = p.obj.tactic.coord;
                        // The tactic coordinate is for a team attacking left. For a
                        // right-attacking team it is rotated 180 degrees about the origin, so (10,
                        // -20) becomes (-10, 20).
                        if (Game.myTeam.direction == GD.right)
                            pos = Geom.RotatePoint(pos, Vector2.zero, 180f);

                        p.obj.position2d = pos;
                        // Game.Resume puts each player back where Pause found him; a substitute had no place then.
                        p.obj.OnStartReplay();
                        p.obj.stats.inMinute = Game.system.minute;

                        // Each incoming player gets his own target handler, initialized with him
                        // and 6.
                        GameObject go = Instantiate(playerTargetHandlerPref) as GameObject;
                        PlayerTargetHandler handler = go.GetComponent<PlayerTargetHandler>();
                        handler.Initialize(p.obj, 6f);

                        Debug.Log("> Giren oyuncu : " + p.data.per.name);
                    }
                    else
                    {
                        // Players already on the pitch only take their new point and an updated
                        // uniform.
                        p.tacticsHandler.point.ApplyToTacticsData(p.obj.tactic);
                        Game.myTeam.UpdatePlayerUniform(p.obj);
                    }
                }

                // Rotates every player's tactic once all points are written, using the same 180
                // degrees as the placement above.
                if (Game.myTeam.direction == GD.right)
                    Game.myTeam.RotatePlayerTactics(180f);

                // Rebuilt after all exits and entries so they reflect the new lineup.
                Game.myTeam.BuildPlayerGroups();
                Game.myTeam.DefineHelperPlayers();

                // The notice shows only when at least one player came on, not for position changes
                // alone.
                if (isNewPlayer)
                    EventController.current.Show("Oyuncu Değişimi", Game.myTeam.data.ad, "icon_uniform", 4.0f, null);

                Debug.Log("ApplyPlayerTactics");
            }

            //reset;
            current.isDataChanged = false;
            // Both flags are cleared so a later pause starts with no pending change, whether or
            // not anything was applied.
            TeamTacticsEditor.current.isDataChanged = false;

            // The game stage and camera take over from the tactics ones before play resumes.
            UIController.current.UpdateMobileUIVisibility();
            Stage.game.Visible = true;
            Stage.tactics.Visible = false;

            Cam.menu.enabled = false;
            Cam.game.enabled = true;

            Game.Resume();
        }
    }

    private void Save_MouseClick(object sender, MouseEventArgs e)
    {
        // Ignored while another request is in flight; the button shows "- - -" until the reply
        // callback restores its label.
        if (Server.isBusy) return;

        GetControl("btn_save").Text = "- - -";
        TeamTactics tacticsdata = User.tactics;

        // Copies the editor state into the user's tactics before those fields are read into the
        // form.
        TeamTacticsEditor.current.ApplyTactics(tacticsdata);

        WWWForm form = User.NewForm("set_takim_taktik");
        form.AddField("id", tacticsdata.id);

        form.AddField("converge", tacticsdata.converge);
        form.AddField("defenceLine", tacticsdata.defenceLine);
        form.AddField("freekickDistance", tacticsdata.freekickDistance);
        form.AddField("mentality", tacticsdata.mentality);
        form.AddField("passDirection", tacticsdata.passDirection);
        form.AddField("passDistance", tacticsdata.passDistance);
        form.AddField("press", tacticsdata.press);
        form.AddField("tempo", tacticsdata.tempo);
        // Booleans are sent as their ToString text, True or False.
        form.AddField("useCounterAttack", tacticsdata.useCounterAttack.ToString());
        form.AddField("useForwardPassing", tacticsdata.useForwardPassing.ToString());
        form.AddField("useLongGoalShot", tacticsdata.useLongGoalShot.ToString());
        form.AddField("useLongTanc", tacticsdata.useLongTanc.ToString());
        form.AddField("useShortCorner", tacticsdata.useShortCorner.ToString());
        form.AddField("useOffsideTactic", tacticsdata.useOffsideTactic.ToString());

        // A missing penalty or free-kick taker is sent as id 0.
        form.AddField("penaltyUser", tacticsdata.penaltyUser == null ? 0 : tacticsdata.penaltyUser.id);
        form.AddField("freekickUser", tacticsdata.freekickUser == null ? 0 : tacticsdata.freekickUser.id);

        // Only players with a tactical point are sent, as numbered pos/player pairs with no gaps.
        // If A has point 3, B has none and C has point 7, the form gets pos0=3 and player0=A's id,
        // then pos1=7 and player1=C's id.
        int i = 0;
        foreach (Player p in User.players)
        {
            TacticalPoint point = p.GetTacticalPoint();

            if (point != null)
            {
                form.AddField("pos" + i, point.id);
                form.AddField("player" + i, p.id);
                i++;
            }
        }

        StartCoroutine(Server.Send("wsapp.ashx", form, new HttpEvent(SaveTeamTactics_CB)));
    }

    void SaveTeamTactics_CB(WWW www)
    {
        // The label is restored on any reply; the response is not read.
        GetControl("btn_save").Text = "Kaydet";
        Debug.Log("SaveTeamTactics_CB");
    }

    /// <summary>
    /// key is not used. A player with a point counts as greater than one without. Two players
    /// without points compare by main position, and two with points compare by tactical position
    /// and then by main position. Each enum comparison is negated, so higher enum values count as
    /// smaller.
    /// </summary>
    public int RowCompare(string key, GridRow rowA, GridRow rowB)
    {
        Player playerA = rowA.data as Player;
        Player playerB = rowB.data as Player;

        MainPos posA = playerA.data.per.mainPos;
        MainPos posB = playerB.data.per.mainPos;

        if (playerA.tacticsHandler.point != null && playerB.tacticsHandler.point == null)
            return 1;
        if (playerA.tacticsHandler.point == null && playerB.tacticsHandler.point != null)
            return -1;
        if (playerA.tacticsHandler.point == null && playerB.tacticsHandler.point == null)
            return posA.CompareTo(posB) * -1;

        TacticPos tposA = playerA.tacticsHandler.point.position;
        TacticPos tposB = playerB.tacticsHandler.point.position;

        if (tposA == tposB && posA == posB)
            return 0;

        if (tposA == tposB)
            return posA.CompareTo(posB) * -1;

        return tposA.CompareTo(tposB) * -1;
    }

    //row;
    public void NewRowAdded(object sender, GridRow row)
    {
        row.control.MouseMove += new MouseMoveEventHandler(Row_MouseMove);
        row.control.MouseExit += new MouseExitEventHandler(Row_MouseExit);
        row.control.MouseDown += new MouseDownEventHandler(Row_MouseDown);
        row.control.MouseUp += new MouseUpEventHandler(Row_MouseUp);
        row.control.MouseDrag += new MouseDragEventHandler(Row_MouseDrag);

        if (row.grid == grid)
        {
            row["adi"].Data = row;
            row["adi"].MouseClick += new MouseClickEventHandler(Player_MouseClick);
        }
    }

    private void Player_MouseClick(object sender, MouseEventArgs e)
    {
        // No jump to the player list while a taker is being chosen.
        if (TeamTacticsEditor.current.selection != Selection.none) return;

        GridRow row = (sender as BitControl).Data as GridRow;
        Player p = row.data as Player;

        // Finds the same player in the Oyuncular grid, switches to that screen and selects his row
        // there.
        foreach (GridRow r in Oyuncular.current.grid.rows)
        {
            if (p.Equals(r.data))
            {
                btn_oyuncular_click(sender, e);
                Row_MouseDown(r.control, e);
                break;
            }
        }
    }

    private void RowIndexChanged(object sender, GridRow row)
    {
        Player p = row.data as Player;

        // Assigned players get full-strength name and shirt colours and show their tactical
        // position. Others are dimmed (name alpha 0.6, shirt alpha 0.4) and show the placeholder.
        row["pozisyonlar"].Text = p.data.per.PlayPositions;

        if (p.tacticsHandler.point != null)
        {
            row["adi"].Color = new Color(1f, 1f, 1f, 1f);
            row["forma"].Color = p.tacticsHandler.Color;
            row["taktik_poz"].Text = p.tacticsHandler.point.position.ToString();
        }
        else
        {
            row["adi"].Color = new Color(1f, 1f, 1f, 0.6f);
            row["forma"].Color = new Color(1f, 1f, 1f, 0.4f);
            row["taktik_poz"].Text = "- - -";
        }
    }

    private void Row_MouseMove(object sender, Vector2 mousePos)
    {
        _enterRow = (sender as BitControl).Data as GridRow;
    }

    private void Row_MouseExit(object sender, Vector2 mousePos)
    {
        _enterRow = null;
    }

    private void Row_MouseDown(object sender, MouseEventArgs e)
    {
        // Also called from code with a null e, so e is never read.
        GridRow row = (sender as BitControl).Data as GridRow;
        Player p = row.data as Player;

        // The previous row gets back its colour from before the highlight, and the new row's
        // colour is stored before it is overwritten.
        if (_oldRow != null)
            _oldRow.control.SetColor(_oldRowColor);

        _oldRow = row;
        _oldRowColor = _oldRow.control.Color;
        _oldRow.control.SetColor(activeRowColor);

        // The profile is shown only for rows of the Oyuncular grid.
        if (row.grid == Oyuncular.current.grid)
        {
            Oyuncular.current.ShowProfil(p);
        }

        // Only the selected player's point stays visible on the pitch.
        if (_selPlayer != null) 
        {
            if (_selPlayer.tacticsHandler.point != null) 
                 _selPlayer.tacticsHandler.point.Visible = false;
        }
        _selPlayer = p;

        _lastMouseDownPos = control.Stage.GetMousePosition();

        if (_selPlayer.tacticsHandler.point != null)
            _selPlayer.tacticsHandler.point.Visible = true;
    }

    private void Row_MouseDrag(object sender, MouseDragEventArgs e)
    {
        // A drag event at the press position is not a drag, and row drags are ignored while a
        // taker is being chosen.
        if (_lastMouseDownPos == control.Stage.GetMousePosition() ||
            TeamTacticsEditor.current.selection != Selection.none)
            return;

        GridRow row = (sender as BitControl).Data as GridRow;

        // On the first real movement, both screens' move icons take the row's shirt colour at 0.8
        // alpha.
        if (!_dragStart)
        {
            _dragStart = true;

            Color iconColor = row["forma"].Color;
            iconColor.a = 0.8f;

            moveIcon.Color = iconColor;
            Oyuncular.current.moveIcon.Color = iconColor;
        }

        if (_dragStart)
        {
            Vector2 mousePos = control.Stage.GetMousePosition();
            Rect moveIconRect = moveIcon.AbsolutePosition;

            // Centres the icon on the cursor and puts its bottom 25 pixels above it: a mouse at
            // (200, 300) with a 40x40 icon gives (180, 235).
            moveIconRect.x = mousePos.x - moveIcon.Size.Width * 0.5f;
            moveIconRect.y = mousePos.y - (moveIcon.Size.Height + 25);

            moveIcon.AbsolutePosition = moveIconRect;
            moveIcon.Visible = true;

            Oyuncular.current.moveIcon.AbsolutePosition = moveIconRect;
            Oyuncular.current.moveIcon.Visible = true;
        }
    }

    private void Row_MouseUp(object sender, MouseEventArgs e)
    {
        // While a taker is being chosen, the release sets the penalty or free-kick taker to the
        // selected player and ends the choice instead of moving anyone.
        if (TeamTacticsEditor.current.selection != Selection.none)
        {
            if (TeamTacticsEditor.current.selection == Selection.penaltyUser)
                TeamTacticsEditor.current.penaltyUser = _selPlayer;

            if (TeamTacticsEditor.current.selection == Selection.freekickUser)
                TeamTacticsEditor.current.freekickUser = _selPlayer;

            TeamTacticsEditor.current.FinishingSelPlayers();

            PlayerMovingEnd();
            TeamTacticsEditor.current.isDataChanged = true;
            return;
        }

        // A release without a drag only ends the gesture. During a match, once playerChangeCount
        // is above 2, no grid drop is taken.
        if (!_dragStart || (Game.startGame && playerChangeCount > 2))
        {
            PlayerMovingEnd();
            return;
        }

        //check;
        if (Game.startGame && IsPlayerMovingInvalid(_selPlayer))
        {
            PlayerMovingEnd();
            return;
        }

        GridRow row = (sender as BitControl).Data as GridRow;
        Vector2 mousePos = control.Stage.GetMousePosition();
        // Kept to tell afterwards whether the player had no point before this drop.
        TacticalPoint oldPoint = _selPlayer.tacticsHandler.point;
        //swap;
        if (TacticsEditor.areaControl.AbsolutePosition.Contains(mousePos))
        {
            // Dropped on the pitch: the player swaps with the nearest point only if an unlocked
            // other handler holds it; a free point is left as it is on this path.
            TacticalPoint nearPoint = TacticsEditor.GetNearPointAsRealCoord(mousePos);

            if (nearPoint.handler != null && !nearPoint.handler.isLocked && nearPoint != _selPlayer.tacticsHandler.point)
            {
                // Order matters: the selected player's point is read as the argument before his
                // own FocusPoint replaces it.
                nearPoint.handler.FocusPoint(_selPlayer.tacticsHandler.point);
                _selPlayer.tacticsHandler.FocusPoint(nearPoint);
            }
        }
        //swap
        else if (_enterRow != row && _enterRow != null && !Game.startGame)
        {
            // Dropped on another row, only before a match: the two players swap points, and a null
            // point moves too. Nothing happens when neither player has a point.
            TacticsEditorHandler handler = (_enterRow.data as Player).tacticsHandler;
            // Kept in a local so it survives handler.FocusPoint below.
            TacticalPoint point = handler.point;

            if (point != null || _selPlayer.tacticsHandler.point != null)
            {
                handler.FocusPoint(_selPlayer.tacticsHandler.point);
                _selPlayer.tacticsHandler.FocusPoint(point);
            }
        }

        isDataChanged = true;
        PlayerMovingEnd();
        // Both grids are resorted so their order follows the new points.
        grid.Sort();
        Oyuncular.current.grid.Sort();

        // Counts only drops that gave a point to a player who had none; swaps between assigned
        // players are not counted.
        if (oldPoint == null && _selPlayer.tacticsHandler.point != null)
        {
            playerChangeCount++;
            Debug.Log("Oyuncu değişti : " + playerChangeCount);
        }
    }

    /// <summary>
    /// Resets the drag state and hides the move icon on both screens; the selection and _selHandler
    /// stay as they are.
    /// </summary>
    public void PlayerMovingEnd()
    {
        _dragStart = false;
        moveIcon.Visible = false;
        Oyuncular.current.moveIcon.Visible = false;
    }

    private bool IsPlayerMovingInvalid(Player p)
    {
        // The move is blocked if the handler is locked, the card state is above 3, the player has
        // any disability, or his match object is among the team's exit players.
        return p.tacticsHandler.isLocked || 
               p.data.stats.cardState > 3 ||
               p.data.stats.disabilityState > 0 ||
               Game.myTeam.exitPlayers.Contains(p.obj);
    }

    private void Handler_MouseDown(object sender, MouseEventArgs e)
    {
        TacticsEditorHandler handler = (sender as BitControl).GetComponent<TacticsEditorHandler>();

        // A drag starts only from the handler's icon or label, and the matching grid row is then
        // selected as if it were pressed.
        if (handler.icon.IsControlHover || handler.label.IsControlHover)
        {
            _dragStart = true;
            _selHandler = handler;

            foreach (GridRow row in grid.rows)
            {
                if (row.data == _selHandler.player)
                {
                    Row_MouseDown(row.control, null);
                    break;
                }
            }
        }
    }

    private void Handler_MouseDrag(object sender, MouseDragEventArgs e)
    {
        TacticsEditorHandler handler = (sender as BitControl).GetComponent<TacticsEditorHandler>();
        // Only the handler pressed in Handler_MouseDown follows the mouse.
        if (_selHandler != handler) return;

        if (_dragStart)
        {
            // The handler follows the cursor. Points are hidden, and then the handler's own point
            // and the nearest point are made visible.
            handler.AbsCoord = control.Stage.GetMousePosition();

            TacticalPoint point = TacticsEditor.GetNearPoint(handler.Coord, handler.point);
            TacticsEditor.ShowPoints(false, handler.point);

            handler.point.Visible = true;
            point.Visible = true;
        }
    }

    private void Handler_MouseUp(object sender, MouseEventArgs e)
    {
        TacticsEditorHandler handler = (sender as BitControl).GetComponent<TacticsEditorHandler>();

        // Any handler release ends dragging and hides the points before the check for the pressed
        // handler.
        _dragStart = false;
        TacticsEditor.ShowPoints(false);

        if (_selHandler != handler)
        {
            return;
        }

        // The target is the point nearest where the handler was dropped; its parallel point and
        // the player count for its position feed the rules below.
        TacticalPoint point = TacticsEditor.GetNearPoint(handler.Coord);
        TacticalPoint parPoint = TacticsEditor.GetParallelPoint(point);

        TacticsEditorHandler nearHandler = point.handler;
        int count = TacticsEditor.GetPlayerCountAsPos(point.position, handler);

        // During a match a player who may not move, or a locked player's point, sends the handler
        // back, as on the grid path.
        if ((Game.startGame && IsPlayerMovingInvalid(handler.player)) || (nearHandler != null && nearHandler.isLocked))
        {
            // Snapping back means setting the handler's coordinate to its own point's coordinate
            // again.
            handler.Coord = handler.point.Coord;
            return;
        }

        // Dropping on another player's point is a swap: that handler takes this one's point here,
        // and this one takes the target below. The count rules are skipped because no position
        // gains a player.
        if (nearHandler != null && nearHandler != handler && handler.point != null)
        {
            nearHandler.FocusPoint(handler.point);
        }
        else
        {
            // A goalkeeper's handler cannot move to a free point.
            if (handler.point != null && handler.point.position == TacticPos.GK && nearHandler == null)
            {
                handler.Coord = handler.point.Coord;
                return;
            }
            //defence line;
            if (point.mainPosition == MainPos.D && parPoint.handler != null && parPoint.handler != handler)
            {
                // A defensive point is refused when another player holds its parallel point.
                handler.Coord = handler.point.Coord;
                return;
            }
            //position count;
            if (point.position == TacticPos.DC && count > 4)
            {
                // The handler snaps back when the target position is over its limit: a count above
                // 4 for DC, above 3 for MC, above 2 for FC, or above 0 for each wide position. For
                // example, a DC count of 5 is refused.
                handler.Coord = handler.point.Coord;
                return;
            }
            if (point.position == TacticPos.MC && count > 3)
            {
                handler.Coord = handler.point.Coord;
                return;
            }
            if (point.position == TacticPos.FC && count > 2)
            {
                handler.Coord = handler.point.Coord;
                return;
            }
            if (point.position == TacticPos.DL || point.position == TacticPos.DR)
            {
                if (count > 0)
                {
                    handler.Coord = handler.point.Coord;
                    return;
                }
            }
            if (point.position == TacticPos.ML || point.position == TacticPos.MR)
            {
                if (count > 0)
                {
                    handler.Coord = handler.point.Coord;
                    return;
                }
            }
            if (point.position == TacticPos.FL || point.position == TacticPos.FR)
            {
                if (count > 0)
                {
                    handler.Coord = handler.point.Coord;
                    return;
                }
            }

            // Frees the old point so it shows no holder once this handler moves on.
            if (handler.point != null)
                handler.point.handler = null;
        }

        _selHandler = null;

        // Takes the target point; both grids then resort, and the change is flagged for
        // ContinueMatch.
        handler.FocusPoint(point);
        grid.Sort();
        Oyuncular.current.grid.Sort();

        isDataChanged = true;
    }
}
