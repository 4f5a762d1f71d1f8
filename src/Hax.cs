using System.Collections.Generic;
using System.Linq;
using BrireRen.Legacy;
using BrireRen.Skillset;
using BrireRen.StupidUtility;
using Landfall.TABS;
using UnityEngine;

namespace BrireRen {
	/// <summary>
	/// Makes its unit the hacker: it aims at the nearest enemy and, whenever no skill runs, uses
	/// one at random.
	/// </summary>
	public class Hax : MonoBehaviour {
		public Unit hacker;
		public DataHandler data;
		public Unit shortest;
		public Coroutine performingSkill;
		/// <summary>
		/// Units the hacker leaves alone; its own unit is the first.
		/// </summary>
		public List<Unit> existanceBlacklist = new List<Unit>();
		public bool isPossessed = false;
		public Team mySpecificTeam;
		public List<HackSkill> skills = new List<HackSkill>() {
			new EruptionLaser(),
			new HeatVisionShots(),
			new LightSpeedDashes(),
			new SoulConsumption(),
			new Telekinesis(),
			new UnitReversal()
		};

		/// <summary>
		/// Kills the victim at once, credited to the hacker; with destroy the unit is removed too.
		/// </summary>
		public static void HacKill(Hax hacks, Unit victim, bool destroy) {
			victim.data.healthHandler.Die(hacks.hacker);
			if (destroy) {
				victim.DestroyUnit();
			}
		}

		private void Start() {
			hacker = GetComponent<Unit>();
			data = hacker.data;
			mySpecificTeam = hacker.Team;
			existanceBlacklist.Add(hacker);

			ShitLoader3000.Init();
			TotallyRealNames.Populate();
			// AliasesCount is the last index, so the upper bound is one past it.
			hacker.name = DrHaxSystem.fakeNames[Random.Range(0, DrHaxSystem.AliasesCount + 1)];
			DrHaxSystem.Log(LogLevel.Info, "The hacker goes by " + hacker.name);

			data.mainRig.gameObject.AddComponent<ProjectileConsumption>();
			foreach (Renderer clothes in GetComponentsInChildren<Renderer>()) {
				if (clothes.GetComponent<BeGlitchy>() == null) {
					clothes.gameObject.AddComponent<BeGlitchy>();
				}
			}
		}

		private void Update() {
			shortest = FindObjectsOfType<Unit>()
				.Where(unit => unit.Team != mySpecificTeam && !unit.data.Dead && !existanceBlacklist.Contains(unit))
				.OrderBy(unit => Vector3.Distance(unit.data.mainRig.position, data.mainRig.position))
				.FirstOrDefault();
			if (shortest == null || performingSkill != null) return;

			HackSkill skill = skills[Random.Range(0, skills.Count)];
			if (Random.value < skill.Unfavorability || !skill.CanPerform(this)) return;
			skill.repeats = 0;
			DrHaxSystem.Log(LogLevel.Info, skill.Name);
			skill.Use(this, false);
		}
	}
}
