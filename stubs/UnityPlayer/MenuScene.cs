// Stand-in of the Unity player's scenes: the menu scene (`_menu1`, also loaded as `_loadMatch`).
// The menu stage holds the Menu frame with every generation-B screen inside it; the tactics stage
// (hidden until a match opens it) holds Taktik's tabs (the board with TacticsEditor, TeamTacticsEditor)
// beside the list that Taktik and Oyuncular share, so it outlives the menu stage GameLoader destroys.
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public static partial class Scenes
{
	static void MenuScene()
	{
		var cam = K.Add<Camera>("Main Camera");
		var stage = K.NewStage("menu stage");
		K.Add<JQ>("JQ", stage);
		var tactics = K.NewStage("tactics stage", false);

		var menu = K.Ctl<BitWindow>(stage, "menu", null, 0, 0, 960, 640).gameObject.AddComponent<Menu>();
		menu.logo = K.Pic(menu, "logo", 20, 10, 64, 64);
		menu.header = K.Ctl<BitGroup>(menu, "header", null, 100, 10, 760, 64);
		menu.title = K.Lbl(menu.header, "title", "", 0, 0, 760, 32);
		menu.info = K.Lbl(menu.header, "info", "", 0, 34, 760, 28);
		// These logos, like every texture made with K.Tex in this scene, are blank 1 by 1 textures
		// carrying only a name, not the artwork the player's menu scene shows.
		menu.euLogo = K.Tex("eu logo");
		menu.caLogo = K.Tex("ca logo");
		menu.afcLogo = K.Tex("afc logo");

		var intro = K.Screen<MenuIntro>(menu, "menu_intro");
		intro.spl_logo = K.Pic(intro, "spl_logo", 380, 100, 200, 200);
		intro.spl_map = K.Pic(intro, "spl_map", 0, 0, 960, 520);

		var main = K.Screen<MenuMain>(menu, "menu_main");
		string[] mainNames = { "btn_new", "btn_continue", "btn_quick", "btn_settings", "btn_multiPlayer" };
		string[] mainTexts = { "NEW TOURNAMENT", "CONTINUE", "QUICK MATCH", "SETTINGS", "MULTI PLAYER" };
		var mainBtns = new BitButton[5];
		for (int i = 0; i < 5; i++)
		{
			mainBtns[i] = K.Btn(main, mainNames[i], "", 330, 40 + i * 80, 300, 64);
			K.Lbl(mainBtns[i], "text", mainTexts[i], 70, 16, 220, 32);
			K.Pic(mainBtns[i], "image", 8, 8, 48, 48);
		}
		main.btn_new = mainBtns[0];
		main.btn_continue = mainBtns[1];
		main.btn_quick = mainBtns[2];
		main.btn_settings = mainBtns[3];
		main.btn_multiPlayer = mainBtns[4];

		var set = K.Screen<MenuAyarlar>(menu, "menu_settings");
		string[] setTitles = { "MATCH TIME", "LEVEL", "GRAPHICS", "ENGINE" };
		var prev = new BitButton[4];
		var next = new BitButton[4];
		var vals = new BitControl[4];
		for (int i = 0; i < 4; i++)
		{
			float y = 40 + i * 80;
			K.Lbl(set, "set" + (i + 1) + "_title", setTitles[i], 250, y, 200, 40);
			prev[i] = K.Btn(set, "btn_b" + (i + 1), "<", 460, y, 40, 40);
			vals[i] = i == 1 ? (BitControl)K.Pic(set, "set2_value", 510, y, 120, 40) : K.Lbl(set, "set" + (i + 1) + "_value", "", 510, y, 120, 40);
			next[i] = K.Btn(set, "btn_n" + (i + 1), ">", 640, y, 40, 40);
		}
		set.btn_b1 = prev[0]; set.btn_b2 = prev[1]; set.btn_b3 = prev[2]; set.btn_b4 = prev[3];
		set.btn_n1 = next[0]; set.btn_n2 = next[1]; set.btn_n3 = next[2]; set.btn_n4 = next[3];
		set.set1_value = vals[0]; set.set2_value = vals[1]; set.set3_value = vals[2]; set.set4_value = vals[3];
		set.img_easy = K.Tex("EASY");
		set.img_hard = K.Tex("HARD");
		set.btn_next = K.Btn(set, "btn_next", "NEXT", 780, 440, 140, 50);

		var sel = K.Screen<MenuSelectTournament>(menu, "menu_selectTournament");
		sel.btn_t1 = K.Btn(sel, "btn_t1", "EURO 2016", 80, 120, 240, 200);
		sel.btn_t2 = K.Btn(sel, "btn_t2", "COPA AMERICA", 360, 120, 240, 200);
		sel.btn_t3 = K.Btn(sel, "btn_t3", "ASIAN CUP", 640, 120, 240, 200);
		sel.btn_back = K.Btn(sel, "btn_back", "BACK", 40, 440, 140, 50);

		var nt = K.Screen<MenuNewTournament>(menu, "menu_newTournament");
		nt.grids = new List<GridController>();
		string groups = "abcdef";
		for (int i = 0; i < 6; i++)
			nt.grids.Add(K.Grid(nt, groups[i].ToString(), 20 + (i % 3) * 310, 10 + (i / 3) * 200, 300, 140, "GROUP " + char.ToUpper(groups[i]), "*logo", "ad"));
		nt.btn_back = K.Btn(nt, "btn_back", "BACK", 40, 440, 140, 50);
		nt.btn_start = K.Btn(nt, "btn_start", "START", 780, 440, 140, 50);

		Tournament(menu);

		var qm = K.Screen<MenuQuickMatch>(menu, "menu_quickMatch");
		qm.grid1 = K.Grid(qm, "grid1", 60, 10, 380, 280, "YOUR TEAM", "*logo", "ad");
		qm.grid2 = K.Grid(qm, "grid2", 520, 10, 380, 280, "RIVAL TEAM", "*logo", "ad");
		qm.btn_b1 = K.Btn(qm, "btn_b1", "<", 60, 300, 40, 40);
		qm.btn_n1 = K.Btn(qm, "btn_n1", ">", 400, 300, 40, 40);
		qm.btn_b2 = K.Btn(qm, "btn_b2", "<", 520, 300, 40, 40);
		qm.btn_n2 = K.Btn(qm, "btn_n2", ">", 860, 300, 40, 40);
		qm.btn_back = K.Btn(qm, "btn_back", "BACK", 40, 440, 140, 50);
		qm.btn_next = K.Btn(qm, "btn_next", "NEXT", 780, 440, 140, 50);

		var mt = K.Screen<MenuTactics>(menu, "menu_tactics");
		mt.grid = K.Grid(mt, "grid", 330, 10, 300, 170, "FORMATION", "key", "value");
		mt.btn_back = K.Btn(mt, "btn_back", "BACK", 40, 440, 140, 50);
		mt.btn_play = K.Btn(mt, "btn_play", "PLAY", 780, 440, 140, 50);

		var mb = K.Screen<MenuMacBaslat>(menu, "menu_loading");
		K.Pic(mb, "logo1", 200, 150, 96, 96);
		K.Lbl(mb, "ad1", "", 150, 260, 200, 32);
		K.Lbl(mb, "vs", "VS", 460, 180, 40, 32);
		K.Pic(mb, "logo2", 660, 150, 96, 96);
		K.Lbl(mb, "ad2", "", 610, 260, 200, 32);

		var mp = K.Screen<MenuMultiPlayer>(menu, "menu_multiPlayer");
		mp.grid = K.Grid(mp, "grid", 290, 10, 380, 280, "YOUR TEAM", "*logo", "ad");
		mp.btn_b1 = K.Btn(mp, "btn_b1", "<", 290, 300, 40, 40);
		mp.btn_n1 = K.Btn(mp, "btn_n1", ">", 630, 300, 40, 40);
		mp.btn_back = K.Btn(mp, "btn_back", "BACK", 40, 440, 140, 50);
		mp.btn_next = K.Btn(mp, "btn_next", "NEXT", 780, 440, 140, 50);

		var lan = K.Screen<MenuLanState>(menu, "menu_lan");
		K.Pic(lan, "logo 1", 200, 150, 96, 96);
		K.Lbl(lan, "team 1", "", 150, 260, 200, 32);
		K.Lbl(lan, "status", "", 430, 180, 100, 32);
		K.Lbl(lan, "info", "", 430, 220, 100, 32);
		K.Pic(lan, "logo 2", 660, 150, 96, 96);
		K.Lbl(lan, "team 2", "", 610, 260, 200, 32);
		lan.btn_cancel = K.Btn(lan, "btn_cancel", "CANCEL", 410, 440, 140, 50);

		TacticsStage(tactics);
	}

	static void Tournament(Component menu)
	{
		var mt = K.Screen<MenuTournament>(menu, "menu_tournament");
		mt.tabButtons = new List<BitControl>();
		string[] tabs = { "tab_group", "tab_roundOf16", "tab_quarterFinals", "tab_semiFinals", "tab_final" };
		string[] tabTexts = { "GROUP", "ROUND OF 16", "QUARTER FINALS", "SEMI FINALS", "FINAL" };
		for (int i = 0; i < 5; i++)
		{
			var b = K.Btn(mt, tabs[i], "", 20 + i * 184, 0, 180, 36);
			K.Lbl(b, "text", tabTexts[i], 0, 0, 180, 32);
			K.Pic(b, "line", 0, 32, 180, 4).Visible = false;
			b.Visible = i == 0;
			mt.tabButtons.Add(b);
		}
		var pane = mt.tabbedPane = K.Ctl<BitTabbedPane2>(mt, "tabbedPane", null, 20, 40, 920, 390);
		var t1 = K.Ctl<BitGroup>(pane, "Tab1", null, 0, 0, 920, 390);
		mt.grid_standing = K.Grid(t1, "grid_standing", 0, 0, 920, 140, null, "*logo", "ad", "o", "g", "b", "m", "a", "y", "av", "p", "*status");
		mt.grid_m1 = K.Grid(t1, "grid_m1", 0, 150, 300, 90, "1. MATCH", "*logo1", "ad1", "skor", "ad2", "*logo2");
		mt.grid_m2 = K.Grid(t1, "grid_m2", 310, 150, 300, 90, "2. MATCH", "*logo1", "ad1", "skor", "ad2", "*logo2");
		mt.grid_m3 = K.Grid(t1, "grid_m3", 620, 150, 300, 90, "3. MATCH", "*logo1", "ad1", "skor", "ad2", "*logo2");
		var t2 = K.Ctl<BitGroup>(pane, "Tab2", null, 0, 0, 920, 390);
		K.Ctl<BitGroup>(t2, "match panel", null, 160, 40, 600, 260);
		K.Lbl(t2, "match title", "", 160, 0, 600, 36);
		K.Pic(t2, "kupa1", 170, 60, 64, 64);
		K.Pic(t2, "kupa2", 690, 60, 64, 64);
		K.Pic(t2, "logo1", 250, 100, 96, 96);
		K.Lbl(t2, "ad1", "", 220, 210, 160, 32);
		K.Lbl(t2, "skor", "", 420, 130, 80, 40);
		K.Pic(t2, "logo2", 580, 100, 96, 96);
		K.Lbl(t2, "ad2", "", 550, 210, 160, 32);
		mt.euCup = K.Tex("eu cup");
		mt.caCup = K.Tex("ca cup");
		mt.afcCup = K.Tex("afc cup");
		mt.btn_back = K.Btn(mt, "btn_back", "BACK", 40, 440, 140, 50);
		mt.btn_next = K.Btn(mt, "btn_next", "NEXT MATCH", 780, 440, 140, 50);
	}

	// Tactics board rows (pitch x, own goal at -50 .. attack at +50) and columns (pitch y, team's
	// left at +32.5); levels D1..F2 and zones by row and column band.
	static readonly float[] RowX = { -46, -40, -34, -28, -22, -16, -9, -2, 5, 12, 20, 28 };
	static readonly string[] RowName = { "GK", "D0", "D1", "D2", "D3", "D4", "M1", "M2", "M3", "M4", "F1", "F2" };
	static readonly float[] ColY = { 24, 11, 0, -11, -24 };
	// Point index -> cell (row, column) for every point a formation of TacticsEditor.LoadSquad uses:
	// 4-4-2 = 12 | 33 39 25 15 | 17 38 21 51 | 4 49, 4-5-1 = 4-4-2 midfield + 47 (AMC) | 8,
	// 4-3-3 = 27 37 10 (37 DMC) | 26 8 40, 3-5-2 = 30 6 19 | 52 27 32 10 53 | 4 49, 3-4-3 = 30 6 19 | 17 27 10 51 | 26 8 40.
	static readonly Dictionary<int, int[]> FixedPoints = new Dictionary<int, int[]> {
		{ 12, new[] { 0, 2 } },
		{ 33, new[] { 3, 0 } }, { 39, new[] { 3, 1 } }, { 25, new[] { 3, 3 } }, { 15, new[] { 3, 4 } },
		{ 30, new[] { 4, 1 } }, { 6, new[] { 4, 2 } }, { 19, new[] { 4, 3 } },
		{ 37, new[] { 6, 2 } },
		{ 17, new[] { 7, 0 } }, { 38, new[] { 7, 1 } }, { 21, new[] { 7, 3 } }, { 51, new[] { 7, 4 } },
		{ 52, new[] { 8, 0 } }, { 27, new[] { 8, 1 } }, { 32, new[] { 8, 2 } }, { 10, new[] { 8, 3 } }, { 53, new[] { 8, 4 } },
		{ 47, new[] { 9, 2 } },
		{ 26, new[] { 10, 0 } }, { 4, new[] { 10, 1 } }, { 8, new[] { 10, 2 } }, { 49, new[] { 10, 3 } }, { 40, new[] { 10, 4 } },
	};

	// Board (editor) coordinates from pitch coordinates: the inverse of TacticsEditor.EditorToWorldPos.
	static Vector2 Ed(float wx, float wy)
	{
		return new Vector2(30f + (32.5f - wy) * 250f / 65f, 15f + (50f - wx) * 385f / 100f);
	}

	static Color C(int r, int g, int b)
	{
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	static void Band(Component area, string name, float wx0, float wx1, float wy0, float wy1, Color c)
	{
		Vector2 a = Ed(wx1, wy1), b = Ed(wx0, wy0);
		K.Ctl<BitSprite>(area, name, null, a.x, a.y, b.x - a.x, b.y - a.y).SetColor(c);
	}

	static void Board(Component parent, out TacticsEditor editor)
	{
		var board = K.Ctl<BitGroup>(parent, "tactics board", null, 0, 0, 320, 460);
		editor = board.gameObject.AddComponent<TacticsEditor>();
		editor.testNumber = K.Lbl(board, "testNumber", "");
		// Area at (10, 25): WorldToEditorPos then maps back onto the same board coordinates.
		var area = K.Ctl<BitGroup>(board, "area", null, 10, 25, 300, 410);
		Color g = C(255, 215, 0), d = C(30, 100, 255), dw = C(20, 70, 190), dm = C(20, 150, 120), m = C(30, 190, 50), mw = C(20, 140, 40), am = C(150, 200, 30), f = C(230, 40, 25), fw = C(180, 30, 20);
		float top = 50f, gkEnd = -43f, dEnd = -12.5f, mEnd = 16f, bot = -50f;
		float l0 = 32.5f, l1 = 17.5f, r1 = -17.5f, r0 = -32.5f;
		Band(area, "zone GK", bot, gkEnd, r0, l0, g);
		Band(area, "zone DC", gkEnd, dEnd, r1, l1, d);
		Band(area, "zone DL", gkEnd, dEnd, l1, l0, dw);
		Band(area, "zone DR", gkEnd, dEnd, r0, r1, dw);
		Band(area, "zone DMC", dEnd, -5.5f, r1, l1, dm);
		Band(area, "zone MC", -5.5f, 8.5f, r1, l1, m);
		Band(area, "zone AMC", 8.5f, mEnd, r1, l1, am);
		Band(area, "zone ML", dEnd, mEnd, l1, l0, mw);
		Band(area, "zone MR", dEnd, mEnd, r0, r1, mw);
		Band(area, "zone FC", mEnd, top, r1, l1, f);
		Band(area, "zone FL", mEnd, top, l1, l0, fw);
		Band(area, "zone FR", mEnd, top, r0, r1, fw);
		string[] lv = { "level D1", "level D2", "level D3", "level D4", "level M1", "level M2", "level M3", "level M4", "level F1", "level F2" };
		float[] lx = { gkEnd, -31, -25, -19, dEnd, -5.5f, 1.5f, 8.5f, mEnd, 24, top };
		for (int i = 0; i < lv.Length; i++) Band(area, lv[i], lx[i], lx[i + 1], r0, l0, new Color(1f, 1f, 1f, 0.1f));

		var cells = new List<int[]>();
		for (int r = 0; r < RowX.Length; r++)
			for (int c = 0; c < ColY.Length; c++)
				if (r > 1 || c == 2 || (r == 1 && c > 0 && c < 4)) cells.Add(new[] { r, c });
		foreach (var fp in FixedPoints.Values) cells.RemoveAll(x => x[0] == fp[0] && x[1] == fp[1]);
		int free = 0;
		for (int i = 0; i < 54; i++)
		{
			int[] cell = FixedPoints.ContainsKey(i) ? FixedPoints[i] : cells[free++];
			Vector2 p = Ed(RowX[cell[0]], ColY[cell[1]]);
			// Drawn 31 wide; TacticsEditor.Awake widens each circle to 35 and shifts it 2 left,
			// keeping this centre.
			K.Ctl<BitSprite>(area, "circle", null, p.x - 15.5f, p.y - 17.5f, 31, 35);
		}

		var h = K.Ctl<BitGroup>(null, "handler", null, 0, 0, 40, 44);
		var th = h.gameObject.AddComponent<TacticsEditorHandler>();
		K.Pic(h, "icon", 8, 0, 24, 24);
		K.Lbl(h, "number", "", 8, 2, 24, 20);
		K.Lbl(h, "name", "", 0, 25, 40, 12);
		K.Pic(h, "state", 28, 0, 12, 12);
		var bar = K.Ctl<BitGroup>(h, "bar", null, 1, 39, 38, 4);
		K.Ctl<BitPicture>(bar, "value", null, 0, 0, 38, 4);
		// The card and injury icons here are blank 1 by 1 textures with only a name, unlike the
		// drawn icons in the player's scene.
		th.iconYCard = K.Tex("ycard");
		th.iconRCard = K.Tex("rcard");
		th.iconDis = K.Tex("disability");
		EngineHost.MakePrefab(h.gameObject);
		editor.handlerObject = h.gameObject;
	}

	static void TacticsStage(BitStage stage)
	{
		// The tabs (board, instructions) sit beside Taktik's list, so a taker is picked by button then row,
		// and Oyuncular's rows still reach the board.
		var tabs = K.Ctl<BitTabbedPane2>(stage, "tabbed", null, 0, 60, 320, 460);
		TacticsEditor editor;
		Board(tabs, out editor);
		TeamTactics(tabs);
		var bar = K.Ctl<BitGroup>(stage, "tactics bar", null, 330, 10, 620, 44);
		var tk = K.Ctl<BitWindow>(stage, "taktik", null, 330, 60, 620, 560).gameObject.AddComponent<Taktik>();
		tk.btn_dizilis = K.Btn(bar, "btn_dizilis", "DİZİLİŞ", 0, 0, 140, 36);
		tk.btn_kurgu = K.Btn(bar, "btn_kurgu", "KURGU", 150, 0, 140, 36);
		tk.btn_oyuncular = K.Btn(bar, "btn_oyuncular", "OYUNCULAR", 300, 0, 140, 36);
		tk.btn_devam = K.Btn(bar, "btn_devam", "DEVAM", 480, 0, 140, 36);
		foreach (var b in new[] { tk.btn_dizilis, tk.btn_kurgu, tk.btn_oyuncular })
		{
			b.normalImage = K.Tex(b.name + " normal");
			b.activeImage = K.Tex(b.name + " active");
		}
		K.Btn(tk, "btn_save", "Kaydet", 480, 510, 140, 44);
		tk.tabbed = tabs;
		tk.grid = K.Grid(tk, "grid", 0, 0, 620, 500, null, "*forma", "adi", "pozisyonlar", "taktik_poz", "*durum");
		tk.moveIcon = K.Pic(tk, "moveIcon", 0, 0, 24, 24);
		tk.activeRowColor = new Color(1f, 1f, 0f, 0.4f);
		tk.icons = K.Texs("ycard", "rcard", "disability");
		tk.playerPref = PlayerPrefab(true, true, true);
		tk.player2DPref = PlayerPrefab(false, true);
		var ph = K.Add<PlayerTargetHandler>("player target");
		K.Rend(ph.gameObject);
		EngineHost.MakePrefab(ph.gameObject);
		tk.playerTargetHandlerPref = ph.gameObject;

		Players(stage);
	}

	static void TeamTactics(Component tab)
	{
		var p = K.Ctl<BitGroup>(tab, "team tactics", null, 0, 0, 320, 460);
		p.gameObject.AddComponent<TeamTacticsEditor>();
		string[] sliders = { "mentality", "defenceLine", "converge", "passDirection", "passDistance", "tempo", "press", "freekickDistance" };
		for (int i = 0; i < sliders.Length; i++)
		{
			K.Ctl<BitHorizontalSlider>(p, sliders[i] + " slider", null, 10, 10 + i * 34, 180, 24);
			K.Lbl(p, sliders[i] + " label", "", 195, 10 + i * 34, 120, 24);
		}
		string[] toggles = { "useCounterAttack", "useForwardPassing", "useLongTanc", "useShortCorner", "useLongGoalShot", "useOffsideTactic", "useMouseControl" };
		for (int i = 0; i < toggles.Length; i++)
			K.Ctl<BitToggle>(p, toggles[i], toggles[i], 10 + (i % 2) * 155, 285 + (i / 2) * 28, 150, 24);
		K.Btn(p, "btn_penaltici", "?", 10, 410, 145, 30);
		K.Btn(p, "btn_frikikci", "?", 165, 410, 145, 30);
	}

	static void Players(BitStage stage)
	{
		var oy = K.Ctl<BitWindow>(stage, "oyuncular", null, 330, 60, 620, 560).gameObject.AddComponent<Oyuncular>();
		oy.grid = K.Grid(oy, "grid", 0, 0, 260, 520, null, "*forma", "adi", "pozisyon");
		oy.moveIcon = K.Pic(oy, "moveIcon", 0, 0, 24, 24);
		oy.activeRowColor = new Color(1f, 1f, 0f, 0.4f);
		oy.p_photo = K.Pic(oy, "p_photo", 270, 0, 64, 64);
		oy.p_name = K.Lbl(oy, "p_name", "", 340, 0, 270, 24);
		var pers = K.Ctl<BitGroup>(oy, "personal table", null, 270, 70, 340, 140);
		string[] pf = { "country", "countryFlag", "stats", "age", "kiloLength", "payment", "price", "foot", "positions" };
		for (int i = 0; i < pf.Length; i++)
			if (pf[i] == "countryFlag") K.Pic(pers, pf[i], 310, 0, 24, 16); else K.Lbl(pers, pf[i], "", 0, i * 15, 300, 15);
		var st = K.Ctl<BitGroup>(oy, "stats table", null, 270, 215, 340, 60);
		string[] sf = { "assist", "goal", "matchCount", "rcard", "ycard", "goalAverage", "state" };
		for (int i = 0; i < sf.Length; i++) K.Lbl(st, sf[i], "", (i % 4) * 85, (i / 4) * 24, 80, 22);
		K.Lbl(oy, "cardState", "", 270, 280, 100, 20);
		K.Lbl(oy, "disabilityState", "", 380, 280, 100, 20);
		K.Pic(oy, "rcardIcon", 270, 300, 12, 16);
		for (int i = 0; i < 4; i++) K.Pic(oy, "ycardIcon" + i, 290 + i * 14, 300, 12, 16);
		for (int i = 0; i < 3; i++) K.Pic(oy, "disabilityIcon" + i, 380 + i * 14, 300, 12, 16);
		string[] bars = { "acceleration", "agility", "balance", "condition", "fitness", "jumping", "speed", "stamina",
			"ballControl", "ballSteal", "dribbling", "finishing", "freekick", "gkRate", "pass", "penalty", "shot", "tricking",
			"aggressive", "feel", "morale" };
		for (int i = 0; i < bars.Length; i++)
		{
			var g = K.Ctl<BitGroup>(oy, bars[i], bars[i], 270 + (i / 11) * 175, 325 + (i % 11) * 20, 130, 18);
			K.Lbl(g, "value", "", 110, 0, 30, 18);
		}
		var pyr = oy.pyramid = K.Ctl<BitGroup>(oy, "pyramid", null, 450, 60, 160, 160);
		string[] pts = { "pt_axis", "pt_gk", "pt_tech", "pt_speed", "pt_defence", "pt_attack" };
		float[] px = { 80, 80, 146, 120, 40, 14 }, py = { 80, 10, 60, 140, 140, 60 };
		for (int i = 0; i < pts.Length; i++) K.Ctl<BitSprite>(pyr, pts[i], null, px[i] - 4, py[i] - 4, 8, 8);
	}
}
