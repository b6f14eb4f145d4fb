/*
 * Holds the shared state of a tactics board in statics and registers the instance in `current`.
 * Awake builds twelve position zones and ten level zones from named sprites. It then turns every
 * control named "circle" into a TacticalPoint, whose id is its order of discovery and whose color,
 * positions and level come from the first zone that contains it. LoadPlayerHandlers needs Awake to
 * have run, because it uses `current` and areaControl. LoadSquad needs those handlers, because it
 * moves player.tacticsHandler onto formation points. The remaining static helpers convert between
 * editor and world coordinates and look up points, counts and colors.
 */
using UnityEngine;
using System.Collections.Generic;

using Bitverse.Unity.Gui;

public class TacticsEditor : MonoBehaviour {
    /// <summary>
    /// Set in Awake and read by LoadPlayerHandlers to reach handlerObject from static code.
    /// </summary>
    public static TacticsEditor current;

    public BitLabel testNumber;
    public Object handlerObject;

    // controls
    public static BitGroup control;
    public static BitGroup areaControl;

    /// <summary>
    /// These three lists are rebuilt on every Awake and shared through statics by every caller.
    /// </summary>
    public static List<TacticalZone> zones;
    public static List<TacticalPoint> points;
    public static List<LevelZone> levels;

    // position renderer in world point
    private static Vector2 _areaWorldPos;
    /// <summary>
    /// Taken once in Awake, so later moves of the area are not reflected in the conversions.
    /// </summary>
    private static Vector2 _areaGUIPos;

    void Awake() {
        current = this;
        // get controls
        control = GetComponent<BitGroup>();
        areaControl = Gui.GetControl(control, "area") as BitGroup;

        _areaWorldPos = new Vector2(50f, 32.5f);
        _areaGUIPos = new Vector2(areaControl.Position.x, areaControl.Position.y);

        zones = new List<TacticalZone>();
        // GK
        zones.Add(new TacticalZone(ZonesId.GK, MainPos.G, TacticPos.GK, control.GetControlInChildren<BitSprite>("zone GK")));
        // Defense
        zones.Add(new TacticalZone(ZonesId.DC, MainPos.D, TacticPos.DC, control.GetControlInChildren<BitSprite>("zone DC")));
        zones.Add(new TacticalZone(ZonesId.DL, MainPos.D, TacticPos.DL, control.GetControlInChildren<BitSprite>("zone DL")));
        zones.Add(new TacticalZone(ZonesId.DR, MainPos.D, TacticPos.DR, control.GetControlInChildren<BitSprite>("zone DR")));
        // Middle
        zones.Add(new TacticalZone(ZonesId.MC, MainPos.M, TacticPos.MC, control.GetControlInChildren<BitSprite>("zone MC")));
        zones.Add(new TacticalZone(ZonesId.ML, MainPos.M, TacticPos.ML, control.GetControlInChildren<BitSprite>("zone ML")));
        zones.Add(new TacticalZone(ZonesId.MR, MainPos.M, TacticPos.MR, control.GetControlInChildren<BitSprite>("zone MR")));
        zones.Add(new TacticalZone(ZonesId.DMC, MainPos.M, TacticPos.DMC, control.GetControlInChildren<BitSprite>("zone DMC")));
        zones.Add(new TacticalZone(ZonesId.AMC, MainPos.M, TacticPos.AMC, control.GetControlInChildren<BitSprite>("zone AMC")));
        // Forward
        zones.Add(new TacticalZone(ZonesId.FC, MainPos.F, TacticPos.FC, control.GetControlInChildren<BitSprite>("zone FC")));
        zones.Add(new TacticalZone(ZonesId.FL, MainPos.F, TacticPos.FL, control.GetControlInChildren<BitSprite>("zone FL")));
        zones.Add(new TacticalZone(ZonesId.FR, MainPos.F, TacticPos.FR, control.GetControlInChildren<BitSprite>("zone FR")));

        // load level zones
        levels = new List<LevelZone>();
        // The first argument follows registration order, and the second is the value copied into
        // point.level. D4 shares level 3 with D3.
        levels.Add(new LevelZone(0, 1, control.GetControlInChildren<BitSprite>("level D1")));
        levels.Add(new LevelZone(1, 2, control.GetControlInChildren<BitSprite>("level D2")));
        levels.Add(new LevelZone(2, 3, control.GetControlInChildren<BitSprite>("level D3")));
        levels.Add(new LevelZone(3, 3, control.GetControlInChildren<BitSprite>("level D4")));

        levels.Add(new LevelZone(4, 1, control.GetControlInChildren<BitSprite>("level M1")));
        levels.Add(new LevelZone(5, 2, control.GetControlInChildren<BitSprite>("level M2")));
        levels.Add(new LevelZone(6, 3, control.GetControlInChildren<BitSprite>("level M3")));
        levels.Add(new LevelZone(7, 4, control.GetControlInChildren<BitSprite>("level M4")));

        levels.Add(new LevelZone(8, 1, control.GetControlInChildren<BitSprite>("level F1")));
        levels.Add(new LevelZone(9, 2, control.GetControlInChildren<BitSprite>("level F2")));

        // find all points in the renderer
        points = new List<TacticalPoint>();
        List<BitControl> list = new List<BitControl>();
        // Points are taken in the order FindAllControls returns them, and that order becomes
        // point.id. The fixed indexes in LoadSquad depend on it.
        control.FindAllControls<BitControl>(list);
        foreach (BitControl item in list) {
            if (item.name == "circle") {
                TacticalPoint point = new TacticalPoint(item);
                point.id = points.Count;
                point.Visible = false;
                point.level = 0;
                point.control.Size = new Size(35, 35);
                // After resizing to 35x35, each point is shifted 2 pixels left.
                point.control.Location = new Point(point.control.Position.x - 2, point.control.Position.y);
                points.Add(point);

                // load point configuration
                for (int i = 0; i < zones.Count; i++) {
                    if (zones[i].InZone(point.Coord)) {
                        point.Color = zones[i].Color;
                        point.mainPosition = zones[i].mainPosition;
                        point.position = zones[i].position;
                        break;
                    }
                }

                // load point level
                for (int i = 0; i < levels.Count; i++) {
                    if (levels[i].InZone(point.Coord)) {
                        point.level = levels[i].level;
                        break;
                    }
                }
            }
        }
        testNumber.Visible = false;
    }

    /// <summary>
    /// Every player gets a new handler under areaControl with a fresh ID. Handlers start hidden
    /// until FocusPoint places them.
    /// </summary>
    public static void LoadPlayerHandlers(List<Player> players) {
        foreach (Player item in players) {
            item.tacticsHandler = (Instantiate(current.handlerObject) as GameObject).GetComponent<TacticsEditorHandler>();
            item.tacticsHandler.control.ID = System.Guid.NewGuid();
            item.tacticsHandler.control.Parent = areaControl;
            item.tacticsHandler.Initialize(item);
            item.tacticsHandler.Visible = false;
        }
    }

    /// <summary>
    /// Each formation lists eleven point indexes. A squad value outside these five cases leaves the
    /// list empty, so no players are placed.
    /// </summary>
    public static void LoadSquad(Squad squad) {
        List<Player> sourcePlayers = User.GetAcePlayers();
        List<Player> selectedPlayers = new List<Player>();
        List<TacticalPoint> neededPoints = new List<TacticalPoint>();
        if (squad == Squad.x_rand) {
            neededPoints.Add(points[12]);
            neededPoints.Add(points[33]);
            neededPoints.Add(points[39]);
            neededPoints.Add(points[25]);
            neededPoints.Add(points[15]);
            neededPoints.Add(points[38]);
            neededPoints.Add(points[17]);
            neededPoints.Add(points[51]);
            neededPoints.Add(points[47]);
            neededPoints.Add(points[21]);
            neededPoints.Add(points[8]);
        } else if (squad == Squad.x_4_4_2) {
            neededPoints.Add(points[12]);
            neededPoints.Add(points[33]);
            neededPoints.Add(points[39]);
            neededPoints.Add(points[25]);
            neededPoints.Add(points[15]);
            neededPoints.Add(points[38]);
            neededPoints.Add(points[17]);
            neededPoints.Add(points[51]);
            neededPoints.Add(points[21]);
            neededPoints.Add(points[4]);
            neededPoints.Add(points[49]);
        } else if (squad == Squad.x_4_3_3) {
            neededPoints.Add(points[12]);
            neededPoints.Add(points[33]);
            neededPoints.Add(points[39]);
            neededPoints.Add(points[25]);
            neededPoints.Add(points[15]);
            neededPoints.Add(points[27]);
            neededPoints.Add(points[37]);
            neededPoints.Add(points[10]);
            neededPoints.Add(points[26]);
            neededPoints.Add(points[8]);
            neededPoints.Add(points[40]);
        } else if (squad == Squad.x_3_5_2) {
            neededPoints.Add(points[12]);
            neededPoints.Add(points[30]);
            neededPoints.Add(points[6]);
            neededPoints.Add(points[19]);
            neededPoints.Add(points[52]);
            neededPoints.Add(points[27]);
            neededPoints.Add(points[32]);
            neededPoints.Add(points[53]);
            neededPoints.Add(points[10]);
            neededPoints.Add(points[4]);
            neededPoints.Add(points[49]);
        } else if (squad == Squad.x_3_4_3) {
            neededPoints.Add(points[12]);
            neededPoints.Add(points[30]);
            neededPoints.Add(points[6]);
            neededPoints.Add(points[19]);
            neededPoints.Add(points[27]);
            neededPoints.Add(points[17]);
            neededPoints.Add(points[51]);
            neededPoints.Add(points[10]);
            neededPoints.Add(points[26]);
            neededPoints.Add(points[8]);
            neededPoints.Add(points[40]);
        }

        // Points are filled in list order, so earlier points get first pick of the players. Each
        // chosen player's handler is moved onto the point, with its name and bar hidden.
        foreach (TacticalPoint point in neededPoints) {
            Player player = SelectPlayer(point, sourcePlayers, selectedPlayers);
            selectedPlayers.Add(player);
            player.tacticsHandler.FocusPoint(point);
            player.tacticsHandler.ShowName(false);
            player.tacticsHandler.ShowBar(false);
        }
    }

    /// <summary>
    /// Runs three passes over `source` in its own order, skipping players already in `destination`.
    /// The passes match, in turn, the exact tactical position in playPos, then the main position,
    /// then any free player. For example, for a DL point with A (mainPos D, playPos DC) ahead of B
    /// (playPos DL), B is chosen in the first pass. Null is returned only when every source player
    /// is taken.
    /// </summary>
    public static Player SelectPlayer(TacticalPoint point, List<Player> source, List<Player> destination) {
        // search by position
        foreach (Player item in source)
            if (!destination.Contains(item) && item.data.per.playPos.Contains(point.position))
                return item;

        // search by main position
        foreach (Player item in source)
            if (!destination.Contains(item) && item.data.per.mainPos == point.mainPosition)
                return item;

        // get the first free player
        foreach (Player item in source)
            if (!destination.Contains(item))
                return item;

        return null;
    }

    /// <summary>
    /// The axes are swapped and reversed from the anchor: editor y maps to world x at 100/385, and
    /// editor x maps to world y at 65/250. For example, (30, 15) gives (50, 32.5), and (280, 400)
    /// gives (-50, -32.5).
    /// </summary>
    public static Vector2 EditorToWorldPos(Vector2 pos) {
        float x = _areaWorldPos.x - (pos.y - 15f) * 100f / 385f;
        float y = _areaWorldPos.y - (pos.x - 30f) * 65 / 250f;
        return new Vector2(x, y);
    }

    /// <summary>
    /// Uses the inverse scales with the axes swapped back. The result is the GUI origin plus
    /// (scaled y distance + 20, scaled x distance − 10).
    /// </summary>
    public static Vector2 WorldToEditorPos(Vector2 pos) {
        float x = (Geom.XDistance(_areaWorldPos, pos) * 385f / 100f);
        float y = (Geom.YDistance(_areaWorldPos, pos) * 250f / 65f);
        return new Vector2(_areaGUIPos.x + y + 20f, _areaGUIPos.y + x - 10f);
    }

    // show or hide all the points except the exempt point
    public static void ShowPoints(bool value, TacticalPoint exempt = null) {
        foreach (TacticalPoint item in points)
            if (exempt != item)
                item.Visible = value;
    }

    /// <summary>
    /// A linear scan over Coord that skips `exempt`. If no point is closer than 9999, or every
    /// point is exempt, index 0 is returned.
    /// </summary>
    public static TacticalPoint GetNearPoint(Vector2 v, TacticalPoint exempt = null) {
        int index = 0;
        float distance = 9999f;
        for (int i = 0; i < points.Count; i++) {
            float dist = Vector2.Distance(v, points[i].Coord);
            if (distance > dist && exempt != points[i]) {
                index = i;
                distance = dist;
            }
        }
        return points[index];
    }

    /// <summary>
    /// Works the same as GetNearPoint, but compares against RealCoord with a 99999 starting
    /// distance.
    /// </summary>
    public static TacticalPoint GetNearPointAsRealCoord(Vector2 v, TacticalPoint exempt = null) {
        int index = 0;
        float distance = 99999f;
        for (int i = 0; i < points.Count; i++) {
            float dist = Vector2.Distance(v, points[i].RealCoord);
            if (distance > dist && exempt != points[i]) {
                index = i;
                distance = dist;
            }
        }
        return points[index];
    }

    /// <summary>
    /// Returns the first other point with the same main position whose Coord x distance is under 5.
    /// The order of `points` decides between several matches.
    /// </summary>
    public static TacticalPoint GetParallelPoint(TacticalPoint point) {
        foreach (TacticalPoint item in points)
            if (item != point && item.mainPosition == point.mainPosition && Geom.XDistance(item.Coord, point.Coord) < 5f)
                return item;
        return null;
    }

    /// <summary>
    /// Counts points at `pos` that hold a handler, leaving out the one held by `exempt`.
    /// </summary>
    public static int GetPlayerCountAsPos(TacticPos pos, TacticsEditorHandler exempt = null) {
        int number = 0;
        foreach (TacticalPoint item in points)
            if (item.handler != exempt && item.handler != null && item.position == pos)
                number++;
        return number;
    }

    /// <summary>
    /// The first zone with that tactical position supplies the color. Black is returned when none
    /// matches.
    /// </summary>
    public static Color GetPosColor(TacticPos position) {
        foreach (TacticalZone item in zones)
            if (item.position == position) {
                return item.Color;
            }
        return Color.black;
    }

    /// <summary>
    /// The first registered zone for the main position wins, so D yields DC's color.
    /// </summary>
    public static Color GetPosColor(MainPos position) {
        foreach (TacticalZone item in zones)
            if (item.mainPosition == position) {
                return item.Color;
            }
        return Color.black;
    }
}
