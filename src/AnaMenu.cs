 /*
  * Drives the pre-match menu scene. Awake wires the buttons, hides every panel and slides to the
  * first panel, and Start fills in team and league names, logos and star rows from Match and
  * League. Each button handler starts a slide of the bg2 background toward a fixed X position.
  * Update moves it frame by frame and, on arrival, calls the stored callback that reveals the next
  * panel or begins exit or match start. Exit and match start both wait one second through
  * _threadStartTime before the external call or scene loading.
  */
 using UnityEngine;
using System.Collections;
using Bitverse.Unity.Gui;

public class AnaMenu : MonoBehaviour {
	/// <summary>
	/// Set in Awake so other scripts can reach the live menu, for example to call ShowScoreMenu.
	/// </summary>
	public static AnaMenu current;
	
	public BitStage main = null;
	public BitStage tactics = null;
	public System.Collections.Generic.List<BitControl> stars1 = null;
	public System.Collections.Generic.List<BitControl> stars2 = null;
	public System.Collections.Generic.List<Texture2D> star_icons = null;
	
	public BitGroup header = null;
	public BitGroup bg1 = null;
	public BitGroup bg2 = null;
	
	public BitGroup menu1 = null;
	public BitGroup menu2 = null;
	public BitGroup menu3 = null;
	
	public BitGroup buttons1 = null;
	public BitGroup buttons2 = null;
	public BitGroup buttons3 = null;
	
	public BitButton btn_cikis = null;
	public BitButton btn_devam = null;
	public BitButton btn_geri = null;
	public BitButton btn_maca_git = null;
	
	public BitControl lbl_skor = null;
	public BitControl lbl_vs = null;
	public BitControl lbl_cikis = null;
	public BitControl lbl_basliyor = null;
	
	private BitControl _control = null;
	
	/// <summary>
	/// True while a slide runs; every click handler returns early while it is set, so one slide
	/// always finishes before another can start.
	/// </summary>
	private bool _moving = false;
	/// <summary>
	/// X position bg2 must reach; only bg2 is placed exactly on it when the slide ends.
	/// </summary>
	private float _moveTarget = 0;
	/// <summary>
	/// Run once when the slide ends; it decides which panel appears.
	/// </summary>
	private NotifyEvent _callBack = null;
	/// <summary>
	/// Time.time value the coroutines wait for; ShowExitGame and StartGame both set it one second
	/// ahead.
	/// </summary>
	private float _threadStartTime = 0;
	
	//-------------------------------------------------------------------------------
	// constructor
	//-------------------------------------------------------------------------------
	
	void Awake()
	{
		current = this;
		_control = GetComponent<BitControl>();
		
		// Stage and Cam are assigned here before anything uses them, and the tactics stage starts
		// hidden.
		Stage.menu = main;
		Stage.tactics = tactics;
		
		Stage.menu.Visible = true;
		Stage.tactics.Visible = false;
		
		Cam.menu = Camera.main;
		
		btn_cikis.MouseClick += btn_cikis_click;
		btn_devam.MouseClick += btn_devam_click;
		btn_geri.MouseClick += btn_geri_click;
		btn_maca_git.MouseClick += btn_maca_git_click;
		
		header.Visible = false;
		menu1.Visible = false;
		menu2.Visible = false;
		menu3.Visible = false;
		
		buttons1.Visible = false;
		buttons2.Visible = false;
		buttons3.Visible = false;
		
		lbl_cikis.Visible = false;
		lbl_basliyor.Visible = false;
		lbl_vs.Visible = true;
		lbl_skor.Visible = false;
		
		// Reuses the back handler to slide bg2 to -100 and show the first panel; it runs because
		// _moving is still false at this point.
		btn_geri_click(null, null);
	}
	
	void Start()
	{
		// Tells the hosting page through Application.ExternalCall that the menu has loaded.
		Application.ExternalCall("menuLoadingOk", string.Empty);
		
		// teams
		Gui.GetControl(_control, "t1_logo").Image = Match.team1.logo;
		// Match.team1, Match.team2 and League must already hold data when Start runs, since their
		// fields are read directly.
		Gui.GetControl(_control, "t2_logo").Image = Match.team2.logo;
		Gui.GetControl(_control, "lig_logo").Image = League.logo;
		
		Gui.GetControl(_control, "t1_ad").Text = Match.team1.ad.ToUpper();
		Gui.GetControl(_control, "t2_ad").Text = Match.team2.ad.ToUpper();
		Gui.GetControl(_control, "lig_ad").Text = League.ad + "  " + League.hafta + ". Hafta";
		
		ShowStars(Match.team1.yildiz, true);
		ShowStars(Match.team2.yildiz, false);
	}
	
	/// <summary>
	/// Fills one row with full or empty icons, one per 10 rating points, then puts the row's
	/// partial icon at the position of a non-round rating. For rate 25 the sums 0, 10 and 20 are
	/// below 25, giving full, full, full, empty, empty, and the branch below replaces index 2, so
	/// the row reads full, full, partial. Multiples of 10, ratings of 10 or less and ratings of 50
	/// or more get no partial icon. star_icons needs at least four entries.
	/// </summary>
	private void ShowStars(int rate, bool isHome)
	{
		int _sum = 0;
		System.Collections.Generic.List<BitControl> _list = stars1;
		Texture2D _halfStar = star_icons[2];
		if(!isHome)
		{
			_list = stars2;
			_halfStar = star_icons[3];
		}
		
		for(int i=0; i<_list.Count; i++)
		{
			if(_sum < rate)
				_list[i].Image = star_icons[1];
			else
				_list[i].Image = star_icons[0];
			
			_sum += 10;
		}
		
		// Index 4 is used for ratings 41 to 49, so each row needs at least five controls for those
		// values.
		if(rate>10 && rate<20)
			_list[1].Image = _halfStar;
	
		else if(rate>20 && rate<30)
			_list[2].Image = _halfStar;
		
		else if(rate>30 && rate<40)
			_list[3].Image = _halfStar;
		
		else if(rate>40 && rate<50)
			_list[4].Image = _halfStar;
	}
		    
	//-------------------------------------------------------------------------------
	// update
	//-------------------------------------------------------------------------------
	void Update()
	{
		if(_moving)
		{
			float pos1 = bg1.Location.X;
			float pos2 = bg2.Location.X;
			
			// The step is 12 percent of the remaining distance, passed to Geom.ApplyLimit with 2
			// and 12; for a slide from -100 to -380 the raw step is 33.6.
			float dif = Mathf.Abs(pos2 - _moveTarget);
			float mov = dif * 12.0f/100;
			Geom.ApplyLimit(ref mov, 2, 12);
				
			if(pos2 < _moveTarget)
			{
				// bg1 drifts one unit per frame in the same direction as bg2 and is never snapped
				// to a target.
				pos1++;
				pos2 += mov;
			}
			else
			{
				pos1--;
				pos2 -= mov;
			}
				
			// The slide ends once the remaining distance is no larger than one step; bg2 is then
			// put exactly on the target and that frame's bg1 step is dropped.
			_moving = (dif>mov);
			if(_moving)
			{
				bg1.Location = new Point(pos1, bg1.Location.Y);
				bg2.Location = new Point(pos2, bg2.Location.Y);
			}
			else
			{
				bg2.Location = new Point(_moveTarget, bg2.Location.Y);
				// The callback runs once, on the frame the slide ends, and stays stored until the
				// next click replaces it.
				if(_callBack != null)
					_callBack();
			}
		}
	}
	
	//-------------------------------------------------------------------------------
	// events
	//-------------------------------------------------------------------------------
	
	private void btn_cikis_click(object sender, MouseEventArgs e)
	{
		if(_moving) return;
		
		_moving = true;
		// Each handler sets a target and a callback and hides the panel being left; the callback
		// shows the new panel when the slide ends.
		_moveTarget = 0;
		_callBack = new NotifyEvent(ShowExitGame);
		
		menu1.Visible = false;
	}
	
	private void btn_devam_click(object sender, MouseEventArgs e)
	{
		if(_moving) return;
		
		_moving = true;
		_moveTarget = -380;
		_callBack = new NotifyEvent(ShowMenu2);
		
		header.Visible = false;
		menu1.Visible = false;
	}
	
	private void btn_geri_click(object sender, MouseEventArgs e)
	{
		if(_moving) return;
		
		_moving = true;
		_moveTarget = -100;
		_callBack = new NotifyEvent(ShowMenu1);
		
		menu2.Visible = false;
	}
	
	private void btn_maca_git_click(object sender, MouseEventArgs e)
	{
		if(_moving) return;
		
		_moving = true;
		_moveTarget = -645;
		_callBack = new NotifyEvent(ShowStartGame);
		
		menu2.Visible = false;
	}
	
	void OpenTacticsMenu(bool response)
	{
		MenuTaktik.current.btn_duzenle_click(null, null);
	}
	
	//-------------------------------------------------------------------------------
	// show next menu
	//-------------------------------------------------------------------------------
	
	private void ShowExitGame()
	{
		lbl_cikis.Visible = true;
		header.Visible = false;
		menu1.Visible = false;
		menu2.Visible = false;
		buttons1.Visible = false;
		buttons2.Visible = false;
		
		// Waits one second before asking the host page to exit, which leaves time for the exit
		// label to show.
		_threadStartTime = Time.time + 1;
		StartCoroutine(ExitGame());
	}
	
	private void ShowMenu1()
	{
		header.Visible = true;
		menu1.Visible = true;
		buttons1.Visible = true;
		buttons2.Visible = false;
	}
	
	private void ShowMenu2()
	{
		header.Visible = false;
		menu2.Visible = true;
		buttons2.Visible = true;
		buttons1.Visible = false;
	}
	
	/// <summary>
	/// Public so other scripts can switch to the score panel; it is the only place that shows menu3
	/// and buttons3.
	/// </summary>
	public void ShowScoreMenu()
	{
		menu1.Visible = false;
		menu2.Visible = false;
		buttons1.Visible = false;
		buttons2.Visible = false;
		
		lbl_cikis.Visible = false;
		lbl_basliyor.Visible = false;
		lbl_vs.Visible = false;
		
		header.Visible = true;
		menu3.Visible = true;
		buttons3.Visible = true;
		lbl_skor.Visible = true;
	}
	
	//-------------------------------------------------------------------------------
	// start game
	//-------------------------------------------------------------------------------
	private void ShowStartGame()
	{
		lbl_basliyor.Visible = true;
		header.Visible = false;
		menu1.Visible = false;
		menu2.Visible = false;
		buttons1.Visible = false;
		buttons2.Visible = false;
		
		StartGame();
		Debug.Log("start_match");
	}
	
	private void StartGame()
	{
		// Clears pause and match counters before anything for the new match is set.
		Game.Reset();
		
		// Match.hava is cast straight to Weather, so its number must match a member of that enum.
		Game.havaDurum = (Weather)Match.hava;
		
		if(Game.is3D)
		{
			Team team1 = Match.team1;
			Team team2 = Match.team2;
			
			// Every uniform gets its base texture before ApplyColors, and both goalkeeper kits use
			// the forma1 texture.
			team1.forma1.SetModel(Resources.Load("Uniforms/forma1") as Texture2D);
			team1.forma2.SetModel(Resources.Load("Uniforms/forma2") as Texture2D);
			team1.forma3.SetModel(Resources.Load("Uniforms/forma3") as Texture2D);
			team1.gkForma.SetModel(Resources.Load("Uniforms/forma1") as Texture2D);
			
			team1.forma1.ApplyColors();
			team1.forma2.ApplyColors();
			team1.forma3.ApplyColors();
			team1.gkForma.ApplyColors();
			
			team2.forma1.SetModel(Resources.Load("Uniforms/forma1") as Texture2D);
			team2.forma2.SetModel(Resources.Load("Uniforms/forma2") as Texture2D);
			team2.forma3.SetModel(Resources.Load("Uniforms/forma3") as Texture2D);
			team2.gkForma.SetModel(Resources.Load("Uniforms/forma1") as Texture2D);
			
			team2.forma1.ApplyColors();
			team2.forma2.ApplyColors();
			team2.forma3.ApplyColors();
			team2.gkForma.ApplyColors();

			// The home side takes its forma1 kit and the away side its forma3 kit.
			team1.formaTexture = team1.forma1.texture;
			team2.formaTexture = team2.forma3.texture;
			team1.gkFormaTexture = team1.gkForma.texture;
			team2.gkFormaTexture = team2.gkForma.texture;
		}
		
		_threadStartTime = Time.time + 1;
		StartCoroutine(LoadLevels());
	}
	
	IEnumerator LoadLevels()
	{
		while(Time.time < _threadStartTime)
			yield return 0;
		
		// Scenes load additively, each only after the previous one finishes, so the menu scene
		// stays loaded; snow weather picks saha2 and any other weather picks saha1.
		Application.LoadLevelAdditive("stad_2d");
		while(Application.isLoadingLevel) yield return 0;
		
		if(Game.havaDurum == Weather.snow)
			Application.LoadLevelAdditive("saha2");
		else
			Application.LoadLevelAdditive("saha1");
			
		while(Application.isLoadingLevel) yield return 0;
		
		Application.LoadLevelAdditive("game");
		// Called right after the game scene load begins, without waiting for it to finish.
		Application.ExternalCall("gameStart", string.Empty);
	}
	
	//-------------------------------------------------------------------------------
	// exit game
	//-------------------------------------------------------------------------------
	IEnumerator ExitGame()
	{
		while(Time.time < _threadStartTime)
			yield return 0;
			
		Application.ExternalCall("exit", string.Empty);
	}
}
