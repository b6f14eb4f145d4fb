/*
 * Login and registration screen that posts credentials to the server and, on success, loads the
 * match scene. Start wires the button and field handlers, prefills the login fields from a saved
 * file, then opens the login tab. Tapping a field clears its placeholder and opens a touch
 * keyboard, and Update copies that keyboard's text back every frame. Login and register both post
 * through Server.Send and share DoLogin for the reply, which loads the user with User.Load and
 * saves the email.
 */
using System.IO;
using Bitverse.Unity.Gui;
using UnityEngine;


public class MenuLogin : MonoBehaviour
{
	public BitControl menu_top;
	public BitControl menu_login;
	public BitControl menu_register;
	public BitLabel info1;
	public BitLabel info2;
	public BitControl btn_girisYap;
    public BitControl btn_kaydol;
	public BitControl btn_giris;
	public BitControl btn_bitir;
		
    public BitControl log_eposta;
    public BitControl log_sifre;
    public BitControl reg_isim;
    public BitControl reg_eposta;
    public BitControl reg_sifre;
	
	/// <summary>
	/// One keyboard per field; Update reads each while it is active and sets it to null otherwise.
	/// </summary>
	private TouchScreenKeyboard _logEpostaKeyboard, _logSifreKeyboard, _regIsimKeyboard, _regEpostaKeyboard, _regSifreKeyboard;

	public MenuLogin ()
	{		
	}
	
	// Use this for initialization
	void Start () {
		btn_girisYap.MouseClick += new MouseClickEventHandler(btn_girisYap_click);
        btn_kaydol.MouseClick += new MouseClickEventHandler(btn_kaydol_click);
		btn_giris.MouseClick += new MouseClickEventHandler(btn_giris_click);
		btn_bitir.MouseClick += new MouseClickEventHandler(btn_bitir_click);
		
		log_eposta.MouseEnter += new MouseEnterEventHandler(log_eposta_enter);
        log_sifre.MouseEnter += new MouseEnterEventHandler(log_sifre_enter);
        reg_isim.MouseEnter += new MouseEnterEventHandler(reg_isim_enter);
        reg_eposta.MouseEnter += new MouseEnterEventHandler(reg_eposta_enter);
        reg_sifre.MouseEnter += new MouseEnterEventHandler(reg_sifre_enter);
		
		// The saved line is the email followed by '^', as WriteUserInfo writes it, so arr[1] is
		// empty; the login-tab call below then fills it with the placeholder unless that tab is
		// already selected.
		if (File.Exists(Application.persistentDataPath + "/wmusr.dat")) {
			string s = ReadUserInfo();
			if (s != string.Empty) {
				string[] arr = s.Split(new char[]{'^'});
				log_eposta.Text = arr[0];
				log_sifre.Text = arr[1];
			}
		}
		
		JQ.SetPosition(menu_top, "y", -45f);
		JQ.MoveY(menu_top, 45f, "slow", null);
		// Selects the login tab on entry; passing null and a default event works because the
		// handler reads neither argument.
		btn_girisYap_click(null, default(MouseEventArgs));
	}
	
	void Update() {
		// Once a keyboard closes its reference is dropped, so the field keeps its last text and
		// later frames skip it.
		if (_logEpostaKeyboard != null && _logEpostaKeyboard.active) log_eposta.Text = _logEpostaKeyboard.text;
		else _logEpostaKeyboard = null;
		
		if (_logSifreKeyboard != null && _logSifreKeyboard.active) log_sifre.Text = _logSifreKeyboard.text;
		else _logSifreKeyboard = null;

		if (_regIsimKeyboard != null && _regIsimKeyboard.active) reg_isim.Text = _regIsimKeyboard.text;
		else _regIsimKeyboard = null;
		
		if (_regEpostaKeyboard != null && _regEpostaKeyboard.active) reg_eposta.Text = _regEpostaKeyboard.text;
		else _regEpostaKeyboard = null;
		
		if (_regSifreKeyboard != null && _regSifreKeyboard.active) reg_sifre.Text = _regSifreKeyboard.text;
		else _regSifreKeyboard = null;
	}
	
	void btn_girisYap_click (object sender, MouseEventArgs e)
	{
		// Returns early if the login tab is already selected, so repeated clicks neither refill
		// nor re-fade it.
		if (btn_girisYap.StyleName == "btn main sel") return;
		btn_girisYap.StyleName = "btn main sel";
		btn_kaydol.StyleName = "btn main";
        // Empty fields get placeholder text, which the enter handlers check for and clear.
        if (log_eposta.Text == string.Empty) log_eposta.Text = "eposta";
		if (log_sifre.Text == string.Empty) log_sifre.Text = "00000";
		JQ.Show(menu_login);
		JQ.Hide(menu_register);
		JQ.Fade(menu_login, 0.4f, 1f, 0.6f, null);
	}
	
    void btn_kaydol_click (object sender, MouseEventArgs e)
	{
		if (btn_kaydol.StyleName == "btn main sel") return;
		btn_girisYap.StyleName = "btn main";
		btn_kaydol.StyleName = "btn main sel";
        if (reg_isim.Text == string.Empty) reg_isim.Text = "isim";
        if (reg_eposta.Text == string.Empty) reg_eposta.Text = "eposta";
        if (reg_sifre.Text == string.Empty) reg_sifre.Text = "sifre";
		JQ.Hide(menu_login);
		JQ.Show(menu_register);
		JQ.Fade(menu_register, 0.4f, 1f, 0.6f, null);
	}

	void btn_giris_click (object sender, MouseEventArgs e)
	{			
		// The email is lowercased and trimmed; the password is sent as typed.
		string mail = log_eposta.Text.ToLower().Trim();
		string pass = log_sifre.Text;
		
		if (mail.Length > 5 && pass.Length > 5) {
				WWWForm form = new WWWForm();
				form.AddField("__action", "app_login");
				form.AddField("usc", "YOUR_USC_CODE");
				form.AddField("eposta", mail);
				form.AddField("pwd", pass);
				StartCoroutine(Server.Send("wsapp.ashx", form, new HttpEvent(DoLogin)));
		}
		else {
			DoError("Hatalı giriş!");
		}
	}
	
	private void btn_bitir_click (object sender, MouseEventArgs e)
	{
		string mail = reg_eposta.Text.ToLower().Trim();
		string pass = reg_sifre.Text;
		
		if (mail.Length > 5 && pass.Length > 5) {
				WWWForm form = new WWWForm();
				form.AddField("__action", "app_register");
				form.AddField("usc", "YOUR_USC_CODE");
				form.AddField("isim", reg_isim.Text.Trim());
				form.AddField("eposta", mail);
				form.AddField("pwd", pass);
				// The password is also put in the login field; the reply goes to DoLogin just like
				// a login reply.
				log_sifre.Text = pass;
				StartCoroutine(Server.Send("wsapp.ashx", form, new HttpEvent(DoLogin)));
		}
		else {
			DoError("Hatalı giriş!");
		}
	}	
	
	void log_eposta_enter (object sender, Vector2 e)
	{	
		BitControl bc = sender as BitControl;		
		if (bc.Text == "eposta") bc.Text = string.Empty;		
		_logEpostaKeyboard = TouchScreenKeyboard.Open(bc.Text, TouchScreenKeyboardType.Default, false, false, false, false);						
	}

	void log_sifre_enter (object sender, Vector2 e)
	{
		BitControl bc = sender as BitControl;
		if (bc.Text == "00000") bc.Text = string.Empty;
		// Password keyboards always start empty instead of showing the field's current text.
		_logSifreKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false);
	}

	void reg_isim_enter (object sender, Vector2 e)
	{
		BitControl bc = sender as BitControl;
		if (bc.Text == "isim") bc.Text = string.Empty;
		_regIsimKeyboard = TouchScreenKeyboard.Open(bc.Text, TouchScreenKeyboardType.Default, false, false, false, false);
	}	

	void reg_eposta_enter (object sender, Vector2 e)
	{
		BitControl bc = sender as BitControl;
		if (bc.Text == "eposta") bc.Text = string.Empty;
		_regEpostaKeyboard = TouchScreenKeyboard.Open(bc.Text, TouchScreenKeyboardType.Default, false, false, false, false);
	}

    void reg_sifre_enter (object sender, Vector2 e)
	{
		BitControl bc = sender as BitControl;
		if (bc.Text == "sifre") bc.Text = string.Empty;
		_regSifreKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false);
	}
	
	private void DoLogin(WWW www) {
		if (www.error != null) {
			DoError("Bağlantı hatası! " + System.Environment.NewLine +"İnternet bağlantınızı kontrol edip tekrar deneyiniz.");
		} else if (www.text != string.Empty && www.text != "error") {			
			User.isLogin = true;
			User.Load(SimpleJSON.JSON.Parse(www.text));
			WriteUserInfo(User.eposta + "^");
			
			Application.LoadLevel("_loadMatch");
		}
		else {
			// A rejected login clears the password field before showing the message.
			log_sifre.Text = string.Empty;
			DoError("Hatalı giriş! Şifrenizi unuttuysanız talep ediniz.");	
		}
	}
	
	private void DoError(string msg) {
		info1.Text = msg;
		info1.Color = Color.yellow;
	}
		
	private void WriteUserInfo(string value) {
		string file  = Application.persistentDataPath + "/wmusr.dat";
		// FileMode.Create overwrites any earlier file, so only the email from the last successful
		// login is kept.
		using(FileStream fs = new FileStream(file, FileMode.Create)) {
			using (StreamWriter w = new StreamWriter(fs)) {
				w.WriteLine(value);
			}
		}
	}
	
	private string ReadUserInfo() {
		string file  = Application.persistentDataPath + "/wmusr.dat";
		string result = string.Empty;
		using(FileStream fs = new FileStream(file, FileMode.Open)) {
			using (StreamReader r = new StreamReader(fs)) {
				// Only the first line is read, which is the single line WriteUserInfo writes.
				result = r.ReadLine();
			}
		}
		return result;
	}
}
