/*
 * Chooses a pass for the player given to the constructor. BuildPassData turns a team-mate into a
 * PassData holding a straight corridor, a through corridor ahead of the receiver and a forward
 * running lane. The four isPassing checks fail when a rival is found in one of them. GetPassTarget
 * sets the pass line behind own from team mentality and takes wing or middle candidates from
 * SelectPassDirection. It keeps the clear passes ahead of that line and outside the offside area,
 * then makes a weighted pick that can also choose no pass. GetTargetThroughPassing instead returns
 * the first player, in ArrangePlayers order, whose point ahead is clear inside the offside area.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//---------- 補助クラス
public class PassData
{
    /// <summary>
    /// BuildPassData fills the per-target corridors, lane and menaceRadius. The two pass getters
    /// set passType and passPoint, and GetPassTarget also sets passDistance and prob.
    /// </summary>
    public BasePlayer player;
    public PassType passType;
    public Vector2 passPoint;
    public Vector2 passDir;
    public Radar normalArea;        //!< 通常パスアングル
    public Radar throughArea;       //!< スルーパスアングル
    public Region runPath;         //!< ランニングレーン
    public float passDistance;
    public float menaceRadius;
    /// <summary>
    /// Selection weight, either the small or the big weight from GetPassTarget, set only on passes
    /// that survive its filters.
    /// </summary>
    public int prob;
    public PassData( BasePlayer Player ){ player = Player; }
}

//---------- コマンドクラス
public class PassingCommands
{
    /// <summary>
    /// Each GetPassTarget call resets this to a point behind own. Only its x is exposed through
    /// passLine, so it reflects the latest call.
    /// </summary>
    private Vector2 _passLine;
    private BasePlayer _own;

        // コンストラクタ
        public PassingCommands(BasePlayer player)
        {
            _own = player;
        }

        #region PROPERTYS
        public BasePlayer own { get { return _own; } }
        public BaseBall ball { get { return team.ball; } }
        public BaseTeam team { get { return _own.team; } }
        public GameSystem system { get { return team.system; } }
        public BaseTeam rivalTeam { get { return team.rivalTeam; } }
        public TeamVectors vector { get { return team.vector; } }
        public TeamZones zone { get { return team.zone; } }
        public TeamZones rivalZone { get { return team.rivalTeam.zone; } }
        public PlayerPositionData pd { get { return _own.pd; } }
        public float passLine { get { return _passLine.x; } }
        #endregion


    //------------------------------パスの条件取得

        //パスデータ補助的算出
        public void BuildPassData(ref PassData data)
        {
            BasePlayer target = data.player;
            float dist = own.Distance(target);

            //通常パス
            Vector2 dir = Geom.Normalize( target.position2d - own.position2d );
            // The straight corridor starts 1.2 ahead of own toward the target and ends 1.5 past
            // the target along the same direction.
            Vector2 eye = own.position2d + dir * 1.2f;
            Vector2 pt = target.position2d + dir * 1.5f;
            // The far width is 0.35 of the distance, with bounds 3.5 and 10 handed to ApplyLimit;
            // a 20-unit pass gives 7.
            float tw = dist * 3.5f/ 10f;
            Geom.ApplyLimit( ref tw, 3.5f, 10f );
            // Radius for the crowding check in GetPassTarget: 15% of the target's goalXDist with
            // bounds 3 and 15, so 40 gives 6.
            data.menaceRadius = target.pd.goalXDist * 15f / 100f;
            Geom.ApplyLimit( ref data.menaceRadius, 3f, 15f );
            data.normalArea.eyeWidth = 2f;
            data.normalArea.targetWidth = tw;
            data.normalArea.eyePoint = eye;
            data.normalArea.targetPoint = pt;

            //前ゾーンランニング
            data.runPath.width = 5f;
            data.runPath.start = target.position2d;
            data.runPath.stop = target.position2d + vector.front * 15f;
            // The lane runs 15 forward from the target and is 5 wide. It moves one vector.left or
            // vector.right step when Geom.PointDirection places the target on that side of own,
            // and otherwise stays on the target.
            GD pos = Geom.PointDirection( own.position2d, target.position2d, vector.front, 6f );
            if (Geom.isLeftDirection( pos ) == true)
            {
                data.runPath.start += vector.left;
                data.runPath.stop += vector.left;
            }
            else if (Geom.isRightDirection( pos ) == true)
            {
                data.runPath.start += vector.right;
                data.runPath.stop += vector.right;
            }
            
            //スルーパス
            float leadDistance = dist * 5f/ 15f;
            Geom.ApplyLimit( ref leadDistance, 5f, 12f );
            pt = target.position2d + vector.front * leadDistance;
            dir = Geom.Normalize( pt - own.position2d );
            eye = own.position2d + dir * 1.2f;
            data.throughArea.eyeWidth = 2f;
            data.throughArea.targetWidth = tw;
            data.throughArea.eyePoint = eye;
            data.throughArea.targetPoint = pt;
        }

        //全パスデータ取得
        public List<PassData> GetAllPassData(Vector2 arrangeRef)
        {
            List<PassData> list = new List<PassData>();

            //必要情報のまとめ
            List<BasePlayer> sames = team.ArrangePlayers(arrangeRef, own);
            foreach (BasePlayer target in sames)
            {
                PassData data = new PassData(target);
                BuildPassData(ref data);
                list.Add(data);
            }

            return list;
        }

        public bool isNormalPassing(PassData data)
        {
            // Each rival is tested as a radius-1 circle against the corridor corners. The first
            // hit returns false, and a team with no rivals gives true.
            Vector2[] area = data.normalArea.corners;
            foreach (BasePlayer target in team.rivals)
            {
                Vector2 tpos = target.position2d;
                if (Geom.CircleInPolygon(tpos, 1f, area) == true)
                {
                    return false;
                }
            }
            return true;
        }

        public bool isNormalLongPassing(PassData data)
        {
            // Short corridors never qualify; the 6 and 10 offsets used for the middle section add
            // up to this 16 minimum.
            if (data.normalArea.length < 16f)
            {
                return false;
            }

            Region near;
            near.width = data.normalArea.targetWidth;
            near.start = data.normalArea.eyePoint + data.normalArea.direction * 6f;
            near.stop = data.normalArea.targetPoint - data.normalArea.direction * 10f;

            Vector2[] areaNear = near.corners;
            Vector2[] areaLong = data.normalArea.corners;
            foreach (BasePlayer target in team.rivals)
            {
                Vector2 tpos = target.position2d;
                // A rival blocks only when it is inside the whole corridor but outside the middle
                // section, so rivals in that middle stretch are tolerated.
                if ((Geom.CircleInPolygon(tpos, 1f, areaNear) == false) &&
                    (Geom.CircleInPolygon(tpos, 1f, areaLong) == true))
                {
                    return false;
                }
            }
            return true;
        }

        public bool isThroughPassing(PassData data)
        {
            Vector2[] runArea = data.runPath.corners;
            Vector2[] area = data.throughArea.corners;
            Vector2 tp = data.throughArea.targetPoint;
            // Clearance around the through target is half its width plus one, so a width of 7
            // gives 4.5.
            float td = data.throughArea.targetWidth * 0.5f + 1f;

            foreach (BasePlayer target in team.rivals)
            {
                Vector2 rp = target.position2d;
                // Any one of three tests blocks the pass: the rival is too close to the target
                // point, inside the running lane, or inside the through corridor.
                if ((Vector2.Distance(rp, tp) < td) ||
                    (Geom.CircleInPolygon(rp, 1f, runArea) == true) ||
                    (Geom.CircleInPolygon(rp, 1f, area) == true))
                {
                    return false;
                }
            }
            return true;
        }

        public bool isThroughLongPassing(PassData data)
        {
            if (data.throughArea.length < 16f)
            {
                return false;
            }

            Region near;
            near.width = data.throughArea.targetWidth;
            near.start = data.throughArea.eyePoint + data.throughArea.direction * 6f;
            near.stop = data.throughArea.targetPoint - data.throughArea.direction * 10f;

            Vector2[] runArea = data.runPath.corners;
            Vector2[] areaLong = data.throughArea.corners;
            Vector2[] areaNear = near.corners;
            Vector2 tp = data.throughArea.targetPoint;
            float td = data.throughArea.targetWidth * 0.5f + 1f;
            foreach (BasePlayer target in team.rivals)
            {
                Vector2 rp = target.position2d;
                // This matches isThroughPassing, except that rivals in the corridor's middle
                // section are ignored; the target clearance and the running lane still block.
                if ((Vector2.Distance(rp, tp) < td) ||
                    (Geom.CircleInPolygon(rp, 1f, runArea) == true) ||
                    ((Geom.CircleInPolygon(rp, 1f, areaNear) == false) &&
                     (Geom.CircleInPolygon(rp, 1f, areaLong) == true)))
                {
                    return false;
                }
            }
            return true;
        }

    //------------------------------パスの選択

        //パス方向の決定
        public PassDir SelectPassDirection(out List<PassData> passList)
        {
            passList = new List<PassData>();

            //確率配列の取得
            int left = 10;
            int right = 10;
            int offset = Math.Abs(team.tactics.passDirection);
            if (team.tactics.passDirection > 0)
            {
                left += offset * 2;
                right -= offset;
            }
            else if (team.tactics.passDirection < 0)
            {
                left -= offset;
                right += offset * 2;
            }

            List<int> probs = new List<int>();
            probs.Add(left);
            probs.Add(right);

            // Index 0 from CalcProbability picks players whose wing is not middle, and any other
            // index picks middle players. Own and the goalkeeper are left out in both cases.
            int sel = Geom.CalcProbability(probs);
            if (sel == 0)
            {
                foreach (BasePlayer target in team.friends)
                {
                    if ((target != own) && (target != team.goalkeeper) && (target.tactic.wing != Wings.middle))
                    {
                        PassData data = new PassData(target);
                        BuildPassData(ref data);
                        passList.Add(data);
                    }
                }
                return PassDir.wings;
            }
            else
            {
                foreach (BasePlayer target in team.friends)
                {
                    if ((target != own) && (target != team.goalkeeper) && (target.tactic.wing == Wings.middle))
                    {
                        PassData data = new PassData(target);
                        BuildPassData(ref data);
                        passList.Add(data);
                    }
                }
                return PassDir.centre;
            }
        }

        //パス相手を選択し取得
        public bool GetPassTarget(out PassData outData)
        {
            outData = null;

            //指定ビジョン座標を算出
            float mentality = 20f;
            // The weight starts at 20 and drops by 4 per positive mentality step or rises by 4 per
            // negative step, so mentality 2 gives 12.
            int offset = Math.Abs(team.tactics.mentality);
            if (team.tactics.mentality > 0)
            {
                mentality -= offset * 4;
            }
            else if (team.tactics.mentality < 0)
            {
                mentality += offset * 4;
            }
            float distG = Geom.XDistance( own.position2d, rivalZone.goalCentre );
            // The pass line sits behind own by that percentage of the x distance to the rival goal
            // centre. For example, 50 at 12% puts it 6 back along vector.back.
            float dist = distG * mentality / 100f;
            _passLine = own.position2d + vector.back * dist;

            //1.選択方向のパス相手のリストを取得
            List<PassData> sames;
            SelectPassDirection(out sames);
            if (sames.Count < 1)
            {
                return false;
            }

            //2.選択方向の対象プレーヤーに対し、パス可能な対象を抽出
            // パス方向を優先する前提で確率を算出
            int big = 10;
            int small = 10;
            int nosel = 10;
            offset = Math.Abs(team.tactics.passDistance);
            if (team.tactics.passDistance > 0)
            {
                big += offset * 2;
                small -= offset;
            }
            else if (team.tactics.passDistance < 0)
            {
                small += offset * 2;
                big -= offset;
            }

            List<int> probs = new List<int>();
            List<PassData> used = new List<PassData>();
            foreach (PassData data in sames)
            {
                BasePlayer target = data.player;
                Wings targetWing = target.tactic.wing;
                bool isSelect = false;

                //低ラインへのパスは排除
                GD scan = Geom.PointDirection( target.position2d, _passLine, vector.front, 0f );
                // Targets with areaLevel above 5 and any rival inside menaceRadius are dropped. So
                // are passes between two different wings when neither player is in the middle.
                if ((target.pd.areaLevel > 5) &&
                    (team.ScanRivals(target.position2d, data.menaceRadius) == true))
                {
                    isSelect = false;
                }
                else if ((own.tactic.wing != Wings.middle) && (targetWing != Wings.middle) && (own.tactic.wing != targetWing))
                {
                    isSelect = false;
                }
                else if (isNormalPassing(data) == true)
                {
                    data.passPoint = target.position2d;
                    data.passType = PassType.normal;
                    data.passDistance = own.Distance(data.passPoint);
                    isSelect = true;
                }
                else if (isNormalLongPassing(data) == true)
                {
                    data.passPoint = target.position2d;
                    data.passType = PassType.normalLong;
                    data.passDistance = own.Distance(data.passPoint);
                    isSelect = true;
                }

                // Survivors also need more than 6 units of distance, must lie ahead of the pass
                // line and must be outside the offside area. Under 22 units they take the small
                // weight, otherwise the big one.
                if ((isSelect == true) && 
                    (data.passDistance > 6f) &&
                    (Geom.isFrontDirection( scan ) == true) &&
                    (system.offsideArea.Contains( target.position2d ) == false))
                {
                    if (data.passDistance < 22f)
                    {
                        data.prob = small;  // 近距離
                    }
                    else
                    {
                        data.prob = big;    // 長距離
                    }
                    used.Add(data);
                    // used and probs grow together, so an index from CalcProbability maps straight
                    // into used.
                    probs.Add(data.prob);
                }
            }

            //3.抽出リストから一人を選択し、優先順位にしたがってパスを出す
            if (used.Count < 1)
            {
                return false;
            }

            // nosel is appended last, so its index equals used.Count. With two short passes at
            // weight 10 the list is [10, 10, 10], and drawing the last entry returns false.
            probs.Add(nosel);
            int selId = Geom.CalcProbability(probs);
            if (selId == probs.Count - 1)
            {
                return false;
            }

            //4.パスの種類を求める
            // PassType:NORMAL
            //         :NORMAL_LONG

            // 通常パスターゲット
            outData = used[selId];
            return true;
        }

        //スルーパスターゲットを取得
        public bool GetTargetThroughPassing(out PassData outData)
        {
            //1.敵ゴールに近いプレーヤーから順に文脈をあたる
            List<BasePlayer> targetList = team.ArrangePlayers(rivalZone.goalCentre, own);
            // Threshold for the first skip rule: 2 normally, 3 when passDirection is negative.
            int level = 2;
            if (team.tactics.passDirection < 0)
            {   // 直パスの場合はエリアレベルを３に下げる
                level = 3;
            }

            Radar area;
            area.eyeWidth = 2f;
            area.targetWidth = 4f;
            area.eyePoint = own.position2d;
            // Box from 2 ahead of own to 12 behind, 10 wide; any target inside it is skipped.
            Region scan = new Region( own.position2d + vector.front * 2f, own.position2d + vector.back * 12f, 10f );
            foreach (BasePlayer target in targetList)
            {
                //自分の現在位置より低い場合は除外
                //センター系から上がってきたボールをWINGSに戻す場合は除外
                if ((pd.areaLevel < level) &&
                    (pd.wing == Wings.NULL) &&
                    (target.pd.wing != Wings.NULL))
                {
                    continue;
                }
                //WINGSから上がってきたボールをセンター系に戻す場合、同じWINGSレベルであれば横パスならヨシ
                else if ((pd.areaLevel < 3) &&
                         (pd.wing != Wings.NULL) &&
                         (target.pd.wing != Wings.NULL) &&
                         (pd.wing != target.pd.wing))
                {
                    continue;
                }

                //すでに自分よりゴールエリアに近い場合は除外
                if (scan.Contains(target.position2d) == true)
                {
                    continue;
                }

                //スルーパスアングルの算出
                area.targetPoint = target.position2d + vector.front * 10f;
                Geom.ApplyLimit( ref area.targetPoint, 40f, 32f );

                //条件を深く満たしているプレーヤであれば選出
                // スルーパスエリアがオフサイドエリアに在ること
                // ターゲットとなるプレーヤ及びスルーパスエリアが敵と接触しないこと
                if ((system.offsideArea.Contains(area.targetPoint) == true) &&
                    (system.offsideArea.Contains(target.position2d) == false) &&
                    (team.ScanRivals(area.targetPoint, 4f) == false) &&
                    (team.ScanRivals(area) == false) )
                {
                    // outData is built without BuildPassData, so only throughArea, passType and
                    // passPoint are filled. area is a struct and is copied in as a value.
                    outData = new PassData( target );
                    outData.throughArea = area;
                    outData.passType = PassType.through;
                    outData.passPoint = area.targetPoint;
                    return true;
                }
            }

            outData = null;
            return false;
        }
}
