// Stand-in of the Unity player's scenes: the match scene `game` (loaded additively over the menu
// scene, stadium and pitch) and the player prefabs that the menu scene's Taktik uses too.
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public static partial class Scenes
{
	const float HalfLength = 55f, HalfWidth = 32.5f, Post = 3.8f, Bar = 2.4f, BoxDepth = 16.5f, SpotDist = 11f;

	static void GameScene()
	{
		var gl = K.Add<GameLoader>("GameLoader");
		var rig = K.Add<CameraController>("camera", gl);
		var eye = K.Add<Camera>("eye", rig);
		eye.enabled = false;
		K.Add<JQ>("JQ");

		var sg = gl.stageGame = K.NewStage("game stage");
		var ss = gl.stageSettings = K.NewStage("settings stage", false);
		var sr = gl.stageReplay = K.NewStage("replay stage", false);

		var gc = K.Add<GameController>("GameController");
		var viewer = gc.gameObject.AddComponent<ViewerController>();
		gc.gameObject.AddComponent<AudioSource>();
		// K.Clip gives a new AudioClip that holds only its name and no sound data, unlike the
		// recorded clips the player's scene holds, so every clip assigned here is empty.
		gc.longWhistle = K.Clip("long whistle");
		gc.shortWhistle = K.Clip("short whistle");
		viewer.background = K.Clip("background");
		viewer.cheer = K.Clip("cheer");
		viewer.homeGoal = K.Clip("home goal");
		viewer.awayGoal = K.Clip("away goal");
		viewer.effectiveAttack = K.Clip("effective attack");
		viewer.effectiveShot = K.Clip("effective shot");
		viewer.reaction = K.Clip("reaction");
		viewer.winner = K.Clip("winner");

		var ctl = K.Go("controllers");
		ctl.AddComponent<UIController>();
		ctl.AddComponent<UIController2>();
		ctl.AddComponent<KeyboardController>();
		K.Add<PositionIndicatorController>("position indicator");
		var shot = K.Add<ShotBar>("shot bar");
		shot.bar = K.Add<GUITexture>("shot bar value", shot);
		shot.frame = K.Add<GUITexture>("shot bar frame", shot);
		shot.bar.pixelInset = shot.frame.pixelInset = new Rect(-32, 0, 64, 64);
		gc.playerLabel1 = K.Add<GUIText>("player label 1");
		gc.playerLabel2 = K.Add<GUIText>("player label 2");
		gl.infoText = K.Add<GUIText>("info text");

		GameStage(sg, gc);
		SettingsStage(ss);
		ReplayStage(sr);
		MobileControls(sg);

		var scene = gl.sceneObjecs = K.Go("scene objects");
		var help = gl.helperObjecs = K.Go("helper objects");
		Ball(gl, scene);
		Goals(gl, scene);
		gl.Light_3d = K.Add<Light>("light 3d", scene);
		gl.Light_2d_1 = K.Add<Light>("light 2d 1", scene);
		gl.Light_2d_2 = K.Add<Light>("light 2d 2", scene);
		gc.offsideLine = K.Go("offside line", help.transform, 0, 0.02f, 0).transform;
		K.Rend(gc.offsideLine.gameObject).enabled = false;
		gc.playerPointer1 = K.Rend(K.Go("pointer 1", help));
		gc.playerPointer2 = K.Rend(K.Go("pointer 2", help));
		gc.playerPointer1.enabled = gc.playerPointer2.enabled = false;
		gl.fallPoint1 = K.Go("fall point 1", help).transform;
		gl.fallPoint2 = K.Go("fall point 2", help).transform;
		K.Rend(gl.fallPoint1.gameObject).enabled = false;
		K.Rend(gl.fallPoint2.gameObject).enabled = false;
		gl.testPoint = K.Go("test point", help).transform;
		K.Rend(K.Add<TargetPointer>("target pointer", help).gameObject);
		gl.lines = new LineRenderer[4];
		for (int i = 0; i < gl.lines.Length; i++) (gl.lines[i] = K.Add<LineRenderer>("line " + i, help)).enabled = false;
		Zones(gl, help);

		gl.playerPref2d = PlayerPrefab(false, false);
		gl.playerPref1 = PlayerPrefab(true, true);
		gl.playerPref2 = PlayerPrefab(true, false);
		gl.heads = new List<GameObject>();
		for (int i = 0; i < 5; i++)
		{
			var head = K.Go("head " + i);
			K.Rend(head);
			EngineHost.MakePrefab(head);
			gl.heads.Add(head);
		}
		gl.skins = new List<Texture2D>();
		// K.Tex makes each skin a blank 1 by 1 Texture2D with only its name set, where the
		// player's scene holds painted skin art; the ball, grass and hair textures below are made
		// the same way.
		for (int i = 0; i < 5; i++) gl.skins.Add(K.Tex("skin " + i));
		var shadow = K.Add<FootShadow>("foot shadow");
		K.Rend(shadow.gameObject);
		EngineHost.MakePrefab(shadow.gameObject);
		gl.footShadowPref = shadow.gameObject;
		gl.ballSkins = new[] { K.Tex("ball 0"), K.Tex("ball 1") };
		gl.grassSkins = new[] { K.Tex("grass 0"), K.Tex("grass 1") };
		gl.hairHome = K.Tex("hair home");
		gl.hairAway = K.Tex("hair away");
		gl.netMaterial = K.Mat("net");
		gl.torque = new Vector3(0, 0, 0);
	}

	static void GameStage(BitStage sg, GameController gc)
	{
		var top = K.Screen<OyunUstMenu>(sg, "ust menu", 0, 0, 960, 60);
		top.btn_ayarlar = K.Btn(top, "btn_ayarlar", "AYARLAR", 10, 10, 110, 40);
		top.btn_tekrar = K.Btn(top, "btn_tekrar", "TEKRAR", 130, 10, 110, 40);
		gc.homeTeamName = K.Lbl(top, "homeTeamName", "", 300, 10, 120, 30);
		gc.score = K.Lbl(top, "score", "", 430, 10, 100, 30);
		gc.awayTeamName = K.Lbl(top, "awayTeamName", "", 540, 10, 120, 30);
		gc.time = K.Lbl(top, "time", "", 680, 10, 80, 30);
		gc.region = K.Lbl(top, "region", "", 780, 10, 80, 30);
		top.lbl_kazanim = K.Lbl(top, "lbl_kazanim", "", 870, 10, 80, 30);
		top.labelFade = top.lbl_kazanim.gameObject.AddComponent<FadeControl>();

		K.Screen<OyunAltMenu>(sg, "alt menu", 0, 590, 960, 50);
		K.Screen<EventMenu>(sg, "event menu", 0, 540, 960, 50);

		var ev = K.Ctl<BitGroup>(sg, "event", null, 180, 200, 600, 160);
		ev.Visible = false;
		var ec = ev.gameObject.AddComponent<EventController>();
		K.Lbl(ev, "_name", "", 80, 10, 500, 40);
		K.Lbl(ev, "_info", "", 80, 60, 500, 30);
		K.Pic(ev, "_icon", 10, 10, 60, 60);
		K.Lbl(ev, "_player", "", 80, 100, 500, 30);
		ec.goalAnim = K.Ctl<BitSprite>(ev, "goalAnim", null, 0, 0, 600, 160);
		ec.replayAnim = K.Ctl<BitSprite>(sg, "replayAnim", null, 860, 540, 80, 40);
		ec.icons = K.Texs("ycard", "rcard", "yrcard", "whistle", "corner", "offside", "icon_ball", "icon_uniform");

		var ms = K.Screen<MacSonu>(sg, "mac sonu", 80, 40, 800, 560);
		K.Lbl(ms, "mac_durum", "", 0, 0, 400, 36);
		K.Lbl(ms, "menu_title", "", 400, 0, 400, 36);
		var next = K.Btn(ms, "btn next", "", 640, 510, 160, 44);
		K.Lbl(next, "text", "", 0, 0, 160, 44);
		K.Btn(ms, "btn sum", "ÖZET", 470, 510, 160, 44);
		K.Btn(ms, "btn_ozet", "ÖZET", 0, 40, 120, 32);
		K.Btn(ms, "btn_macIst", "MAÇ İST.", 130, 40, 120, 32);
		K.Btn(ms, "btn_oyuncuIst", "OYUNCU İST.", 260, 40, 120, 32);
		K.Btn(ms, "btn_taktik", "TAKTİK", 390, 40, 120, 32);
		var tabs = ms.tabControl = K.Ctl<BitTabbedPane2>(ms, "tabControl", null, 0, 80, 800, 420);
		MatchStats(K.Ctl<BitGroup>(tabs, "Tab1", null, 0, 0, 800, 420));
		PlayerAnalysis(K.Ctl<BitGroup>(tabs, "Tab2", null, 0, 0, 800, 420));
	}

	static void MatchStats(Component tab)
	{
		var mi = K.Screen<MacIst>(tab, "mac ist", 0, 0, 800, 420);
		K.Pic(mi, "takim1_logo", 10, 0, 48, 48);
		K.Lbl(mi, "takim1_ad", "", 60, 10, 200, 30);
		K.Lbl(mi, "mac_skor", "", 350, 0, 100, 30);
		K.Lbl(mi, "mac_dakika", "", 350, 30, 100, 20);
		K.Pic(mi, "takim2_logo", 742, 0, 48, 48);
		K.Lbl(mi, "takim2_ad", "", 540, 10, 200, 30);
		mi.grid_t1_goals = K.Grid(mi, "grid_t1_goals", 0, 60, 200, 150, null, "key", "value");
		mi.grid_t2_goals = K.Grid(mi, "grid_t2_goals", 600, 60, 200, 150, null, "key", "value");
		mi.grid_mac_ist = K.Grid(mi, "grid_mac_ist", 210, 60, 380, 360, null, "value1", "key", "value2");
	}

	static void PlayerAnalysis(Component tab)
	{
		var oa = K.Screen<OyuncuAnaliz>(tab, "oyuncu analiz", 0, 0, 800, 420);
		K.Pic(oa, "takim_logo", 0, 0, 32, 32);
		K.Lbl(oa, "takim_ad", "", 40, 0, 200, 30);
		oa.grid_players = K.Grid(oa, "grid_players", 0, 36, 470, 380, null, "*in", "*out", "adi", "asist", "top_calma", "top_kaybi", "faul",
			"mevki", "*mevki_renk", "*gol1", "*gol2", "*gol3", "*s_kart", "*k_kart", "*sakatlik", "sut", "pas");
		var pane = K.Ctl<BitTabbedPane2>(oa, "TabbedPane1", null, 480, 0, 320, 420);
		var t1 = K.Ctl<BitGroup>(pane, "Tab1", null, 0, 0, 320, 420);
		K.Lbl(t1, "sel_ad", "", 0, 0, 320, 24);
		K.Lbl(t1, "sel_skor", "", 0, 26, 60, 30);
		K.Pic(t1, "sel_star", 70, 26, 30, 30);
		oa.grid1_info = K.Grid(t1, "grid1_info", 0, 60, 320, 100, null, "key", "value");
		oa.grid2_info = K.Grid(t1, "grid2_info", 0, 170, 320, 130, null, "key", "value");
		var t2 = K.Ctl<BitGroup>(pane, "Tab2", null, 0, 0, 320, 420);
		K.Btn(oa, "btn_puan", "PUAN", 480, 310, 100, 30);
		K.Btn(oa, "btn_pozisyon", "POZİSYON", 590, 310, 100, 30);
		K.Btn(oa, "btn_kosu", "KOŞU", 700, 310, 100, 30);
		string[] tg = { "tgl_goller", "tgl_sutlar", "tgl_topla", "tgl_ofansif", "tgl_defansif" };
		for (int i = 0; i < tg.Length; i++) K.Ctl<BitToggle>(oa, tg[i], tg[i], 480 + (i % 3) * 105, 350 + (i / 3) * 30, 100, 26);
		var area = oa.markerArea = K.Ctl<BitGroup>(t2, "markerArea", null, 0, 0, 320, 420);
		K.Ctl<BitGroup>(area, "canvas", null, 0, 0, 320, 420);
		oa.player = PositionMarker(area, "player");
		var pm = PositionMarker(null, "position marker");
		EngineHost.MakePrefab(pm.gameObject);
		oa.playerPositionMarkerPreff = pm.gameObject;
		var sm = K.Ctl<BitGroup>(null, "score marker", null, 0, 0, 40, 40);
		sm.gameObject.AddComponent<PlayerScoreMarker>();
		K.Pic(sm, "marker", 8, 0, 24, 24);
		K.Lbl(sm, "name", "", 0, 24, 40, 12);
		K.Lbl(sm, "score", "", 8, 4, 24, 16);
		K.Pic(sm, "star", 0, 36, 30, 4);
		EngineHost.MakePrefab(sm.gameObject);
		oa.playerScoreMarkerPreff = sm.gameObject;
		oa.posIcon = K.Tex("pos icon");
		oa.dribbleBrush = K.Tex("dribble brush");
		oa.defenceBrush = K.Tex("defence brush");
		oa.offenceBrush = K.Tex("offence brush");
	}

	static PlayerPositionMarker PositionMarker(Component parent, string name)
	{
		var g = K.Ctl<BitGroup>(parent, name, null, 0, 0, 24, 40);
		var m = g.gameObject.AddComponent<PlayerPositionMarker>();
		K.Pic(g, "_icon", 4, 0, 16, 16);
		K.Lbl(g, "_name", "", 0, 16, 80, 12);
		K.Lbl(g, "_minutes", "", 0, 28, 40, 12);
		m.iconGoal = K.Tex("goal");
		m.iconShot = K.Tex("shot");
		return m;
	}

	static void SettingsStage(BitStage ss)
	{
		var fade = K.Pic(ss, "fade", 0, 0, 960, 640).gameObject.AddComponent<FadeControl>();
		var window = K.Ctl<BitWindow>(ss, "window", null, 280, 100, 400, 440);
		var m = window.gameObject.AddComponent<OyunAyarlarMenu>();
		m.fade = fade;
		m.window = window;
		var p = m.panel = K.Ctl<BitGroup>(window, "panel", null, 0, 0, 400, 440);
		m.btn_taktik = K.Btn(p, "btn_taktik", "TAKTİK", 50, 20, 300, 44);
		m.btn_pozisyonlar = K.Btn(p, "btn_pozisyonlar", "POZİSYONLAR", 50, 74, 300, 44);
		K.Lbl(p, "set1_title", "KONTROL", 50, 140, 120, 40);
		m.btn_b1 = K.Btn(p, "btn_b1", "<", 180, 140, 40, 40);
		m.set1_value = K.Pic(p, "set1_value", 230, 140, 80, 40);
		m.btn_n1 = K.Btn(p, "btn_n1", ">", 320, 140, 40, 40);
		K.Lbl(p, "set2_title", "KAMERA", 50, 200, 120, 40);
		m.btn_b2 = K.Btn(p, "btn_b2", "<", 180, 200, 40, 40);
		m.set2_value = K.Pic(p, "set2_value", 230, 200, 80, 40);
		m.btn_n2 = K.Btn(p, "btn_n2", ">", 320, 200, 40, 40);
		m.btn_devam = K.Btn(p, "btn_devam", "DEVAM", 50, 300, 300, 44);
		m.btn_exit = K.Btn(p, "btn_exit", "ÇIKIŞ", 50, 360, 300, 44);
		m.img_bende = K.Tex("bende");
		m.img_oyuncularda = K.Tex("oyuncularda");
		m.img_kamera_yan = K.Tex("kamera yan");
		m.img_kamera_genis = K.Tex("kamera genis");
		m.img_kamera_tepe = K.Tex("kamera tepe");
	}

	static void ReplayStage(BitStage sr)
	{
		var rm = K.Screen<ReplayMenu>(sr, "replay menu", 0, 560, 960, 80);
		K.Btn(rm, "btn_backPos", "<", 20, 20, 60, 40);
		K.Lbl(rm, "pos_name", "", 100, 20, 600, 40);
		K.Btn(rm, "btn_nextPos", ">", 720, 20, 60, 40);
		K.Btn(rm, "btn_cancel", "KAPAT", 820, 20, 120, 40);
		var pm = K.Screen<PositionsMenu>(sr, "positions menu", 280, 200, 400, 200);
		pm.btn_startReplay = K.Btn(pm, "btn_startReplay", "TEKRARI BAŞLAT", 50, 40, 300, 44);
		pm.btn_close = K.Btn(pm, "btn_close", "KAPAT", 50, 110, 300, 44);
	}

	static void MobileControls(BitStage sg)
	{
		K.Ctl<BitGroup>(sg, "joystick", null, 20, 440, 180, 180).gameObject.AddComponent<Joystick>();
		var pad = K.Ctl<BitGroup>(sg, "touch pad", null, 640, 440, 300, 180);
		pad.gameObject.AddComponent<TouchPadController>();
		string[] keys = { "btn_pass", "btn_through", "btn_shot", "btn_sprint", "btn_press", "btn_select", "btn_dash" };
		string[] texts = { "PAS", "ARA PAS", "ŞUT", "DEPAR", "PRES", "SEÇ", "KAYMA" };
		for (int i = 0; i < keys.Length; i++) K.Btn(pad, keys[i], texts[i], (i % 4) * 75, (i / 4) * 90, 70, 80);
	}

	static void Ball(GameLoader gl, GameObject scene)
	{
		var go = K.Go("ball", scene.transform, 0, 0.22f, 0);
		var b = gl.ball = go.AddComponent<BaseBall>();
		b.mRigidbody = go.AddComponent<Rigidbody>();
		b.mCollider = go.AddComponent<SphereCollider>();
		b.mCollider2 = go.AddComponent<SphereCollider>();
		go.AddComponent<AudioSource>();
		b.skin = K.Go("skin", go.transform, 0, 0, 0).transform;
		K.Rend(b.skin.gameObject);
		b.shadow = K.Go("ball shadow", go.transform, 0, -0.2f, 0).transform;
		b.glowObj = K.Add<ParticleSystem>("glow", go);
		b.shots = new[] { K.Clip("shot 0"), K.Clip("shot 1"), K.Clip("shot 2") };
		b.pole = K.Clip("pole");
		b.panel = K.Clip("panel");
	}

	// Goal frames on both goal lines: posts "d 1"/"d 2" at ±3.8, bar "d 3" at 2.4, and the nets.
	static void Goals(GameLoader gl, GameObject scene)
	{
		gl.nets = new Cloth[2];
		for (int s = 0; s < 2; s++)
		{
			float x = s == 0 ? -HalfLength : HalfLength;
			float o = s == 0 ? -1f : 1f;
			var goal = K.Go("goal " + (s + 1), scene.transform, x, 0, 0);
			Box(goal, "d 1", 0, Bar / 2, Post, 0.12f, Bar, 0.12f);
			Box(goal, "d 2", 0, Bar / 2, -Post, 0.12f, Bar, 0.12f);
			Box(goal, "d 3", 0, Bar, 0, 0.12f, 0.12f, 2 * Post);
			gl.nets[s] = K.Go("net", goal.transform, 0, 0, 0).AddComponent<Cloth>();
			// The net's back, sides and roof stop the ball behind the goal line
			// (thick, so that a fast ball cannot pass through them in one frame).
			Box(gl.nets[s].gameObject, "back", o * 3f, Bar / 2, 0, 2f, Bar + 2f, 2 * Post + 2f);
			Box(gl.nets[s].gameObject, "side", o, Bar / 2, Post + 0.6f, 2f, Bar, 1f);
			Box(gl.nets[s].gameObject, "side", o, Bar / 2, -Post - 0.6f, 2f, Bar, 1f);
			Box(gl.nets[s].gameObject, "roof", o, Bar + 0.6f, 0, 2f, 1f, 2 * Post);
		}
	}

	// A collider box of size (w, h, d) centred at (x, y, z) under parent.
	static void Box(GameObject parent, string name, float x, float y, float z, float w, float h, float d)
	{
		var go = K.Go(name, parent.transform, x, y, z);
		go.transform.localScale = new Vector3(w, h, d);
		go.AddComponent<Collider>();
	}

	// The zones GameLoader reads, drawn in the frame of a team whose own goal line is x = -55
	// (team 2's copies are rotated by the game). Each zone is a polygon of corner points.
	static void Zones(GameLoader gl, GameObject help)
	{
		float L = HalfLength, W = HalfWidth, far = 70f, side = 45f, box = L - BoxDepth, boxW = Post + BoxDepth;
		var ga = gl.gameAreas = K.Go("gameAreas", help).transform;
		Zone(ga, "game area", -L, -W, L, W);
		Zone(ga, "tanc area 1", -L, W, L, side);
		Zone(ga, "tanc area 2", -L, -side, L, -W);
		Zone(ga, "goal area", -L - 5f, -Post, -L, Post);
		Zone(ga, "penalty area", -L, -boxW, -box, boxW);
		var arc = new List<Vector2>();
		float spot = -L + SpotDist, r = 9.15f, a0 = Mathf.Acos((-box - spot) / r);
		for (int i = 0; i <= 8; i++)
		{
			float a = -a0 + 2 * a0 * i / 8f;
			arc.Add(new Vector2(spot + r * Mathf.Cos(a), r * Mathf.Sin(a)));
		}
		Zone(ga, "penalty arc area", arc.ToArray());
		Zone(ga, "shot area", -L, -25f, -L + 28f, 25f);
		Zone(ga, "target area", -L, -boxW, -box, boxW);
		Zone(ga, "out area", -far, -side, -L, side);

		// Eight strips across the pitch, level 0 at the goal the team attacks (x = +55) and level 7 at its own.
		var da = gl.defensiveAreas = K.Go("defensiveAreas", help).transform;
		for (int i = 0; i < 8; i++)
		{
			float x0 = i == 7 ? -far : L - (i + 1) * 2 * L / 8f, x1 = i == 0 ? far : L - i * 2 * L / 8f;
			Zone(da, "level " + i, x0, -side, x1, side);
		}

		var wa = gl.wingAreas = K.Go("wingAreas", help).transform;
		Zone(wa, "left in", -far, 10.5f, far, 21f);
		Zone(wa, "left out", -far, 21f, far, side);
		Zone(wa, "middle", -far, -3.5f, far, 3.5f);
		Zone(wa, "middle left", -far, 3.5f, far, 10.5f);
		Zone(wa, "middle right", -far, -10.5f, far, -3.5f);
		Zone(wa, "right in", -far, -21f, far, -10.5f);
		Zone(wa, "right out", -far, -side, far, -21f);
	}

	static void Zone(Transform parent, string name, float x0, float y0, float x1, float y1)
	{
		Zone(parent, name, new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1));
	}

	static void Zone(Transform parent, string name, params Vector2[] corners)
	{
		var z = K.Add<RealTimeZone>(name, parent);
		for (int i = 0; i < corners.Length; i++) K.Go("p" + i, z, corners[i].x, 0, corners[i].y);
	}

	// A player prefab: BasePlayer with its limb transforms, an Animation holding one blank clip per
	// Anim name, the shirt number TextMesh and a `body` renderer with 6 materials. GameLoader gives
	// 3D players their head; the substitutes' prefab (Taktik) carries its own.
	static GameObject PlayerPrefab(bool is3D, bool high, bool withHead = false)
	{
		var go = K.Go(is3D ? (high ? "player 3d" : "player 3d low") : "player 2d");
		var p = go.AddComponent<BasePlayer>();
		p.mode = is3D ? EngineMode.d3 : EngineMode.d2;
		p.mAnimation = go.AddComponent<Animation>();
		var names = new List<string>(Enum.GetNames(typeof(Anim)));
		names.Remove("none");
		K.Clips(p.mAnimation, names);
		K.Rend(K.Go("body", go.transform, 0, 1f, 0), 6);
		p.head = K.Go("head", go.transform, 0, 1.7f, 0).transform;
		p.headPoint = K.Go("headPoint", go.transform, 0, 1.8f, 0).transform;
		p.spine1 = K.Go("spine1", go.transform, 0, 1.1f, 0).transform;
		p.spine2 = K.Go("spine2", go.transform, 0, 1.35f, 0).transform;
		p.rArm = K.Go("rArm", go.transform, -0.25f, 1.4f, 0).transform;
		p.lArm = K.Go("lArm", go.transform, 0.25f, 1.4f, 0).transform;
		p.rHand = K.Go("rHand", go.transform, -0.3f, 0.9f, 0).transform;
		p.lHand = K.Go("lHand", go.transform, 0.3f, 0.9f, 0).transform;
		p.rFoot = K.Go("rFoot", go.transform, -0.12f, 0.08f, 0).transform;
		p.lFoot = K.Go("lFoot", go.transform, 0.12f, 0.08f, 0).transform;
		p.objBall = K.Go("ball point", go.transform, 0, 0.22f, 0.6f).transform;
		p.objHand = K.Go("hand point", go.transform, 0, 1.2f, 0.3f).transform;
		if (!is3D) p.objHead = K.Go("head 2d", go.transform, 0, 1.7f, 0).transform;
		else if (withHead) K.Rend((p.objHead = K.Go("head model", go.transform, 0, 1.7f, 0).transform).gameObject);
		p.numText = K.Add<TextMesh>("number", go);
		p.numText.transform.localPosition = new Vector3(0, is3D ? 2.2f : 0.1f, 0);
		EngineHost.MakePrefab(go);
		return go;
	}
}
