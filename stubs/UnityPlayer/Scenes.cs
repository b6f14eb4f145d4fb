// Stand-in of the Unity player's scenes: one builder per scene name the scripts load. This file
// holds the registration and the small scenes (boot, login, stadium, pitch).
using Bitverse.Unity.Gui;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("_init", Init);
		EngineHost.RegisterScene("_menuLogin", Login);
		EngineHost.RegisterScene("_loadMatch", MenuScene);
		EngineHost.RegisterScene("_menu1", MenuScene);
		EngineHost.RegisterScene("stad", Stadium);
		EngineHost.RegisterScene("stad2", Stadium);
		EngineHost.RegisterScene("saha", Pitch);
		EngineHost.RegisterScene("game", GameScene);
	}

	static void Init()
	{
		K.Add<Init>("Init");
	}

	static void Login()
	{
		K.Add<Camera>("Main Camera");
		var stage = K.NewStage("login stage");
		K.Add<JQ>("JQ", stage);
		var m = stage.gameObject.AddComponent<MenuLogin>();
		var top = m.menu_top = K.Ctl<BitGroup>(stage, "menu_top", null, 280, 0, 400, 45);
		m.btn_girisYap = K.Btn(top, "btn_girisYap", "GİRİŞ YAP", 0, 5, 190, 35);
		m.btn_kaydol = K.Btn(top, "btn_kaydol", "KAYDOL", 210, 5, 190, 35);
		var log = m.menu_login = K.Ctl<BitGroup>(stage, "menu_login", null, 280, 120, 400, 200);
		m.log_eposta = K.Lbl(log, "log_eposta", "", 0, 0, 400, 32);
		m.log_sifre = K.Lbl(log, "log_sifre", "", 0, 45, 400, 32);
		m.btn_giris = K.Btn(log, "btn_giris", "GİRİŞ", 0, 100, 400, 40);
		var reg = m.menu_register = K.Ctl<BitGroup>(stage, "menu_register", null, 280, 120, 400, 250);
		reg.Visible = false;
		m.reg_isim = K.Lbl(reg, "reg_isim", "", 0, 0, 400, 32);
		m.reg_eposta = K.Lbl(reg, "reg_eposta", "", 0, 45, 400, 32);
		m.reg_sifre = K.Lbl(reg, "reg_sifre", "", 0, 90, 400, 32);
		m.btn_bitir = K.Btn(reg, "btn_bitir", "KAYDOL", 0, 145, 400, 40);
		m.info1 = K.Lbl(stage, "info1", "", 280, 380, 400, 48);
		m.info2 = K.Lbl(stage, "info2", "", 280, 430, 400, 24);
	}

	static void Stadium()
	{
		var stad = K.Go("_stad");
		K.Go("stands", stad.transform, 0, 0, 0);
		for (int i = -1; i <= 1; i += 2)
			K.Go("advPanel", stad.transform, 0, 0.5f, i * 36f);
	}

	static void Pitch()
	{
		var saha = K.Go("_saha");
		K.Rend(K.Go("Terrain", saha.transform, 0, 0, 0), 1);
	}
}
