// The host's part: plays the mod loader and the game around the mod for about a minute of battle,
// so the plug-in starts and the hacker uses its skills, then prints how the battle ended.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using BrireRen;
using DDPlugin;
using Landfall.TABS;
using Landfall.TABS.GameMode;
using UnityEngine;

// The game's content: weapons, unit blueprints, explosions, the map and the camera's shake.
GameObject arrow = new GameObject("Arrow");
arrow.AddComponent<MoveTransform>();
GameObject bow = new GameObject("Bow");
typeof(RangeWeapon).GetField("objectToSpawn", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bow.AddComponent<RangeWeapon>(), arrow);
GameObject sword = new GameObject("Sword");
sword.AddComponent<Weapon>();

UnitBlueprint hackerBlueprint = new UnitBlueprint { Name = "Hacker" };
UnitBlueprint[] enemyBlueprints = {
	new UnitBlueprint { Name = "Archer", RightWeapon = bow },
	new UnitBlueprint { Name = "Knight", LeftWeapon = sword, RightWeapon = sword },
	new UnitBlueprint { Name = "CROW Caller", RightWeapon = bow }
};
DM.ContentDatabase.Instance().LandfallContentDatabase.GetUnitBlueprints().Add(hackerBlueprint);
DM.ContentDatabase.Instance().LandfallContentDatabase.GetUnitBlueprints().AddRange(enemyBlueprints);
for (int i = 0; i < 73; i++) {
	new GameObject(i == 72 ? "E_ReaperDeath" : "E_Explosion" + i).AddComponent<Explosion>();
}
new GameObject("Map").AddComponent<MapSettings>().m_mapCenter = new Vector3(20f, 0f, 0f);
new GameObject("Main Camera").AddComponent<ScreenShake>();

// The mod loader: adds the plug-in class to an object of its own, which runs its Awake.
BepInPlugin info = typeof(Plugin).GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"[loader] Loading [{info.Name} {info.Version}]");
new GameObject("BepInEx_Manager").AddComponent<Plugin>();

// The battle: the hacker on red, whose prefab carries Hax, and enemies on blue at different distances.
Unit hacker = hackerBlueprint.Spawn(Vector3.zero, Quaternion.identity, Team.Red)[0].GetComponent<Unit>();
hacker.data.maxHealth = hacker.data.health = 5000f;
hacker.gameObject.AddComponent<Hax>();
List<Unit> units = new List<Unit> { hacker };
float[] distances = { 6f, 10f, 15f, 20f, 28f, 36f, 45f, 60f };
for (int i = 0; i < distances.Length; i++) {
	Vector3 place = Quaternion.Euler(new Vector3(0f, i * 45f, 0f)) * (Vector3.forward * distances[i]);
	units.Add(enemyBlueprints[i % enemyBlueprints.Length].Spawn(place, Quaternion.identity, Team.Blue)[0].GetComponent<Unit>());
}

GameObject projectile = null;
for (int frame = 0; frame < 60 * 60; frame++) {
	if (frame == 120) {
		// An archer's arrow reaches the hacker: each surface effect on the object hit gets its turn.
		projectile = new GameObject("Arrow(Clone)");
		projectile.transform.position = hacker.data.mainRig.position;
		projectile.AddComponent<MoveTransform>().velocity = new Vector3(-30f, 0f, 0f);
		projectile.AddComponent<ProjectileHit>();
		projectile.AddComponent<RemoveAfterSeconds>().seconds = 10f;
		Console.WriteLine("[game] An arrow hits the hacker at " + projectile.GetComponent<MoveTransform>().velocity);
		foreach (ProjectileSurfaceEffect effect in hacker.data.mainRig.gameObject.GetComponents<ProjectileSurfaceEffect>()) {
			effect.DoEffect(new HitData(), projectile);
		}
		Console.WriteLine("[game] The arrow flies on at " + projectile.GetComponent<MoveTransform>().velocity);
	}
	Frame.Step();
}

Console.WriteLine($"[game] After {Time.time:F1} s:");
foreach (Unit unit in units.Concat(UnityEngine.Object.FindObjectsOfType<Unit>()).Distinct()) {
	string state = unit == null ? "removed" : unit.data.Dead ? "dead" : "alive";
	Console.WriteLine($"  {unit.name,-28} {unit.Team,-4} health {unit.data.health,7:F1} {state,-8} at {unit.data.mainRig.position}");
}
Console.WriteLine("  The hacker's clothes: " + hacker.GetComponent<Renderer>().material.color);
Console.WriteLine("  The arrow: " + (projectile == null ? "removed" : "still flying"));
