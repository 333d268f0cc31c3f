using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds the match scene, runs the loop, feeds the input script and prints what the
/// screen shows whenever it changes and once a second.
/// </summary>
public static class Program
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	const string Usage = "usage: Start [--mode arcade|survival] [--league N] [--stage N] [--a NATION] [--b NATION] [--human-a] [--human-b] [--time SECONDS] [--seconds SECONDS] [--seed N] [--tip] [--input FILE]";
	/// <summary>
	/// The input script's commands and their arguments: k a key, n a number, h a public CGameUI
	/// handler, s any name.
	/// </summary>
	static readonly Dictionary<string, string> Commands = new Dictionary<string, string>
	{
		{ "keydown", "k" }, { "keyup", "k" }, { "axis", "sn" }, { "joystick", "nn" }, { "joystickend", "" }, { "call", "h" }, { "ok", "" }, { "cancel", "" },
		{ "set", "sn" },
	};
	/// <summary>The dialogs open, in the order they opened: the last is on top.</summary>
	static readonly List<CDialog> Opened = new List<CDialog>();

	public static int Main(string[] args)
	{
		MatchOptions options = new MatchOptions();
		float seconds = -1f;
		string input = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--mode": options.Mode = args[++i] == "survival" ? GameMode.SurvivalMode : GameMode.ArcadeMode; break;
				case "--league": options.League = int.Parse(args[++i]); break;
				case "--stage": options.Stage = int.Parse(args[++i]); break;
				case "--a": options.NationA = args[++i]; break;
				case "--b": options.NationB = args[++i]; break;
				case "--human-a": options.HumanA = true; break;
				case "--human-b": options.HumanB = true; break;
				case "--time": options.MatchTime = float.Parse(args[++i], Inv); break;
				case "--seconds": seconds = float.Parse(args[++i], Inv); break;
				case "--seed": options.Seed = int.Parse(args[++i]); break;
				case "--tip": options.HideButtonTip = false; break;
				case "--input": input = args[++i]; break;
				default: return Refuse("unknown option: " + args[i]);
			}
		}
		foreach (string nation in new[] { options.NationA, options.NationB })
		{
			if (nation != "" && CPlayerSetting.FindCharacter(nation) == null) return Refuse("unknown nation: " + nation);
		}
		if (seconds < 0f)
		{
			seconds = options.MatchTime + 60f;
		}
		List<string[]> script = new List<string[]>();
		if (input != null)
		{
			foreach (string line in File.ReadAllLines(input))
			{
				string text = line.Split('#')[0].Trim();
				if (text.Length > 0)
				{
					script.Add(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
					if (!Known(script.Last())) return Refuse("unknown input line: " + text);
				}
			}
			script = script.OrderBy(line => float.Parse(line[0], Inv)).ToList();
		}

		MatchScene.Build(options);
		CGameUI ui = (CGameUI)UnityEngine.Object.FindObjectOfType(typeof(CGameUI));
		int next = 0;
		float now = 0f, kickOffShown = -1f, lastPrint = -1f;
		string last = null;
		while (now < seconds)
		{
			for (; next < script.Count && float.Parse(script[next][0], Inv) <= now; next++)
			{
				Apply(ui, script[next]);
			}
			Host.Step();
			now += Host.FrameTime;
			OpenDialog();
			// The scene's kick-off effect calls HideKickOff when it has played, in game time.
			if (ui.FxKickOff.activeSelf)
			{
				if (kickOffShown < 0f) kickOffShown = Time.time;
				else if (Time.time - kickOffShown >= 1.5f) { ui.HideKickOff(); kickOffShown = -1f; }
			}
			if (Host.LoadedLevel != null)
			{
				Console.WriteLine("{0:F2} level {1} {2}", now, Host.LoadedLevel, Statics());
				return 0;
			}
			string screen = Screen(ui);
			if (screen != last || now - lastPrint >= 1f - 0.001f)
			{
				Console.WriteLine("{0:F2} {1} {2}", now, screen, MP(ui));
				last = screen;
				lastPrint = now;
			}
		}
		Console.WriteLine("{0:F2} level {1} {2}", now, Host.LoadedLevel ?? "(none)", Statics());
		return 0;
	}

	/// <summary>
	/// The match's counts per team: goals, shots the keeper faced, stuns, tackles, jumps.
	/// </summary>
	static string Statics()
	{
		int[,] s = CSingleton<CPlayerSetting>.Instance.Statics;
		return string.Format("statics A {0}/{1}/{2}/{3}/{4} B {5}/{6}/{7}/{8}/{9}",
			s[0, 0], s[0, 1], s[0, 2], s[0, 3], s[0, 4], s[1, 0], s[1, 1], s[1, 2], s[1, 3], s[1, 4]);
	}

	static int Refuse(string what)
	{
		Console.Error.WriteLine(what);
		Console.Error.WriteLine(Usage);
		return 2;
	}

	/// <summary>
	/// A script line that the start knows: a time, a known command and its arguments.
	/// </summary>
	static bool Known(string[] line)
	{
		string kinds;
		return line.Length >= 2 && Commands.TryGetValue(line[1], out kinds) && line.Length == kinds.Length + 2
			&& ("n" + kinds).Zip(line.Take(1).Concat(line.Skip(2)), (kind, arg) =>
				kind == 'k' ? Enum.IsDefined(typeof(KeyCode), arg)
				: kind == 'n' ? float.TryParse(arg, NumberStyles.Float, Inv, out _)
				: kind != 'h' || Handler(arg) != null).All(ok => ok);
	}

	static MethodInfo Handler(string name)
	{
		return typeof(CGameUI).GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
	}

	static void Apply(CGameUI ui, string[] cmd)
	{
		EasyJoystick joystick = Stick(ui).FindChild("Player1/MoveTurn").GetComponent<EasyJoystick>();
		switch (cmd[1])
		{
			case "keydown": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), cmd[2]), true); break;
			case "keyup": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), cmd[2]), false); break;
			case "axis": Input.SetAxis(cmd[2], float.Parse(cmd[3], Inv)); break;
			case "joystick": joystick.Touch(new Vector2(float.Parse(cmd[2], Inv), float.Parse(cmd[3], Inv))); break;
			case "joystickend": joystick.Release(); break;
			case "call": Handler(cmd[2]).Invoke(ui, null); break;
			case "ok": OpenDialog()?.OnClickOk(); break;
			case "cancel": OpenDialog()?.OnClickCancel(); break;
			case "set":
				// As ok and cancel, nothing without an open dialog that holds the control.
				Transform control = OpenDialog()?.transform.FindChild(cmd[2]);
				if (control == null) break;
				if (control.GetComponent<UISlider>() != null) control.GetComponent<UISlider>().value = float.Parse(cmd[3], Inv);
				else control.GetComponent<UIToggle>().value = cmd[3] == "1";
				break;
			default: throw new InvalidDataException("unknown input command: " + string.Join(" ", cmd));
		}
	}

	/// <summary>
	/// The dialog on top, the one opened last; the start calls it each frame to keep the order.
	/// </summary>
	static CDialog OpenDialog()
	{
		Opened.RemoveAll(d => !d || !d.gameObject.activeInHierarchy);
		Opened.AddRange(UnityEngine.Object.FindObjectsOfType(typeof(CDialog)).Cast<CDialog>().Except(Opened));
		return Opened.LastOrDefault();
	}

	/// <summary>
	/// One line of what is shown, MP aside (it changes every frame).
	/// </summary>
	static string Screen(CGameUI ui)
	{
		CSoccerPitch pitch = CSceneSingleton<CSoccerPitch>.Instance;
		List<string> shown = new List<string>();
		if (ui.FxKickOff.activeSelf) shown.Add("kickoff");
		if (CGameUI.GoalCamera != null && CGameUI.GoalCamera.enabled) shown.Add("goal");
		if (ui.LabelGameGoal.activeSelf) shown.Add("goallabel");
		if (CGameUI.JumpCamera != null && CGameUI.JumpCamera.enabled) shown.Add("jumpcam");
		if (ui.FxTimeOver.activeSelf) shown.Add("timeover");
		if (ui.FxSuddenDeath.activeSelf) shown.Add("suddendeath");
		if (ui.SuddenDeathBoard.activeSelf) shown.Add("suddendeathboard");
		if (ui.SurvivalBoard.activeSelf) shown.Add("survival[" + ChildLabel(ui.SurvivalBoard, "Label") + " balls " + ui.SurvivalBall.GetComponent<UILabel>().text + "]");
		if (ui.RoundGirl.activeSelf)
		{
			string girl = "roundgirl[";
			if (ui.RoundGirl.transform.FindChild("Label").gameObject.activeSelf) girl += ChildLabel(ui.RoundGirl, "Label") + " ";
			if (ui.RoundGirl.transform.FindChild("BonusBallLabel").gameObject.activeSelf) girl += "bonus ";
			girl += ChildLabel(ui.RoundGirl, "Player1/Name") + " vs " + ChildLabel(ui.RoundGirl, "Player2/Name") + "]";
			shown.Add(girl);
		}
		if (ui.TutorialBox.activeSelf) shown.Add("tutorial[" + ChildLabel(ui.TutorialBox, "Label") + "]");
		if (ui.TipObject.activeSelf) shown.Add("buttontip");
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(CDialog)))
		{
			CDialog dialog = (CDialog)o;
			string keys = ChildLabel(dialog.gameObject, "ButtonOk/Label") + "/" + ChildLabel(dialog.gameObject, "ButtonCancel/Label");
			if (dialog.gameObject.activeInHierarchy) shown.Add("dialog[" + dialog.name + (keys != "/" ? " " + keys : "") + "]");
		}
		string buttons = string.Join("/", Enumerable.Range(1, 3).Select(j => ChildLabel(Stick(ui).gameObject, "Player1/Button" + j + "/Label")));
		if (buttons != "//") shown.Add("buttons[" + buttons + "]");
		if (pitch.IsSingleGame()) shown.Add(Controls(ui));
		string players = string.Join(" ", pitch._team.Select(t =>
			t.name + ":" + t.GetFSM().CurrentState + "(" + string.Join(",", t.Players.Select(p => p.name + "=" + p.GetStateName())) + ")"));
		return string.Format("{0} {1} {2}-{3} {4} | {5} | ball={6} | {7}",
			ui.TimeLabel.text, ui.Nation[0].text, ui.Score[0].text, ui.Score[1].text, ui.Nation[1].text,
			string.Join(" ", shown), pitch.BallPlayer == null ? "-" : pitch.BallPlayer.name, players);
	}

	/// <summary>
	/// MP, and for a human player A the fills of its three buttons and the lit cells of the
	/// tackle/dash, fire and jump gauges.
	/// </summary>
	static string MP(CGameUI ui)
	{
		string mp = "| MP " + string.Join(" ", CSceneSingleton<CSoccerPitch>.Instance._team.Select(t => t.Players[1].name + "=" + ((int)t.Players[1].MP).ToString(Inv)));
		if (!ui.playerA.IsHuman) return mp;
		string fills = string.Join("/", Enumerable.Range(1, 3).Select(j => Stick(ui).FindChild("Player1/Button" + j).GetComponent<UISprite>().fillAmount.ToString("F2", Inv)));
		string gauges = string.Join("/", new[] { ui.TackleGuage, ui.FireGuage, ui.JumpGuage }.Select(g => g.Count(c => c.activeSelf)));
		return mp + " fill " + fills + " gauge " + gauges;
	}

	/// <summary>
	/// The on-screen controls: the joystick in use (Joystick[0] right-handed, [1] left-handed), the
	/// buttons that show, and the first button's anchor offsets (left, bottom, right, top).
	/// </summary>
	static string Controls(CGameUI ui)
	{
		Transform stick = Stick(ui);
		UIWidget first = stick.FindChild("Player1/Button1").GetComponent<UIWidget>();
		return string.Format("joystick[{0} buttons {1} button1 {2},{3},{4},{5}]", stick == ui.Joystick[0] ? "right" : "left",
			string.Concat(Enumerable.Range(1, 3).Where(j => stick.FindChild("Player1/Button" + j).gameObject.activeSelf)),
			first.leftAnchor.absolute, first.bottomAnchor.absolute, first.rightAnchor.absolute, first.topAnchor.absolute);
	}

	static Transform Stick(CGameUI ui)
	{
		return ui.Joystick[ui.Joystick[0].gameObject.activeSelf ? 0 : 1];
	}

	static string ChildLabel(GameObject go, string child)
	{
		Transform t = go.transform.FindChild(child);
		return t == null ? "" : t.GetComponent<UILabel>().text;
	}
}
