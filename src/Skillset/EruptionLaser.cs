/*
 * Runs a two-phase beam attack as a coroutine. For about three seconds it fires a magenta charge
 * beam from the caster's head to a point just above the map centre. It then sets off shockwaves
 * there and spends five seconds drawing an upward beam column, which damages every unit inside a
 * region around that point. It uses the head transform and hacker from the Hax argument and
 * sometimes strikes hacks.shortest. At the end it clears hacks.performingSkill before calling
 * Finisher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrireRen.VFX;
using Landfall.TABS;
using Landfall.TABS.GameMode;
using UnityEngine;

namespace BrireRen.Skillset {
	public class EruptionLaser : HackSkill {
		public override string Name { get { return "Eruption Laser"; } }
		public override float Fun { get { return 1f; } }
		public override float Unfavorability { get { return 0.2f; } }
		public override uint MaxRepeats { get { return 0; } }

		public override IEnumerator Perform(Hax hacks) {
			yield return new WaitForEndOfFrame();

			Vector3 point = MapSettings.Instance.m_mapCenter + Vector3.up * 0.02f;
			float seconds = 0.0f;

			SoundPlayer soundplayer = ServiceLocator.GetService<SoundPlayer>();
			soundplayer.PlaySoundEffect("UI/Unit Placed", 1, hacks.data.head.position, 0, null, 1);
			soundplayer.PlaySoundEffect("Fantasy Dark Attacks/FireBat", 0.5f, hacks.data.head.position, 0, hacks.data.head, 4f);

			// The loop adds 0.07 per pass, so it runs about 43 times (0.07 × 43 ≈ 3.01) before the
			// charge ends.
			while (seconds < 3.0f) {
				Quaternion rot = Quaternion.LookRotation(point - hacks.data.head.position);
				// LookRotation aims local forward at the point. Adding 90 degrees of pitch turns
				// the local up axis onto that direction, and NewLaser stretches the capsule along
				// local up.
				Vector3 rotv = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
				rotv.x += 90f;
				// Exceptions from the two visual effects are caught here, so the sounds and the
				// timing of the charge still go ahead.
				try {
					SmallShotLaser.NewLaser(hacks.data.head.position, point, Quaternion.Euler(rotv), 0.5f, Color.magenta, 0.1f);
					Shockwave.NewShockwave(hacks.data.head.position, rot, 0.3f, Color.magenta, false, 4f);
				} catch { }
				soundplayer.PlaySoundEffect("UI/DequipItem", 1, hacks.data.head.position, 0, hacks.data.head, 1.3f);
				soundplayer.PlaySoundEffect("UI/DequipItem", 2, hacks.data.head.position, 0, hacks.data.head, 1f);
				soundplayer.PlaySoundEffect("UI/DequipItem", 1, hacks.data.head.position, 0, hacks.data.head, 0.7f);

				yield return new WaitForSeconds(0.07f);
				seconds += 0.07f;
			}

			// Marks the end of the charge with a large red shockwave at the point, followed by a
			// two-second pause.
			Shockwave.NewShockwave(point, Quaternion.LookRotation(Vector3.up), 5.0f, Color.red, true, 0.668f);

			yield return new WaitForSeconds(2.0f);

			Shockwave.NewShockwave(point, Quaternion.LookRotation(Vector3.up), 3.0f, Color.red, false, 0.5f);
			Shockwave.NewShockwave(point, Quaternion.LookRotation(Vector3.up), 5.0f, Color.yellow, false, 0.4f);
			Shockwave.NewShockwave(point, Quaternion.LookRotation(Vector3.up), 7.0f, Color.white, false, 0.3f);

			soundplayer.PlaySoundEffect("Fantasy Dark Attacks/FireBat", 0.3f, point, 0, null, 1f);
			soundplayer.PlaySoundEffect("Fantasy Dark Attacks/FireBat", 0.3f, point, 0, null, 0.75f);

			seconds = 0.0f;
			while (seconds < 5.0f) {
				// The two random draws are independent, so the colour is red half the time and
				// yellow or white a quarter of the time each.
				Color col = UnityEngine.Random.value < 0.5f ? Color.red : UnityEngine.Random.value < 0.5f ? Color.yellow : Color.white;

				Shockwave.NewShockwave(point, Quaternion.LookRotation(Vector3.up), 3.0f, col, false, 0.5f);

				ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Explosion", 0.4f, point, 0, null, 1f);

				Quaternion rot = Quaternion.LookRotation(Vector3.up);
				Vector3 rotv = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
				rotv.x += 90f;

				// The counter is advanced before the check. The pass that reaches 5 seconds takes
				// the else branch and leaves a beam that lasts 2 seconds, so the column lingers
				// after the loop ends.
				seconds += 0.05f;
				if (seconds < 5.0f) {
					SmallShotLaser.NewLaser(point, point + Vector3.up * 500, Quaternion.Euler(rotv), 15, col, 0.2f);

					// At a 5% chance on each of about 100 passes, the extra strike on
					// hacks.shortest lands about five times per eruption, and the null check skips
					// it when no unit is held.
					if (UnityEngine.Random.value < 0.05f && hacks.shortest != null) {
						SmallShotLaser.NewLaser(hacks.shortest.data.mainRig.position, hacks.shortest.data.mainRig.position + Vector3.up * 500, Quaternion.Euler(rotv), 1, col, 0.3f);
						hacks.shortest.data.healthHandler.TakeDamage(1.0f, Vector3.down, hacks.hacker, DamageType.Energy);
					}
				} else {
					SmallShotLaser.NewLaser(point, point + Vector3.up * 500, Quaternion.Euler(rotv), 15, col, 2f);
				}

				// Every Unit in the scene is searched on each pass.
				foreach (Unit hitted in UnityEngine.Object.FindObjectsOfType<Unit>()) {
					Vector3 diff = hitted.data.mainRig.position - point;
					// The hit test is |d| − d.y < 15.5, which gives an upward-opening paraboloid.
					// A unit level with the point and 10 away gives 10 and is hit. One 20 away
					// gives 20 and is missed. At a height of 10, the horizontal reach grows to
					// about 23.5.
					if (diff.magnitude - diff.y < 15.5f) {
						hitted.data.healthHandler.TakeDamage(1.0f, (hitted.data.mainRig.position - point).normalized, hacks.hacker, DamageType.Explosive);
					}
				}

				yield return new WaitForSeconds(0.05f);
			}

			// performingSkill is cleared only after a 2.5-second tail, so the skill holds that
			// slot until its effects have played out.
			yield return new WaitForSeconds(2.5f);
			hacks.performingSkill = null;
			Finisher(hacks);
		}
	}
}
