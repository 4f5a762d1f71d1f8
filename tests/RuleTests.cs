/*
 * Checks the mod's rules directly instead of through whole battles. It covers target filtering,
 * the repeat logic in Finisher, the end of the soul chain, the dealing of clothes patterns, alias
 * generation, resource loading and the Harmony prefixes. Several tests call skill methods or
 * loaders by hand on a bare Hax or a built byte array. Logged captures console output, so error
 * paths can be asserted on when they log instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BrireRen;
using BrireRen.ClothesCheats;
using BrireRen.Skillset;
using BrireRen.StupidUtility;
using BrireRen.ZALDAVIO;
using HarmonyLib;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules, branches and error paths that the mod rests on.
/// </summary>
public class RuleTests : Battle {
	[Fact]
	public void HackerPassesOverTheDeadTheBlacklistedAndItsOwnTeam() {
		Hax hax = Hacker(new HeatVisionShots());
		// There are four candidates: a dead enemy at 5, a blacklisted one at 6, a red ally at 7
		// and a live enemy at 30, and only the farthest may be chosen.
		Enemy(5f).data.Dead = true;
		hax.existanceBlacklist.Add(Enemy(6f));
		archer.Spawn(new Vector3(7f, 0f, 0f), Quaternion.identity, Team.Red);
		Unit target = Enemy(30f);
		Frame.Step();
		Assert.Same(target, hax.shortest);
	}

	/// <summary>
	/// A skill with room for repeats but no fun, which no skill of the mod's is.
	/// </summary>
	class Dull : HackSkill {
		public override string Name => "Dull";
		/// <summary>
		/// A Fun of exactly 1 sits on the boundary, so Finisher must end the chain instead of
		/// repeating.
		/// </summary>
		public override float Fun => 1f;
		public override float Unfavorability => 0f;
		public override uint MaxRepeats => 5u;
		public override IEnumerator Perform(Hax hacks) { yield break; }
	}

	[Fact]
	public void RepeatsNeedATargetAndFunAboveOneStopAtMaxRepeatsAndEndAtMinusOne() {
		Hax hax = new GameObject("Hacker").AddComponent<Hax>();
		HeatVisionShots shots = new HeatVisionShots { repeats = 3 };
		// No target is set, so repeats must collapse to -1 and no coroutine may start, whatever
		// the count was.
		shots.Finisher(hax);
		Assert.Equal(-1, shots.repeats);
		Assert.Null(hax.performingSkill);

		hax.shortest = Enemy(10f);
		Dull dull = new Dull();
		dull.Finisher(hax);
		Assert.Equal(-1, dull.repeats);
		Assert.Null(hax.performingSkill);

		// With a target set, repeats goes from 3 to 4 and a new coroutine starts; the next call,
		// from 4, must end the chain.
		shots.repeats = 3;
		shots.Finisher(hax);
		Assert.Equal(4, shots.repeats);
		Assert.NotNull(hax.performingSkill);
		hax.performingSkill = null;
		shots.Finisher(hax);
		Assert.Equal(-1, shots.repeats);
		Assert.Null(hax.performingSkill);

		// Use is expected to log an error and start nothing; Logged keeps the text for the
		// assertion.
		string log = Logged(() => shots.Use(hax, false));
		Assert.Contains("[Error", log);
		Assert.Null(hax.performingSkill);
		Object.Destroy(hax.gameObject);
	}

	[Fact]
	public void SoulDevouringEndsItsChainBySweepingOneUnitForEveryTwoSoulsAboveThree() {
		SoulConsumption soul = new SoulConsumption { soulsConsumed = 4, repeats = 7 };
		Hax hax = Hacker(soul);
		Unit first = Enemy(10f), second = Enemy(20f), third = Enemy(30f);
		// Perform is started directly and stored, so the loop can wait for performingSkill to
		// become null, capped at 600 frames.
		hax.performingSkill = hax.StartCoroutine(soul.Perform(hax));
		for (int frame = 0; frame < 600 && hax.performingSkill != null; frame++) {
			Frame.Step();
		}
		Assert.True(first.data.Dead);
		Assert.True(second == null);
		// The first enemy dies to the skill itself, the sweep is expected to destroy the unit at
		// 20, and the one at 30 must survive alive.
		Assert.False(third == null || third.data.Dead);
		Assert.Equal(-1, soul.repeats);
	}

	[Fact]
	public void ChooseNewDealsEachPatternOnceBeforeRepeatsAndLockOnWins() {
		// Emptying the bundle first makes the next five draws come from a fresh deal.
		ClothesCheat.bundle.Clear();
		ClothesCheat[] dealt = Enumerable.Range(0, 5).Select(_ => ClothesCheat.ChooseNew()).ToArray();
		// Sorting both sides by type name compares the five dealt patterns with possible
		// regardless of order.
		Assert.Equal(ClothesCheat.possible.OrderBy(p => p.GetType().Name), dealt.OrderBy(p => p.GetType().Name));
		ClothesCheat.ChooseNew();
		ClothesCheat.lockOn = new TRUE_POWER();
		Assert.Same(ClothesCheat.lockOn, ClothesCheat.ChooseNew());
		// The sixth draw leaves 4 in the bundle, and the locked pick must not take from it.
		Assert.Equal(4, ClothesCheat.bundle.Count);
	}

	[Fact]
	public void PopulateGivesTheFixedNamesAnd23MoreAndDoesNotStack() {
		TotallyRealNames.Populate();
		Assert.Equal(327 + 23, DrHaxSystem.fakeNames.Count);
		// AliasesCount is expected to be one less than the list size.
		Assert.Equal(DrHaxSystem.fakeNames.Count - 1, DrHaxSystem.AliasesCount);
		Assert.Contains("User named " + Environment.UserName, DrHaxSystem.fakeNames);
		// A second Populate must leave the count unchanged instead of appending another set.
		TotallyRealNames.Populate();
		Assert.Equal(327 + 23, DrHaxSystem.fakeNames.Count);
	}

	[Fact]
	public void LoadersCacheTexturesReadWavHeadersAndLogMissingResources() {
		// Loading by resource name must return the very texture the sprite already uses, so
		// repeated loads share one instance.
		Assert.Same(ShitLoader3000.sprites["Shockwave"].texture, ShitLoader3000.LoadTextureAsset("BrireRen.Assets.shockwave.png"));

		// Six 16-bit samples give 12 data bytes; split over 2 channels at 2 bytes each, that is 3
		// samples per channel.
		byte[] wav = Wav(channels: 2, rate: 8000, samples: 6);
		AudioClip clip = ShitLoader3000.AudioClipFromWAVBytes(wav);
		Assert.Equal((2, 8000, 3), (clip.channels, clip.frequency, clip.samples));
		// Offset 36 is the first byte of the data chunk ID (4 + 4 + 8 + 4 + 16 header bytes), so
		// changing it must make the parser throw.
		wav[36] = (byte)'D';
		Assert.Throws<Exception>(() => ShitLoader3000.AudioClipFromWAVBytes(wav));

		AudioClip missing = null;
		string log = Logged(() => missing = ShitLoader3000.LoadSoundAsset("BrireRen.Assets.missing.wav"));
		Assert.Null(missing);
		Assert.Contains("[Error  :  BrireRen] Failed to load Wav Sound: BrireRen.Assets.missing.wav", log);
	}

	/// <summary>
	/// Builds a minimal 16-bit PCM WAVE file from these header fields, where samples counts 16-bit
	/// values across all channels and the RIFF size is 36 plus the data size.
	/// </summary>
	static byte[] Wav(short channels, int rate, int samples) {
		MemoryStream file = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(file);
		writer.Write("RIFF"u8);
		writer.Write(36 + samples * 2);
		writer.Write("WAVEfmt "u8);
		writer.Write(16);
		writer.Write((short)1);
		writer.Write(channels);
		writer.Write(rate);
		writer.Write(rate * channels * 2);
		writer.Write((short)(channels * 2));
		writer.Write((short)16);
		writer.Write("data"u8);
		writer.Write(samples * 2);
		writer.Write(new byte[samples * 2]);
		return file.ToArray();
	}

	/// <summary>
	/// Console.Out is restored in finally, so an action that throws cannot leave later output
	/// captured.
	/// </summary>
	static string Logged(Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public class Target : MonoBehaviour {
		public bool ran;

		/// <summary>
		/// NoInlining keeps Strike and Block as real calls, so the Harmony prefixes attach to them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Strike() { ran = true; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Block() { ran = true; }
	}

	[Fact]
	public void ExtraPatchesSkipTheOriginalAndOneDestroysTheObject() {
		Harmony harmony = new Harmony("tests");
		// Both prefixes must skip the method body, so ran stays false, and only the one on Strike
		// destroys its object.
		harmony.Patch(AccessTools.Method(typeof(Target), nameof(Target.Strike)), new HarmonyMethod(AccessTools.Method(typeof(ExtraPatches), "IKILL_AND_DESTROY")));
		harmony.Patch(AccessTools.Method(typeof(Target), nameof(Target.Block)), new HarmonyMethod(AccessTools.Method(typeof(ExtraPatches), "SKILL_AND_DESTROY")));
		Target struck = new GameObject("Struck").AddComponent<Target>(), blocked = new GameObject("Blocked").AddComponent<Target>();
		struck.Strike();
		blocked.Block();
		harmony.UnpatchAll("tests");
		Assert.True(struck == null);
		// ran can still be read after the Unity null check fails, because the managed object
		// remains.
		Assert.False(struck.ran);
		Assert.False(blocked == null);
		Assert.False(blocked.ran);
		Object.Destroy(blocked.gameObject);
	}
}
