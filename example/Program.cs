using System;
using System.Globalization;
using System.Linq;
using Headless;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene, then plays it from typed commands, one a line.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene.Load();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
	}
}

/// <summary>
/// Each command applies its input, then runs one frame of FrameTime; wait runs frames for its seconds.
/// </summary>
public static class Commands
{
	public const float FrameTime = 0.02f;
	private const string Left = "<Mouse>/leftButton";

	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.FirstOrDefault())
		{
			case null:
				return;
			case "mouse":
				Host.SetControl("<Mouse>/position", new Vector2(Number(w[1]), Number(w[2])));
				break;
			case "click":
				Press(Left);
				break;
			case "cancel":
				Press("<Keyboard>/escape");
				break;
			case "wheel":
				Host.SetControl("<Mouse>/scroll/y", Number(w[1]));
				Host.Frame(FrameTime);
				Host.SetControl("<Mouse>/scroll/y", 0f);
				return;
			case "build":
				ClickUi(Child(Scene.BuildList, w[1]), b => b.GetComponent<TowerBuildBtn>().Select());
				break;
			case "more":
				ClickUi(Child(Scene.Counters, w[1]), c => c.GetComponent<EnemyModCounter>().Increment());
				break;
			case "less":
				ClickUi(Child(Scene.Counters, w[1]), c => c.GetComponent<EnemyModCounter>().Decrement());
				break;
			case "start":
				ClickUi(Scene.StartButton.transform, _ => WaveScheduler.Instance.StartNextWave());
				break;
			case "wait":
				for (int i = Mathf.RoundToInt(Number(w[1]) / FrameTime); i > 0 && !Host.QuitRequested; i--)
					Host.Frame(FrameTime);
				return;
			case "show":
				Show();
				break;
			case "gizmos":
				Host.DrawGizmos();
				break;
			default:
				Console.WriteLine($"unknown command: {line}");
				return;
		}
		Host.Frame(FrameTime);
	}

	private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	private static Transform Child(Transform parent, string index) =>
		int.TryParse(index, out int i) && i >= 0 && i < parent.childCount ? parent.GetChild(i) : null;

	private static void Press(string control)
	{
		Host.SetControl(control, 1f);
		Host.SetControl(control, 0f);
	}

	/// <summary>
	/// A click on a shown UI button: the press reaches the input actions over UI, then the button's wired method runs.
	/// </summary>
	private static void ClickUi(Transform button, Action<Transform> wired)
	{
		if (button == null || !button.gameObject.activeInHierarchy)
		{
			Console.WriteLine("that button is not shown");
			return;
		}
		Host.PointerOverUI = true;
		Press(Left);
		Host.PointerOverUI = false;
		wired(button);
	}

	/// <summary>
	/// Prints what the screen shows, read from the scene's own objects.
	/// </summary>
	private static void Show()
	{
		Console.WriteLine($"wave {GameState.Instance.WaveCount} | money {Scene.Money.text} | life {Scene.Life.text}, bar {Scene.LifeBar.value:0.00} | time scale {Time.timeScale}");
		Console.WriteLine($"prep {Shown(Scene.WavePrep)} | tower list {Shown(Scene.TowerPanel)} | stats {Shown(Scene.StatPanel)}");
		if (Scene.StatPanel.activeInHierarchy)
			Console.WriteLine($"stats: {Scene.StatTitle.text} | " + string.Join(" ", Scene.StatGrid.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.enabled).Select(t => t.text)));
		for (int i = 0; i < Scene.BuildList.childCount; i++)
		{
			Transform b = Scene.BuildList.GetChild(i);
			Graphic target = b.GetComponent<Button>().targetGraphic;
			Console.WriteLine($"build {i}: {((TextMeshProUGUI)Scene.Get(b.GetComponent<TowerBuildBtn>(), "price")).text}, target {target?.GetType().Name} {target?.name}");
		}
		for (int i = 0; i < Scene.Counters.childCount; i++)
			Console.WriteLine($"counter {i}: {((TextMeshProUGUI)Scene.Get(Scene.Counters.GetChild(i).GetComponent<EnemyModCounter>(), "text")).text}"
				+ $", base {Scene.Totals.GetChild(2 * i + 1).GetComponent<TextMeshProUGUI>().text}");
		GameObject preview = Scene.Grid.Preview;
		if (preview)
			Console.WriteLine($"preview {Shown(preview)} at {preview.transform.position}, valid {Scene.Grid.IsValidBuildingPlacement}");
		foreach (Tower t in Host.FindAll<Tower>())
			Console.WriteLine($"tower {t.name} at {t.transform.position}, level {t.Level}");
		foreach (Enemy e in Host.FindAll<Enemy>())
			Console.WriteLine($"enemy {e.enemyData.Name}, health {e.Health} at {e.transform.position}, progress {e.PathProgress:0.00}");
		Console.WriteLine($"camera at {Scene.Camera.transform.position}");
	}

	private static string Shown(GameObject go) => go.activeInHierarchy ? "shown" : "hidden";
}
