/*
 * Fires one coloured beam from the caster's head to hacks.shortest and deals 1 laser damage. It
 * plays the sounds, waits half a second, then clears hacks.performingSkill and calls Finisher.
 */
using System;
using System.Collections;
using BrireRen.VFX;
using UnityEngine;

namespace BrireRen.Skillset {
	public class HeatVisionShots : HackSkill {
		public override string Name { get { return "Laser Vision"; } }
		public override float Fun { get { return 2f; } }
		public override float Unfavorability { get { return 0f; } }
		public override uint MaxRepeats { get { return 4u; } }

		public override IEnumerator Perform(Hax hacks) {
			yield return new WaitForEndOfFrame();

			// The hue is random, with full saturation and value, so every shot is a vivid colour.
			Color col = Color.HSVToRGB(UnityEngine.Random.value, 1, 1);
			// hacks.shortest is read without a null check, so it must be set when this skill runs.
			Quaternion rot = Quaternion.LookRotation(hacks.shortest.data.mainRig.position - hacks.data.head.position);
			Vector3 rotv = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
			// The +90 pitch lines the capsule's up axis up with the aim direction, as NewLaser
			// expects.
			rotv.x += 90f;
			try {
				SmallShotLaser.NewLaser(hacks.data.head.position, hacks.shortest.data.mainRig.position, Quaternion.Euler(rotv), 1, col, 0.3f);
				Shockwave.NewShockwave(hacks.data.head.position, rot, 0.5f, col, false, 2f);
			} catch { }
			// The damage sits outside the try, so it still applies if the beam or shockwave
			// throws. The push direction is the unit vector from head to target.
			hacks.shortest.data.healthHandler.TakeDamage(1.0f, (hacks.shortest.data.mainRig.position - hacks.data.head.position).normalized, hacks.hacker, DamageType.Laser);



			SoundPlayer soundplayer = ServiceLocator.GetService<SoundPlayer>();
			soundplayer.PlaySoundEffect("UI/Unit Placed", 1, hacks.data.head.position, 0, null, 1);
			soundplayer.PlaySoundEffect("UI/DequipItem", 1, hacks.data.head.position, 0, hacks.data.head, 1.3f);
			soundplayer.PlaySoundEffect("UI/DequipItem", 2, hacks.data.head.position, 0, hacks.data.head, 1f);
			soundplayer.PlaySoundEffect("UI/DequipItem", 1, hacks.data.head.position, 0, hacks.data.head, 0.7f);

			soundplayer.PlaySoundEffect("Fantasy Dark Attacks/FireBat", 0.5f, hacks.data.head.position, 0, hacks.data.head, 4f);

			yield return new WaitForSeconds(0.5f);
			hacks.performingSkill = null;
			Finisher(hacks);
		}
	}
}
