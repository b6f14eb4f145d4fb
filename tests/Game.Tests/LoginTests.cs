/*
 * Tests registration and login against a WebService served over HttpListener on a free loopback
 * port, found by briefly opening a TcpListener on port 0. Some tests run the login scene
 * in-process through StartLogin and Login. Others start the game assembly as a separate dotnet
 * process with scripted commands and read what it prints. Ask calls the service's Answer directly,
 * without the game, to register an account or check a login. Dispose closes the listener, clears
 * WSAPP_URL and resets the engine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

// The web service stand-in answers on a free loopback port; WSAPP_URL points the game at it.
public class LoginTests : IDisposable
{
	/// <summary>
	/// This is the exact JSON that Answer returns for a good app_login of the account the tests
	/// register.
	/// </summary>
	const string Ali = "{\"id\":1,\"isim\":\"Ali Y\\u0131lmaz\",\"eposta\":\"ali@ornek.tr\"}";
	const string WrongLogin = "Hatalı giriş! Şifrenizi unuttuysanız talep ediniz.";
	readonly string _data = Play.NewDataFolder();
	readonly WebService _service;
	readonly HttpListener _listener;

	public LoginTests()
	{
		_service = new WebService(Path.Combine(Play.NewDataFolder(), "store.json"), "YOUR_USC_CODE");
		// Port 0 lets the system pick a free port; the probe is stopped so Serve can bind the same
		// port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		_listener = _service.Serve(port);
		Environment.SetEnvironmentVariable("WSAPP_URL", "http://127.0.0.1:" + port + "/");
		// The flag is cleared so a login from an earlier test cannot carry over.
		User.isLogin = false;
	}

	public void Dispose()
	{
		_listener.Close();
		Environment.SetEnvironmentVariable("WSAPP_URL", null);
		EngineHost.Reset();
	}

	string Ask(string action, string eposta, string pwd)
	{
		return _service.Answer(new Dictionary<string, string> { { "__action", action }, { "usc", "YOUR_USC_CODE" }, { "isim", "Ali Yılmaz" }, { "eposta", eposta }, { "pwd", pwd } });
	}

	// Init runs first and sends the player to the login scene, as it does when not testing.
	void StartLogin()
	{
		Play.Start("_init", _data);
		EngineHost.LoadScene("_menuLogin");
		// One second lets the login scene load after init.
		EngineHost.Advance(1);
	}

	void Login(string eposta, string pwd)
	{
		BitHost.Type("log_eposta", eposta);
		BitHost.Type("log_sifre", pwd);
		Play.Click("btn_giris", 2);
	}

	// Starts the player program as the README does, at the login scene, types the commands and gives back
	// all it printed.
	string RunPlayer(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		// ArgumentList passes each argument separately; the program is the assembly that holds
		// Scenes.
		foreach (string arg in new[] { typeof(Scenes).Assembly.Location, "--scene", "_menuLogin", "--data", _data }) start.ArgumentList.Add(arg);
		using (Process player = Process.Start(start))
		{
			// Commands go one per line, with quit appended; closing stdin ends the program's
			// input.
			player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			player.StandardInput.Close();
			// Reading stderr asynchronously while stdout is read to the end keeps either pipe from
			// filling and stalling the child.
			var errors = player.StandardError.ReadToEndAsync();
			string output = player.StandardOutput.ReadToEnd() + errors.Result;
			player.WaitForExit();
			return output;
		}
	}

	static void AssertMainMenuWithoutErrors(string output)
	{
		Assert.Contains("title \"MAIN MENU\"", output);
		Assert.DoesNotContain("error:", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void RegisteringLogsTheNewUserInAndLoadsTheMenu()
	{
		AssertMainMenuWithoutErrors(RunPlayer("click btn_kaydol", "type reg_isim \"Ali Yılmaz\"", "type reg_eposta Ali@Ornek.tr",
			"type reg_sifre gizli123", "click btn_bitir", "wait 2", "screen"));
		Assert.Equal(Ali, Ask("app_login", "ali@ornek.tr", "gizli123"));
		// The data folder's wmusr.dat then holds the email followed by '^'.
		Assert.Equal("ali@ornek.tr^", File.ReadAllText(Path.Combine(_data, "wmusr.dat")).Trim());
	}

	[Fact]
	public void ALoginLoadsTheMenuAndTheNextStartFillsTheEmailButNotThePassword()
	{
		Ask("app_register", "ali@ornek.tr", "gizli123");
		AssertMainMenuWithoutErrors(RunPlayer("type log_eposta ali@ornek.tr", "type log_sifre gizli123", "click btn_giris", "wait 2", "screen"));
		// The second run reuses the same data folder, so it sees what the first run saved.
		string next = RunPlayer("screen", "type log_sifre gizli123", "click btn_giris", "wait 2", "screen");
		Assert.Contains("log_eposta \"ali@ornek.tr\"", next);
		// The password field shows "00000", not the password typed in the first run.
		Assert.Contains("log_sifre \"00000\"", next);
		AssertMainMenuWithoutErrors(next);
	}

	[Fact]
	public void AWrongPasswordShowsTheWrongLoginLine()
	{
		Ask("app_register", "ali@ornek.tr", "gizli123");
		StartLogin();
		Login("ali@ornek.tr", "gizli124");
		Assert.Equal(WrongLogin, BitHost.Find("info1").Text);
		// After the refusal the password field is empty and the user is not logged in.
		Assert.Equal("", BitHost.Find("log_sifre").Text);
		Assert.False(User.isLogin);
	}

	[Fact]
	public void ATooShortEntryIsRefusedWithoutAsking()
	{
		// The service is closed first, so the expected refusal shows that "a@b" is turned away
		// before any request is made.
		_listener.Close();
		StartLogin();
		Login("a@b", "gizli123");
		Assert.Equal("Hatalı giriş!", BitHost.Find("info1").Text);
	}

	[Fact]
	public void AStoppedServiceShowsTheConnectionErrorLine()
	{
		_listener.Close();
		StartLogin();
		Login("ali@ornek.tr", "gizli123");
		Assert.StartsWith("Bağlantı hatası!", BitHost.Find("info1").Text);
	}
}
