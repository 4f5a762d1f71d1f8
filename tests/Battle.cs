using System.Collections.Generic;
using System.Reflection;
using BrireRen;
using BrireRen.ClothesCheats;
using BrireRen.Skillset;
using BrireRen.StupidUtility;
using DDPlugin;
using Landfall.TABS;
using Landfall.TABS.GameMode;
using UnityEngine;
using Xunit;

// The scene and the mod's static state are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game and the loader around the mod, as the example plays them: the content, the plug-in,
/// and a hacker and enemies in battle, removed after each test.
/// </summary>
public abstract class Battle : System.IDisposable {
	protected static readonly GameObject arrow = new GameObject("Arrow");
	protected static readonly UnitBlueprint archer;

	static Battle() {
		GameObject bow = new GameObject("Bow");
		typeof(RangeWeapon).GetField("objectToSpawn", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bow.AddComponent<RangeWeapon>(), arrow);
		archer = new UnitBlueprint { Name = "Archer", RightWeapon = bow };
		DM.ContentDatabase.Instance().LandfallContentDatabase.GetUnitBlueprints().AddRange(new[] { archer, new UnitBlueprint { Name = "CROW", RightWeapon = bow } });
		for (int i = 0; i < 73; i++) {
			new GameObject(i == 72 ? "E_ReaperDeath" : "E_Boom").AddComponent<Explosion>();
		}
		new GameObject("Map").AddComponent<MapSettings>().m_mapCenter = new Vector3(50f, 0f, 0f);
		new GameObject("BepInEx_Manager").AddComponent<Plugin>();
		ShitLoader3000.Init();
	}

	/// <summary>
	/// A unit on red at the origin carrying Hax, with only the given skills.
	/// </summary>
	protected static Hax Hacker(params HackSkill[] skills) {
		Hax hax = archer.Spawn(Vector3.zero, Quaternion.identity, Team.Red)[0].AddComponent<Hax>();
		hax.skills = new List<HackSkill>(skills);
		return hax;
	}

	protected static Unit Enemy(float x) {
		return archer.Spawn(new Vector3(x, 0f, 0f), Quaternion.identity, Team.Blue)[0].GetComponent<Unit>();
	}

	protected static void Run(float seconds) {
		for (int frame = 0; frame < seconds * 60f; frame++) {
			Frame.Step();
		}
	}

	public void Dispose() {
		foreach (Unit unit in Object.FindObjectsOfType<Unit>()) {
			unit.DestroyUnit();
		}
		ClothesCheat.lockOn = null;
	}
}
