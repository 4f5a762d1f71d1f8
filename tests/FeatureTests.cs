/*
 * Runs each feature of the mod through the shared Battle fixture. A test spawns a hacker with
 * chosen skills and enemies from the archer blueprint, advances the scene with Frame.Step or Run,
 * then asserts on unit state, components and static tables. Tests rely on statics such as
 * ClothesCheat.timeBeforeSwitch and lockOn. They also rely on Dispose destroying every Unit found,
 * and with parallelization off each test starts from a scene emptied of units.
 */
using System.Linq;
using BrireRen;
using BrireRen.ClothesCheats;
using BrireRen.Skillset;
using BrireRen.StupidUtility;
using BrireRen.VFX;
using Landfall.TABS;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the mod does, through the plug-in and Hax as the game joins them.
/// </summary>
public class FeatureTests : Battle {
	[Fact]
	public void PluginColoursTheHackersClothesButNotThoseMarkedDont() {
		Hax hax = Hacker();
		GameObject cape = new GameObject("Cape");
		cape.AddComponent<MeshRenderer>();
		cape.AddComponent<BeGlitchy>().dont = true;
		// A zero wait lets the clothes pattern apply within the three frames that Run(0.05f) steps
		// (0.05 × 60 = 3).
		ClothesCheat.timeBeforeSwitch = 0f;
		Run(0.05f);
		// The test compares against the current pattern's colour at this frame's time, so the
		// check holds whichever pattern was dealt.
		Assert.Equal(ClothesCheat.current.GetColor(Time.time), hax.GetComponent<Renderer>().material.color);
		// The cape's BeGlitchy.dont flag must keep its renderer at the default white.
		Assert.Equal(Color.white, cape.GetComponent<Renderer>().material.color);
		Object.Destroy(cape);
	}

	[Fact]
	public void HackerTakesAnAliasGuardsItselfAndUsesASkillOnTheNearestEnemy() {
		Hax hax = Hacker(new HeatVisionShots());
		Unit near = Enemy(10f);
		Enemy(20f);
		// One frame is expected to be enough to pick an alias, add both guard components and start
		// a skill on the enemy at 10 rather than the one at 20.
		Frame.Step();
		Assert.Contains(hax.hacker.name, DrHaxSystem.fakeNames);
		Assert.Contains(hax.hacker, hax.existanceBlacklist);
		Assert.NotNull(hax.GetComponent<ProjectileConsumption>());
		Assert.NotNull(hax.GetComponent<BeGlitchy>());
		Assert.Same(near, hax.shortest);
		Assert.NotNull(hax.performingSkill);
	}

	[Fact]
	public void InitLoadsUnitsProjectilesExplosionsSpritesAndSounds() {
		// No frames are stepped here, because these tables are filled by ShitLoader3000.Init in
		// the fixture's static constructor.
		Assert.Same(archer, ShitLoader3000.units["Archer"]);
		Assert.Same(arrow, DrHaxSystem.projectiles["Archer_R"]);
		// The bow is set only as RightWeapon, so no left-hand key is expected; CROW shares the bow
		// but must still get no projectile entry.
		Assert.DoesNotContain("Archer_L", DrHaxSystem.projectiles.Keys);
		Assert.DoesNotContain("CROW_R", DrHaxSystem.projectiles.Keys);
		// The key is expected to be the explosion's index followed by its name; the fixture names
		// only the object at i == 72 E_ReaperDeath.
		Assert.Equal("E_ReaperDeath", ShitLoader3000.explosions["72E_ReaperDeath"].name);
		Assert.Equal(4, ShitLoader3000.sprites["Shockwave"].texture.width);
		Assert.Equal(13, ShitLoader3000.sounds.Values.Count(clip => clip != null));
	}

	[Fact]
	public void EruptionLaserBurnsUnitsAroundTheMapCentre() {
		Hax hax = Hacker(new EruptionLaser());
		// The victim stands 2 units from the map centre that the fixture puts at x = 50, far from
		// the hacker at the origin, whose health must stay at 100 through 840 frames.
		Unit victim = Enemy(52f);
		Run(14f);
		Assert.True(victim.data.Dead);
		Assert.Equal(100f, hax.data.health);
	}

	[Fact]
	public void LaserVisionShootsOnceAndAgainUntilMaxRepeats() {
		HeatVisionShots shots = new HeatVisionShots();
		Hacker(shots);
		Unit victim = Enemy(10f);
		Frame.Step();
		// The loop steps until repeats reads -1, which ends a chain, and stops at 600 frames (ten
		// seconds) so a chain that never ends fails the assertion instead of hanging.
		for (int frame = 0; frame < 600 && shots.repeats != -1; frame++) {
			Frame.Step();
		}
		Assert.Equal(95f, victim.data.health);
	}

	[Fact]
	public void LightspeedDashesRushTheHackerToItsTarget() {
		Hax hax = Hacker(new LightSpeedDashes());
		Enemy(30f);
		Run(0.5f);
		// Half a second is 30 frames; passing x = 20 toward the enemy at 30 shows the dash crossed
		// most of the gap.
		Assert.True(hax.data.mainRig.position.x > 20f);
	}

	[Fact]
	public void SoulDevouringKillsItsTargetAndEndsWhenNoEnemyIsLeft() {
		Hax hax = Hacker(new SoulConsumption());
		Unit victim = Enemy(10f);
		Run(0.5f);
		Assert.True(victim.data.Dead);
		// The victim is dead but not yet destroyed, so Unity's null check still sees the object.
		Assert.False(victim == null);
		Run(2f);
		Assert.Null(hax.performingSkill);

		// The last victim removed during its trail.
		victim = Enemy(10f);
		Run(0.4f);
		victim.DestroyUnit();
		Run(2f);
		Assert.Null(hax.performingSkill);
	}

	[Fact]
	public void TelekinesisPullsTheTargetIn() {
		Hax hax = Hacker(new Telekinesis());
		Unit victim = Enemy(30f);
		Run(0.5f);
		Assert.True(victim.data.mainRig.position.x < 15f);
		// The hacker's rig must stay at the origin, because the pull moves only the target.
		Assert.Equal(Vector3.zero, hax.data.mainRig.position);
	}

	[Fact]
	public void UnitConversionTurnsTheTargetIntoAnAllyButSparesAnotherHacker() {
		Hax hax = Hacker(new UnitReversal());
		Unit victim = Enemy(10f);
		Run(0.2f);
		// The enemy object is expected to be gone, replaced by a new red unit at the same spot
		// with the same name.
		Assert.True(victim == null);
		Unit ally = Object.FindObjectsOfType<Unit>().Single(unit => unit.Team == Team.Red && unit != hax.hacker);
		Assert.Equal("Archer", ally.name);
		Assert.Equal(10f, ally.data.mainRig.position.x);
		Assert.Equal(999999f, ally.GetComponent<WeaponHandler>().rightWeapon.levelMultiplier);

		// Setting shortest directly skips target search, so CanPerform is judged against a unit
		// that also carries Hax.
		hax.shortest = Enemy(20f);
		hax.shortest.gameObject.AddComponent<Hax>();
		Assert.False(new UnitReversal().CanPerform(hax));
	}

	[Fact]
	public void ProjectilesThatHitTheHackerTurnBackAndAreRemovedSoon() {
		Hax hax = Hacker();
		Frame.Step();
		// Both shots fly toward the hacker at -30 on x; only one gets RemoveAfterSeconds, so
		// removal is checked both with and without that component.
		GameObject shot = Shot(), bare = Shot();
		shot.AddComponent<RemoveAfterSeconds>().seconds = 10f;
		foreach (ProjectileSurfaceEffect effect in hax.data.mainRig.gameObject.GetComponents<ProjectileSurfaceEffect>()) {
			// Only the shot's return value is asserted; bare is passed through the same effects
			// without a check.
			Assert.False(effect.DoEffect(new HitData(), shot));
			effect.DoEffect(new HitData(), bare);
		}
		// The hit must reverse the velocity from -30 to +30 on x.
		Assert.Equal(30f, shot.GetComponent<MoveTransform>().velocity.x);
		Run(0.05f);
		// Both shots must be gone after three frames, even though RemoveAfterSeconds asked for 10
		// seconds.
		Assert.True(shot == null);
		Assert.True(bare == null);
	}

	/// <summary>
	/// Builds a projectile object named like a spawned arrow clone, moving at -30 on x and carrying
	/// a ProjectileHit.
	/// </summary>
	static GameObject Shot() {
		GameObject shot = new GameObject("Arrow(Clone)");
		shot.AddComponent<MoveTransform>().velocity = new Vector3(-30f, 0f, 0f);
		shot.AddComponent<ProjectileHit>();
		return shot;
	}

	[Fact]
	public void ALockedSpecialPatternMakesTheClothesGlow() {
		Hax hax = Hacker();
		// Locking a pattern makes ChooseNew return it, as RuleTests checks.
		ClothesCheat.lockOn = new ENRAGED_PULSE();
		ClothesCheat.timeBeforeSwitch = 0f;
		Run(0.05f);
		Material clothes = hax.GetComponent<Renderer>().material;
		Assert.Equal(0f, clothes.color.g);
		Assert.True(clothes.IsKeywordEnabled("_EMISSION"));
		// Emission red is expected to be three times the base red, to four decimal places.
		Assert.Equal(clothes.color.r * 3, clothes.GetColor("_EmissionColor").r, 4);
	}

	[Fact]
	public void EffectsGrowOrThinThenRemoveThemselves() {
		SmallShotLaser laser = SmallShotLaser.NewLaser(Vector3.zero, new Vector3(0f, 10f, 0f), Quaternion.identity, 2f, Color.red, 0.3f);
		Shockwave wave = Shockwave.NewShockwave(Vector3.zero, Quaternion.identity, 4f, null, false, 2f);
		Shockwave back = Shockwave.NewShockwave(Vector3.zero, Quaternion.identity, 4f, Color.black, true, 2f);
		// After nine frames each effect is mid-animation; the InRange bounds allow slack for frame
		// timing.
		Run(0.15f);
		Assert.InRange(laser.transform.localScale.x, 0.9f, 1.1f);
		Assert.Equal(5f, laser.transform.localScale.y);
		Assert.InRange(wave.transform.localScale.x, 1.1f, 1.3f);
		Assert.InRange(back.transform.localScale.x, 2.7f, 2.9f);
		Assert.InRange(back.GetComponent<SpriteRenderer>().color.a, 0.65f, 0.75f);
		// At 0.55 seconds in total, every effect is expected to have removed itself.
		Run(0.4f);
		Assert.True(laser == null);
		Assert.True(wave == null);
		Assert.True(back == null);
	}
}
