/*
 * Walks the game through Host and Scenes as one player session and prints every observation
 * through Say. Main first points the data and cloud-save paths at a fresh temporary folder, unless
 * they are already set. It then registers the scenes and goes through start-up, sign-in, the menu,
 * the tutorial and level select. PlayLevel covers one level, from the loading screen to the saved
 * results, and runs twice. The second run enters from the end panel, so it reads the Scenes
 * statics rebuilt for the newer level. Scenes.Register has to run before any LoadScene, and each
 * static is read only after its scene was built.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the main path as a player would, writing what each step shows: start-up, sign-in and cloud load,
/// menu, tutorial, level select, loading screen, level 11 (build, upgrade, a rocket tower, turn the base, the waves and
/// the boss) and its end, then the same in level 12 from the end panel's Next.
/// </summary>
static class Program
{
	static void Say(string text) => Console.WriteLine("== " + text);

	static string Scene() => SceneManager.GetActiveScene().name + " (" + SceneManager.GetActiveScene().buildIndex + ")";

	static void Setting(string name, string value, string what)
	{
		// A value that is already set wins, so a caller can choose the folders and the player; an
		// empty value counts as unset and is replaced.
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name))) return;
		Environment.SetEnvironmentVariable(name, value);
		Say(name + " was not set: " + what + " " + value);
	}

	static void Tap(Vector3 world)
	{
		// Press, hold three frames, release, then two more frames, so the scene has frames to
		// react before the next step reads anything.
		Vector3 point = Scenes.ScreenPoint(world);
		Host.Pointer(point, true);
		Host.Frames(3);
		Host.Pointer(point, false);
		Host.Frames(2);
	}

	/// <summary>
	/// Uses activeInHierarchy, so an active object under a hidden parent is left out; the result is
	/// an empty string when none is shown.
	/// </summary>
	static string Active(params GameObject[] parts) => string.Join(", ", parts.Where(p => p.activeInHierarchy).Select(p => p.name));

	static string Money() => MoneyController.moneyText.text;

	static void Main()
	{
		string run = Directory.CreateTempSubdirectory("game-run").FullName;
		Setting("PERSISTENT_DATA_PATH", Path.Combine(run, "data"), "using the fresh folder");
		Setting("PLAYGAMES_SAVES", Path.Combine(run, "saves"), "using the fresh folder");
		Scenes.Register();

		Say("Start-up: scene 0");
		SceneManager.LoadScene(0);
		Host.Seconds(2);
		// True when the start-up has moved on to build index 1, the Menu scene that Scenes
		// registers.
		Say("scene " + Scene() + "; the start-up stopped at the genuine check, scene 1 loaded: " + (SceneManager.GetActiveScene().buildIndex == 1));

		// Set only now, so the start-up above ran without a player name unless the caller had set
		// one.
		Setting("PLAYGAMES_PLAYER", "Player One", "the example signs in as");
		Say("Behind the check: GameStart's next step, Run");
		// Started by name, so the string must match GameStart's method name.
		Scenes.gameStart.StartCoroutine("Run");
		Host.Seconds(2);
		MainMenu menu = Scenes.mainMenu;
		// Child 0 of playServices is the PlayerName label that Scenes.Menu builds.
		Say("scene " + Scene() + "; highscore " + menu.highscoreText.text + "; player " + menu.playServices.transform.GetChild(0).GetComponent<Text>().text
			+ "; shown: " + Active(menu.playServices, menu.loggedOutGoogle, menu.tutorial, menu.cloudSavePanel));

		Say("Menu: the level select button");
		Host.Press(Scenes.levelsButton);
		Host.Frames(2);
		Tutorial tutorial = menu.tutorial.GetComponent<Tutorial>();
		Say("the first time, the tutorial: shown " + Active(menu.tutorial) + ", page " + tutorial.GetComponent<Image>().sprite.name + ", level id " + tutorial.levelId);
		// One press for each tutorial page: Scenes gives the tutorial two sprites, so this presses
		// twice.
		foreach (Sprite page in tutorial.images) Host.Press(tutorial.GetComponent<Button>());
		Host.Frames(2);
		StageMenu stage1 = Scenes.levelMenu.levels[0];
		// Child 1 of each level entry is its Open button, which Scenes builds inactive; the ones
		// active now count as released levels.
		Say("scene " + Scene() + "; open levels of stage 1: " + string.Join(", ", stage1.stagesButtons.Where(b => b.transform.GetChild(1).gameObject.activeSelf).Select(b => b.name)));

		Say("Level select: level 11");
		// stagesButtons[0] of stage 1 is Level11, and its child 1 is the Open button.
		Host.Press(stage1.stagesButtons[0].transform.GetChild(1).GetComponent<Button>());
		Host.Frames(5);
		PlayLevel(11);

		Say("End panel: the next level");
		Host.Press(Scenes.endPanel.nextLevelButton.GetComponent<Button>());
		Host.Frames(5);
		PlayLevel(12);
	}

	/// <summary>Enters the level from the loading screen, builds, upgrades and turns, lets the waves come and reads the end.</summary>
	static void PlayLevel(int levelId)
	{
		LoadingScene loading = Scenes.loadingScene;
		// First throws if no loading text is active.
		Say("scene " + Scene() + "; shown: " + Active(loading.texts) + " \"" + loading.texts.First(t => t.activeSelf).GetComponent<Text>().text + "\", " + Active(loading.startButton));
		Host.Press(loading.startButton.GetComponent<Button>());
		Host.Frames(5);
		Say("scene " + Scene() + "; " + Money() + "; " + ScoreController.scoreText.text + "; core life " + Scenes.coreLife.life);

		TowerBase towerBase = Scenes.towerBase;
		BuildingMenue buildMenu = Scenes.buildingMenue;
		Say("Tap the tower base at " + Scenes.ScreenPoint(towerBase.transform.position));
		Tap(towerBase.transform.position);
		Say("shown: " + Active(buildMenu.gameObject, buildMenu.towerPart, buildMenu.upgradePart, towerBase.waveClickMark));
		Say("Build the blue tower; before " + Money());
		// By the towerColors and towerTypes arrays in Scenes, button 1 is type 1 colour 1, and
		// button 2 (used below) is type 2 colour 0.
		Host.Press(buildMenu.towerButtons[1]);
		Host.Frames(2);
		// actualTower is read as the prefab root; the Tower component sits at Root/Turret/Tower,
		// so it is found among the children.
		Tower tower = towerBase.actualTower.GetComponentInChildren<Tower>();
		// Reads _Color of the first material, which Scenes sets to MainColorTower, cast to Color32
		// for whole-number channels.
		Say("after " + Money() + "; tower colour " + (Color32)tower.GetComponent<MeshRenderer>().materials[0].GetColor("_Color") + "; menu shown: " + buildMenu.gameObject.activeSelf);

		Tap(towerBase.transform.position);
		Say("Tap again: shown: " + Active(buildMenu.towerPart, buildMenu.upgradePart, towerBase.waveClickMark) + "; upgrade price " + buildMenu.upgradePrice.text);
		Host.Press(buildMenu.upgradeButton);
		Host.Frames(2);
		Say("Upgrade: stage " + tower.upgradeStage + "; " + Money() + "; next price " + buildMenu.upgradePrice.text);
		Host.Press(buildMenu.closeButton);
		Host.Frames(2);

		// The parent is TowerControll, whose child 1 is TowerBase1 at z = 3, opposite the base
		// used above.
		TowerBase rocketBase = towerBase.transform.parent.GetChild(1).GetComponent<TowerBase>();
		Tap(rocketBase.transform.position);
		Host.Press(buildMenu.towerButtons[2]);
		Host.Frames(2);
		Say("Build the orange rocket tower on the other base: " + rocketBase.actualTower.name + "; " + Money() + "; lit wall sides: "
			+ string.Join(", ", Scenes.walls.SelectMany(w => w.GetComponent<BaseLight>().lights.Where(l => l.enabled).Select(l => w.name + "/" + l.name + " " + (Color32)l.color))));

		Transform bas = Scenes.movementBase.transform;
		Say("Circular swipe; base rotation before " + bas.eulerAngles.y);
		// Thirteen points from 0° to 120° in 10° steps, on a 350-pixel circle around (960, 540),
		// each held for one frame; for example, i = 3 gives 30° and the point (1263.1, 715).
		for (int i = 0; i <= 12; i++)
		{
			float a = i * 10 * Mathf.Deg2Rad;
			Host.Pointer(new Vector3(960 + 350 * (float)Math.Cos(a), 540 + 350 * (float)Math.Sin(a), 0), true);
			Host.Frames(1);
		}
		Host.Pointer(Input.mousePosition, false);
		// Three seconds for the base to finish turning before its rotation is read.
		Host.Seconds(3);
		Say("base rotation after " + bas.eulerAngles.y + "; tower base at " + towerBase.transform.position);

		Say("The waves come");
		// Each pass waits two seconds and counts 100, so the cap of 4500 allows 45 passes, 90
		// seconds of play.
		int frames = 0, cap = 4500;
		while (!Scenes.endPanel.gameObject.activeSelf && frames < cap)
		{
			Host.Seconds(2);
			frames += 100;
			// Boss wings are the objects tagged BossShip, with their life on the child Body;
			// rockets are counted among untagged objects that carry a Rocket.
			Say("t " + Time.timeSinceLevelLoad.ToString("F0") + " s: ships " + string.Join(" ", GameObject.FindGameObjectsWithTag("Ship").Select(g => g.name))
				+ "; boss wings " + string.Join(" ", GameObject.FindGameObjectsWithTag("BossShip").Select(g => g.GetComponent<Wing>().dead ? "dead" : "life " + g.GetComponentInChildren<HealthManager>().life))
				+ "; rockets flying " + GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.GetComponent<Rocket>() != null) + "; " + ScoreController.scoreText.text + "; " + Money()
				+ "; walls " + string.Join("/", Scenes.walls.Select(w => w.life)) + "; core " + Scenes.coreLife.life);
		}
		// Printed when the count has reached the cap.
		if (frames >= cap) Say("stopped after " + cap + " frames without an end");

		EndPanel end = Scenes.endPanel;
		Say("End panel: shown: " + Active(end.endlessPart, end.levelPart, end.losePart, end.pausePart, end.newHighscoreMark, end.nextLevelButton)
			+ "; " + end.scoreText.text + "; medal colour " + (Color32)end.medal.color);
		// Reads the stored results after the end panel, plus the file names in the cloud-save
		// folder chosen in Main.
		Say("saved: medal of level " + levelId + " " + SaveManager.GetLevelMedal(levelId) + ", level score " + SaveManager.GetLevelScore(levelId) + ", released level " + SaveManager.GetActualLevel()
			+ "; cloud save files " + string.Join(", ", Directory.GetFiles(Environment.GetEnvironmentVariable("PLAYGAMES_SAVES")).Select(Path.GetFileName)));
	}
}
