// Plays Unity's part: builds the gameplay scene in code, as Unity would load it, runs frames and turns typed moves
// into the taps, triggers and animation events that the scene would send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BeeAdsSDK;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Example
{
	/// <summary>
	/// Build sets these on every load of the gameplay scene, so after a reload they point at the
	/// new objects; before the first load they are null.
	/// </summary>
	public static GameplayHandlerScript handler;
	public static PlayerControlMove player;
	public static SmoothFollow follow;
	public static Collider[] coins;
	public static Collider fire;
	/// <summary>
	/// Every label Build creates, in creation order; Status prints only those whose object is
	/// active in the hierarchy.
	/// </summary>
	static List<Text> texts;
	static GameObject[] panels;

	/// <summary>
	/// Scenes are registered in build order: MainMenu is index 0 and Gameplay is index 1. The load
	/// move passes that index to Engine.Load, and Application.loadedLevel reports it.
	/// </summary>
	static Example()
	{
		Engine.AddScene("MainMenu", () => { });
		Engine.AddScene("Gameplay", Build);
	}

	/// <summary>
	/// Loads the gameplay scene at once, then reads one move per input line until input ends,
	/// echoing each move and printing the status after it.
	/// </summary>
	public static void Main()
	{
		Move("load");
		Console.WriteLine(Status());
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.WriteLine("> " + line);
			Move(line);
			Console.WriteLine(Status());
		}
	}

	/// <summary>Builds the gameplay scene with every inspector field wired.</summary>
	static void Build()
	{
		// Build runs again on every load, so the list starts empty each time; otherwise labels of
		// earlier loads would also appear in Status.
		texts = new();
		var h = handler = Add<GameplayHandlerScript>("handler");
		h.clicklSound = new[] { Add<AudioSource>("click"), Add<AudioSource>("fail sound") };
		h.Lvls = New("levels");
		h.Levels = Enumerable.Range(1, 10).Select(i =>
		{
			var level = New("Level " + i, h.Lvls);
			New("start", level);
			// Each level ends 10 further on than the one before: Level 1 ends at z 50, Level 10 at
			// z 140.
			New("end", level).transform.position = new Vector3(0, 0, 40 + 10 * i);
			return level;
		}).ToArray();

		// The car is created inactive, so Engine.Load sends its behaviours no OnEnable, and
		// Engine.Frame gives them no Start or updates until the play move activates it.
		var car = New("player", active: false);
		car.tag = "Player";
		h.player = car.transform;
		player = car.AddComponent<PlayerControlMove>();
		Add<AudioSource>("steer sound", car);
		// One controller object is both the Animator's and player.road, so tests can compare by
		// reference and Status can print its name.
		player.road = car.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "road" };
		player.turn = new RuntimeAnimatorController { name = "turn" };
		player.coin = new AudioClip();
		player.particls = car.AddComponent<ParticleSystem>();
		player.particlsComplete = car.AddComponent<ParticleSystem>();
		// Each model hangs under the player object with its wheel as child 0, which Status reads
		// for the wheel angle.
		h.Cars = Enumerable.Range(1, 3).Select(i =>
		{
			var model = New("car " + i, car);
			Add<rotationScript>("wheel", model);
			return model;
		}).ToArray();
		h.playerFake = New("playerFake");
		h.CarsFake = Enumerable.Range(1, 3).Select(i => New("fake car " + i, h.playerFake)).ToArray();

		h.Revive = New("Revive", active: false);
		h.playDia = New("playDia", active: false);
		h.failDia = New("failDia", active: false);
		h.completeDia = New("completeDia", active: false);
		h.MainMenu = New("MainMenu");
		h.count = New("count", active: false);
		panels = new[] { h.Revive, h.playDia, h.failDia, h.completeDia, h.MainMenu, h.count, h.playerFake };

		var hud = New("hud");
		h.ScoreGameplay = Label("score", hud);
		h.currentLvl = Label("level now", hud);
		h.nextLvl = Label("level next", hud);
		h.cashText = player.cashText = Label("cash", hud);
		h.Bar = Add<Image>("bar", hud);
		h.LevelText = Label("level", h.MainMenu);
		h.cashTexM = Label("menu cash", h.MainMenu);
		h.LevelTextComplete = Label("cleared", h.completeDia);
		h.CurrentScoreCompl = Label("complete score", h.completeDia);
		h.BestScoreCompl = Label("complete best", h.completeDia);
		h.CurrentScoreFail = Label("fail score", h.failDia);
		h.BestScoreFail = Label("fail best", h.failDia);

		h.tyre = Add<AudioSource>("tyre").gameObject;
		h.engines = Add<AudioSource>("engine").gameObject;
		h.images1 = Add<Animator>("images1").gameObject;
		h.image2 = Add<Animator>("image2").gameObject;

		// The camera stays inactive until play, so its Start runs only once the tagged player is
		// active.
		follow = New("camera", active: false).AddComponent<SmoothFollow>();
		follow.rotationDamping = 3;
		follow.heightDamping = 2;
		Add<AdsSDKManager>("ads");
		// The move "coin 1" sends coins[0] to the player, and "coin 2" sends coins[1].
		coins = Enumerable.Range(1, 2).Select(i =>
		{
			var coin = New("coin " + i);
			coin.tag = "Coin";
			coin.AddComponent<AudioSource>();
			coin.AddComponent<MeshRenderer>();
			return coin.AddComponent<Collider>();
		}).ToArray();
		fire = Add<Collider>("fire");
		fire.gameObject.tag = "Fire";
	}

	/// <summary>
	/// Each GameObject registers with Engine when constructed; the parent is set before SetActive
	/// so activation is judged within the hierarchy.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, bool active = true)
	{
		var gameObject = new GameObject(name);
		if (parent)
			gameObject.transform.parent = parent.transform;
		gameObject.SetActive(active);
		return gameObject;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => New(name, parent).AddComponent<T>();

	static Text Label(string name, GameObject parent)
	{
		var text = Add<Text>(name, parent);
		texts.Add(text);
		return text;
	}

	public static void Move(string line)
	{
		// An empty word is appended so w[1] exists for one-word moves, and the Length checks count
		// it: "pref KEY VALUE" gives 4 entries and "run SECONDS" gives 3. A move with a missing or
		// extra word falls to the default case.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
		var car = player?.gameObject;
		// While the main menu scene is loaded, only pref, load and run are accepted; any other
		// move is blanked so it reaches the default case, because the gameplay objects it would
		// use are not loaded.
		if (Application.loadedLevel == 0 && w[0] is not ("pref" or "load" or "run"))
			w[0] = "";
		try
		{
			switch (w[0])
			{
				// int.Parse and float.Parse throw FormatException on text that is not a number,
				// and the catch below turns that into the usage line too.
				case "pref" when w.Length == 4: PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
				case "load": Engine.Load(1); break;
				case "play":
					handler.playClick();
					// The countdown's end: the player first, since SmoothFollow.Start looks it up by its tag.
					car.SetActive(true);
					follow.gameObject.SetActive(true);
					break;
				case "run" when w.Length == 3: Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "down": player.clickDown(); break;
				case "up": player.clickUp(); break;
				case "coin" when w[1] is "1" or "2": car.SendMessage("OnTriggerEnter", coins[int.Parse(w[1]) - 1]); break;
				case "fire": car.SendMessage("OnTriggerEnter", fire); break;
				case "road": car.SendMessage("OnTriggerExit", fire); break;
				case "spark": car.SendMessage("eventCall"); break;
				case "finish": car.SendMessage("eventCompleteCall"); break;
				case "fail": handler.FailDia(); break;
				// Engine.Load applies a pending scene only at the end of a frame, so one frame is
				// run here; any load the click requests then takes effect before Status runs.
				case "next": handler.NextClick(); Engine.Frame(); break;
				case "restart": handler.RestartClick(); Engine.Frame(); break;
				case "back": handler.backClick(); Engine.Frame(); break;
				default: throw new FormatException();
			}
		}
		catch (FormatException)
		{
			Console.WriteLine("moves: pref KEY VALUE, load, play, run SECONDS, down, up, coin 1|2, fire, road, spark, finish, fail, next, restart, back");
		}
	}

	public static string Status()
	{
		if (Application.loadedLevel == 0)
			return "scene MainMenu";
		var animator = player.GetComponent<Animator>();
		// The first model whose own flag is active gives the car's name in the status.
		var model = handler.Cars.First(c => c.activeSelf);
		return "scene " + Engine.Scene + ": "
			+ string.Join(", ", texts.Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject.name + " \"" + t.text + "\""))
			+ $" | bar {handler.Bar.fillAmount:0.00} | {model.name} at z {player.transform.position.z:0.00} | camera {follow.distance}"
			+ $" | wheels {(rotationScript.rotateWheel ? "turning" : "still")} at {model.transform.GetChild(0).eulerAngles.x:0} | Left {animator.GetBool("Left")}, {animator.runtimeAnimatorController.name}"
			+ " | panels " + string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name));
	}
}
