/*
 * Runs a dash skill as a coroutine. After the frame ends it aims at hacks.shortest, stops its own
 * rig, and plays three layered explosion sounds, a screen shake and a shockwave. Each frame it
 * then pushes its rig toward the target, with a smaller bang every 0.1 seconds. The loop ends
 * inside 4 units or after 2.5 seconds. It then pads the total time to at least 0.3 seconds, clears
 * performingSkill and hands off to Finisher.
 */
using BrireRen.StupidUtility;
using BrireRen.VFX;
using Landfall.TABS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrireRen.Skillset
{
    public class LightSpeedDashes : HackSkill
    {
        public override string Name => "Lightspeed Dashes";
        public override float Fun => 2f;
        public override float Unfavorability => 0f;
        public override uint MaxRepeats => 3u;
        public override IEnumerator Perform(Hax hacks)
        {
            yield return new WaitForEndOfFrame();
            Unit victim = hacks.shortest;
            // The direction is taken once and used only for the opening shake and shockwave; the
            // dash loop works out a fresh direction every frame.
            var dir = (victim.data.mainRig.position - hacks.data.mainRig.transform.position).normalized;
            // Velocity and spin are cleared so the dash force is not stacked on whatever motion
            // the rig already had.
            hacks.data.mainRig.angularVelocity = Vector3.zero;
            hacks.data.mainRig.velocity = Vector3.zero;
            // BIG BANG
            ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Explosion", 3f, hacks.data.mainRig.transform.position, default(SoundEffectVariations.MaterialType), null, 1f);
            ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Explosion", 2f, hacks.data.mainRig.transform.position, default(SoundEffectVariations.MaterialType), null, 0.8f);
            ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Explosion", 1f, hacks.data.mainRig.transform.position, default(SoundEffectVariations.MaterialType), null, 0.65f);
            if (ScreenShake.Instance)
            {
                ScreenShake.Instance.AddForce(dir * 45f, hacks.data.mainRig.transform.position);
            }
            Shockwave.NewShockwave(hacks.data.mainRig.transform.position, Quaternion.LookRotation(dir), 4.5f, null, false, 1f);
            // Lets rush them!
            float nextShockwave = .1f;
            float seconds = 0f;
            while (Vector3.Distance(victim.data.mainRig.position, hacks.data.mainRig.position) >= 4f && seconds < 2.5f)
            {
                // VelocityChange ignores mass, and the push scales with deltaTime: at 60 fps it
                // adds 25 to velocity per frame, so the push per second stays about the same at
                // other frame rates. The direction runs from the torso, not the main rig.
                hacks.data.mainRig.AddForce((victim.data.mainRig.transform.position - hacks.data.torso.position).normalized * 25f * 60f * Time.deltaTime, ForceMode.VelocityChange);
                nextShockwave -= Time.deltaTime;
                if (nextShockwave < 0f)
                {
                    // BIG BANG
                    ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Explosion", 1f, hacks.data.mainRig.transform.position, default(SoundEffectVariations.MaterialType), null, 0.9f);
                    if (ScreenShake.Instance)
                    {
                        ScreenShake.Instance.AddForce((victim.data.mainRig.position - hacks.data.mainRig.transform.position).normalized * 25f, hacks.data.mainRig.transform.position);
                    }
                    Shockwave.NewShockwave(hacks.data.mainRig.transform.position, Quaternion.LookRotation(victim.data.mainRig.position - hacks.data.mainRig.transform.position), 2.5f, null, false, 2f);
                    nextShockwave = .1f;
                }
                seconds += Time.deltaTime;
                yield return null;
            }
            // This tops the dash up to 0.3 seconds. A 0.1 second dash waits 0.2 more, and a dash
            // of 0.3 seconds or longer waits 0.
            yield return new WaitForSeconds(Mathf.Clamp(.3f - seconds, 0f, .3f));
            hacks.performingSkill = null;
            Finisher(hacks);
        }
    }
}
