/*
 * xUnit tests that load the scene for each test, drive it with text commands through Commands.Run,
 * and check game state, UI texts and the console log. Until is the clock: it steps the game in
 * 0.02 s waits and records each enemy the first time it is alive, so tests can count spawns by
 * type and wave and time the gaps between them. The console is redirected into a StringWriter so
 * messages written through Debug.Log can be searched. Tests run one after another because they
 * share static state such as Host, Time, the console and GameState.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enemies.Damage;
using Headless;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene and plays it through the example's commands.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// Holds all console output of this test, including Debug.Log lines, which the stub writes to
	/// the console.
	/// </summary>
	private readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Enemies stay here after they are destroyed; such an enemy then tests false, which the walk
	/// test uses to count those that left.
	/// </summary>
	private readonly List<Enemy> seen = new List<Enemy>();
	/// <summary>
	/// frame counts Until's steps across all its calls in one test; lastSpawn is the frame on which
	/// the newest enemy was first seen.
	/// </summary>
	private int frame, lastSpawn;

	public GameTests()
	{
		// Redirected before loading so output written during the load lands in the log too.
		Console.SetOut(log);
		Scene.Load();
	}

	/// <summary>
	/// xUnit builds a new instance per test and disposes it afterwards, so every test starts from a
	/// freshly loaded scene.
	/// </summary>
	public void Dispose() => Host.Unload();

	private static void Play(params string[] commands) => Array.ForEach(commands, Commands.Run);

	/// <summary>
	/// The pointer over ground point (x, z), at the start zoom.
	/// </summary>
	private static string At(float x, float z) => FormattableString.Invariant($"mouse {640 + Scene.PixelsPerUnit * x} {360 + Scene.PixelsPerUnit * z}");

	/// <summary>
	/// Runs frames until done, noting every enemy that came out and the frame of the last; fails after max frames.
	/// </summary>
	private void Until(Func<bool> done, int max = 3000)
	{
		// done is checked before each step, so a condition that already holds runs no frame; i
		// counts only this call's steps for the limit.
		for (int i = 0; !done(); i++, frame++)
		{
			// With the default max of 3000 this allows 3000 waits of 0.02 s, 60 s of game time.
			Assert.True(i < max, "not reached in time");
			Play("wait 0.02");
			// ToList snapshots the new enemies so seen can grow inside the loop; one spawned and
			// destroyed within a single wait is never seen.
			foreach (Enemy e in Alive.Except(seen).ToList())
			{
				seen.Add(e);
				lastSpawn = frame;
			}
		}
	}

	/// <summary>
	/// Starts the next wave whenever the prep is shown, so that time runs on.
	/// </summary>
	private static bool KeepWavesComing()
	{
		// Returns true so it can lead an && in an Until condition and leave the decision to the
		// other term.
		if (Scene.WavePrep.activeInHierarchy)
			Play("start");
		return true;
	}

	/// <summary>
	/// Starts wave 1 and builds an archer beside the path at (-4.5, 0.5), then ends placement.
	/// </summary>
	private static void BuildArcher() => Play("start", "build 0", At(-4.5f, 0.5f), "click", "cancel");

	private List<Enemy> Seen(string type, int wave) => seen.Where(e => e.enemyData.name == type && e.Wave == wave).ToList();
	/// <summary>
	/// The fight tests treat this sum at the enemy's wave as a fresh enemy's Health.
	/// </summary>
	private static int Full(Enemy e) => e.enemyData.GetHealth(e.Wave) + e.enemyData.GetArmor(e.Wave);

	private static List<Enemy> Alive => Host.FindAll<Enemy>().ToList();
	/// <summary>
	/// The count texts sit at odd child indices, 2i+1: entry 0 at child 1, entry 1 at child 3.
	/// </summary>
	private static string BaseCount(int i) => Scene.Totals.GetChild(2 * i + 1).GetComponent<TextMeshProUGUI>().text;
	/// <summary>
	/// Scene.Get reads the counter's field named text by name.
	/// </summary>
	private static string Counter(int i) => ((TextMeshProUGUI)Scene.Get(Scene.Counters.GetChild(i).GetComponent<EnemyModCounter>(), "text")).text;
	private static Tower[] Towers => Host.FindAll<Tower>().ToArray();

	[Fact]
	public void Start_ShowsThePrepForWave1WithTimeFrozen()
	{
		Assert.True(Scene.WavePrep.activeInHierarchy);
		Assert.False(Scene.TowerPanel.activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "x4", "x1" }, new[] { BaseCount(0), BaseCount(1) });
		Assert.Equal(new[] { "120$", "100" }, new[] { Scene.Money.text, Scene.Life.text });
	}

	[Fact]
	public void Tune_CounterNeverGoesBelowZeroAndTheWaveSpawnsTheExtra()
	{
		// Two more then three less from 0 would give -1; the counter stops at 0.
		Play("more 0", "more 0", "less 0", "less 0", "less 0");
		Assert.Equal("0", Counter(0));
		// Grunts stay at the base 4 since their counter is back at 0; one more Runner turns the
		// base 1 into 2.
		Play("more 1", "start");
		Until(() => Scene.WavePrep.activeInHierarchy);
		Assert.Equal(4, Seen("Grunt", 1).Count);
		Assert.Equal(2, Seen("Runner", 1).Count);
	}

	[Fact]
	public void RunWave_SpawnsTheWaveThenThePrepComesBackForTheNextWave()
	{
		Play("start");
		Assert.True(Scene.TowerPanel.activeInHierarchy);
		Assert.False(Scene.WavePrep.activeInHierarchy);
		Assert.Equal(1, Time.timeScale);
		Until(() => Scene.WavePrep.activeInHierarchy);
		Assert.Equal(4, Seen("Grunt", 1).Count);
		Assert.Single(Seen("Runner", 1));
		// The time between waves (3 s) passes after the last spawn.
		Assert.InRange(frame - lastSpawn, 3 / Commands.FrameTime - 1, 3 / Commands.FrameTime + 1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "x5", "x2" }, new[] { BaseCount(0), BaseCount(1) });
	}

	[Fact]
	public void Walk_ProgressGrowsAndTheGoalCostsLifeOnceUntilGameOver()
	{
		Play("start");
		Until(() => Alive.Any());
		Enemy walker = Alive[0];
		float progress = 0;
		Until(() =>
		{
			KeepWavesComing();
			// Checked on every frame, so progress may never go back.
			Assert.True(walker.PathProgress >= progress);
			progress = walker.PathProgress;
			// No tower: each enemy gone reached the goal and cost its damage once.
			Assert.Equal(Math.Max(0, 100 - seen.Where(e => !e).Sum(e => e.enemyData.damageOnGoal)), GameState.Instance.LifePoints);
			return !walker;
		});
		// The walker is destroyed near the end of the path.
		Assert.InRange(progress, 0.9f, 1);
		// Waves keep coming until Host.QuitRequested, which Application.Quit sets.
		Until(() => KeepWavesComing() && Host.QuitRequested);
		Assert.Equal(0, GameState.Instance.LifePoints);
		Assert.Contains($"GAME OVER! Reached Wave: {GameState.Instance.WaveCount}", log.ToString());
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void OlderSpawner_SpawnsItsWaveAndAgainOnASecondStart()
	{
		Play("start");
		// Enemies with Wave -1 are the ones this test takes as Scene.OldSpawner's; its wave brings
		// a Grunt then a Runner.
		Until(() => seen.Count(e => e.Wave == -1) == 2);
		Assert.Equal(new[] { "Grunt", "Runner" }, seen.Where(e => e.Wave == -1).Select(e => e.enemyData.name));
		// A direct StartWave call must spawn the same two again.
		Scene.OldSpawner.StartWave(1);
		Until(() => seen.Count(e => e.Wave == -1) == 4);
	}

	[Fact]
	public void Build_OnAFreeCellOnlyAtItsCentreForItsPrice()
	{
		Play("start", "build 0", At(-0.3f, -0.3f));
		Assert.Equal("Archer errichten", Scene.StatTitle.text);
		// The preview is placed when the pointer enters a cell, not on every frame.
		Scene.Grid.Preview.transform.position = Vector3.zero;
		Play(At(-0.2f, -0.4f));
		Assert.Equal(Vector3.zero, Scene.Grid.Preview.transform.position);
		// Leaving the cell and coming back places the preview; the tower stands at the cell centre
		// (-0.5, 0, -0.5) and 120 $ drops to 20, a price of 100.
		Play(At(0.3f, -0.3f), At(-0.3f, -0.3f), "click");
		Assert.Equal(new Vector3(-0.5f, 0, -0.5f), Assert.Single(Towers).transform.position);
		Assert.Equal(20, GameState.Instance.Money);

		GameState.Instance.Money = 1000;
		// Neither the click on the occupied cell nor the one at (12, 0) builds; build 0 is then
		// chosen again.
		Play(At(0.3f, -0.3f), At(-0.3f, -0.3f), "click", At(12, 0), "click", At(2.5f, 2.5f), "build 0");
		Assert.Single(Towers);
		GameState.Instance.Money = 50;
		// 50 is under the price of 100, so the click builds nothing.
		Play(At(3.5f, -2.5f), "click");
		Assert.Single(Towers);
		GameState.Instance.Money = 1000;
		// Placement stayed active after the refused click, so the same spot now builds.
		Play("click");
		Assert.Equal(2, Towers.Length);

		// After cancel a click on a free cell builds nothing and closes the stat panel and
		// preview.
		Play("cancel", At(-2.5f, -2.5f), "click");
		Assert.Equal(2, Towers.Length);
		Assert.False(Scene.StatPanel.activeInHierarchy);
		Assert.False(Scene.Grid.Preview.activeSelf);
	}

	[Fact]
	public void Fight_AHomingShotHitsOnceAndAKillPaysOnce()
	{
		BuildArcher();
		Until(() => Alive.Any(e => e.Health > 0 && e.Health < Full(e)));
		Enemy hit = Alive.First(e => e.Health > 0 && e.Health < Full(e));
		// One arrow takes 10; another 0.1 s must not take more.
		Assert.Equal(Full(hit) - 10, hit.Health);
		Play("wait 0.1");
		Assert.Equal(Full(hit) - 10, hit.Health);

		Enemy target = Alive.First(e => e.Health > 0);
		int money = GameState.Instance.Money;
		// Two blows each worth the full health: the reward must be paid for the first only.
		var blow = new DamageData { amount = target.Health };
		target.GetComponent<IDamageReceiver>().Attack(blow);
		target.GetComponent<IDamageReceiver>().Attack(blow);
		Assert.Equal(money + target.enemyData.moneyRewardOnKill, GameState.Instance.Money);
	}

	[Fact]
	public void Fight_ASplashHitsEveryEnemyWithinItsRadiusAndNoneOutside()
	{
		Play("start", "build 1", At(-3.5f, -0.5f), "click", "cancel");
		Dictionary<Enemy, int> before = null;
		Until(() =>
		{
			bool shot = Host.FindAll<AOEProjectile>().Any();
			// An enemy not yet started gets its full health on its first frame.
			before = shot ? before : Alive.ToDictionary(e => e, e => e.Health > 0 ? e.Health : Full(e));
			return shot;
		});
		Vector3 blast = Host.FindAll<AOEProjectile>().Single().transform.position;
		Assert.Contains(before.Keys, e => e.Health < before[e]);
		foreach (var (enemy, health) in before)
		{
			Vector3 d = enemy.transform.position - blast;
			// Distance on the ground plane only; y is ignored.
			float away = MathF.Sqrt(d.x * d.x + d.z * d.z);
			// Between 1.9 and 2 nothing is checked, leaving a margin at the blast edge.
			if (away < 1.9f)
				Assert.Equal(health - 8, enemy.Health);
			else if (away > 2)
				Assert.Equal(health, enemy.Health);
		}
	}

	[Fact]
	public void Select_AClickOnATowerShowsItsStatsAndElsewhereClosesThem()
	{
		BuildArcher();
		// The pointer still rests on the archer, so this click selects it.
		Play("click");
		Assert.True(Scene.StatPanel.activeInHierarchy);
		Assert.Equal("Archer", Scene.StatTitle.text);
		Assert.Equal("Level 1 Schaden 10 Reichweite 4 Feuerrate 1",
			string.Join(" ", Scene.StatGrid.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.enabled).Select(t => t.text)));
		Play(At(3, 3), "click");
		Assert.False(Scene.StatPanel.activeInHierarchy);
	}

	[Fact]
	public void Camera_ScrollsAndZoomsWithinLimitsOnlyWhileTimeRuns()
	{
		Vector3 start = Scene.Camera.transform.position;
		// The pointer at the left edge and the wheel change nothing while time is frozen before
		// the first wave.
		Play("mouse 0 360", "wheel 1", "wait 1");
		Assert.Equal(start, Scene.Camera.transform.position);
		Play("start", "wait 2");
		Assert.Equal(-5, Scene.Camera.transform.position.x, 3);
		Play("mouse 640 360", "wheel 1", "wheel 1", "wheel 1", "wheel 1", "wait 3");
		// After four wheel steps and 3 s the height settles 6 below the start.
		Assert.Equal(start.y - 6, Scene.Camera.transform.position.y, 2);

		// A turned rig: the camera still zooms the way it faces, here straight down.
		Transform rig = Scene.Camera.transform.parent;
		rig.rotation = Quaternion.Euler(90, 0, 0);
		Scene.Camera.transform.localRotation = Quaternion.identity;
		// The wave may end meanwhile, and its prep would freeze the camera.
		Play("wheel -1");
		Until(() => KeepWavesComing() && MathF.Abs(Scene.Camera.transform.position.y - (start.y - 4)) < 0.0001f);
		// An unchanged z shows the camera moved only straight down along y.
		Assert.Equal(rig.position.z, Scene.Camera.transform.position.z, 2);
		Assert.Equal(start.y - 4, Scene.Camera.transform.position.y, 2);
	}

	[Fact]
	public void Looks_PreviewAndTowerModelsAttackTriggerFallbackGraphicAndSprites()
	{
		Play("start", "build 0", At(-4.5f, 0.5f));
		GameObject preview = Scene.Grid.Preview;
		// The preview casts no shadow and has its custom materials on; the built model has the
		// opposite.
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, preview.GetComponent<Renderer>().shadowCastingMode);
		Assert.True(preview.GetComponent<Spine.Unity.SkeletonRendererCustomMaterials>().enabled);
		Play("click", "cancel");
		Transform model = Towers[0].transform.GetChild(0);
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.On, model.GetComponent<Renderer>().shadowCastingMode);
		Assert.False(model.GetComponent<Spine.Unity.SkeletonRendererCustomMaterials>().enabled);
		// The trigger is found by the same StringToHash the stub's Animator uses.
		Until(() => model.GetComponent<Animator>().triggers.Contains(Animator.StringToHash("Attack")));

		Transform fallback = Scene.BuildList.GetChild(1);
		Assert.Same(fallback.GetComponent<Graphic>(), fallback.GetComponent<Button>().targetGraphic);
		Assert.True(fallback.GetComponent<Graphic>().enabled);

		// Euler angles come in 0 to 360, so a sprite tilted back reads between 271 and 359 with no
		// turn about y.
		Vector3 sprite = Alive[0].transform.GetChild(1).rotation.eulerAngles;
		Assert.Equal(0, sprite.y, 3);
		Assert.InRange(sprite.x, 271, 359);
	}

	[Fact]
	public void Rules_EnemyScalingByWaveTruncates()
	{
		// Scene.Get reads the scheduler's modificationData field; entry 1 is checked at several
		// waves.
		EnemyData runner = ((WaveModificationData)Scene.Get(WaveScheduler.Instance, "modificationData")).Enemies[1];
		Assert.Equal(new[] { 1, 2 }, new[] { runner.GetSpawnCount(1), runner.GetSpawnCount(3) });
		Assert.Equal(12, runner.GetHealth(2));
		Assert.Equal(5, runner.GetArmor(3));
	}

	[Fact]
	public void Rules_LifeStaysWithinZeroAndTheMaximum()
	{
		GameState state = GameState.Instance;
		// Life is clamped to 0 and to the maximum of 100.
		state.LifePoints = -5;
		Assert.Equal(0, state.LifePoints);
		state.LifePoints = 500;
		Assert.Equal(100, state.LifePoints);
		// Lowering the maximum pulls the current life down with it; the maximum itself stops at
		// 1000.
		state.MaxLifePoints = 50;
		Assert.Equal(50, state.LifePoints);
		state.MaxLifePoints = 5000;
		Assert.Equal(1000, state.MaxLifePoints);
	}

	[Fact]
	public void Rules_StopDisplayClosesOnlyTheStateShownOrAll()
	{
		BuildArcher();
		Play("click");
		// Data does not match the selected tower's display, so the panel stays; Instance does.
		TowerStat.Instance.StopDisplay(TowerStat.DisplayState.Data);
		Assert.True(Scene.StatPanel.activeInHierarchy);
		TowerStat.Instance.StopDisplay(TowerStat.DisplayState.Instance);
		Assert.False(Scene.StatPanel.activeInHierarchy);
		Play("build 0");
		// All closes the panel even in the state that build 0 opened.
		TowerStat.Instance.StopDisplay(TowerStat.DisplayState.All);
		Assert.False(Scene.StatPanel.activeInHierarchy);
	}
}
