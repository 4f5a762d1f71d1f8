/*
 * Runs a chained soul-drain skill. Use clears soulsConsumed on a fresh call and starts Perform as
 * the running coroutine. Perform marks the nearest unit with a reaper effect and kills it after
 * 0.3 seconds unless it is dead or blacklisted. It then draws a black trail back to this unit and
 * counts one soul. Finisher either starts the skill again or sets repeats to -1. In the -1 case
 * Perform goes on to erase nearest units, spending two souls each, while more than three are held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrireRen;
using BrireRen.Legacy;
using UnityEngine;
using System.Collections;
using Landfall.TABS;
using BrireRen.StupidUtility;
using BrireRen.VFX;

namespace BrireRen.Skillset
{
    public class SoulConsumption : HackSkill
    {
        public override string Name => "Soul Devouring";
        public override float Fun => 1.8f;
        public override float Unfavorability => 0.05f;
        public override uint MaxRepeats => 7u;
        public int soulsConsumed = 0;
        public override void Use(Hax hacks, bool isRepeat)
        {

            // Use does nothing but log when repeats is negative or hacks is null, so it only
            // starts the skill while repeats is 0 or more.
            if (repeats < 0 || hacks == null)
                DrHaxSystem.Log(LogLevel.Error, "What? How is this possible?");
            else
            {
                if (!isRepeat)
                {
                    soulsConsumed = 0;
                }
                hacks.performingSkill = hacks.StartCoroutine(this.Perform(hacks));
            }
        }

        public override IEnumerator Perform(Hax hacks)
        {
            yield return new WaitForEndOfFrame();
            Unit victim = hacks.shortest;
            if (victim != null)
            {
                // The effect is placed on the target at once, and its force is set to 0 so it
                // moves nothing.
                GameObject soultrail = GameObject.Instantiate(ShitLoader3000.explosions["72E_ReaperDeath"], hacks.shortest.data.mainRig.transform.position, Quaternion.identity);
                soultrail.GetComponent<Explosion>().force = 0f;
                yield return new WaitForSeconds(0.3f);
                // These checks run after the 0.3 second wait, so a unit that died or was
                // blacklisted meanwhile is left alone.
                if (!victim.data.Dead && !hacks.existanceBlacklist.Contains(victim))
                {
                    Hax.HacKill(hacks, victim, false);
                }
                float seconds = 0f;
                while(seconds < 0.2f)
                {
                    // A destroyed victim is swapped for the current nearest unit so the trail can
                    // still be drawn; with none left the trail ends.
                    if(victim == null)
                    {
                        victim = hacks.shortest;
                        if(victim == null)
                            break;
                    }
                    var diff = hacks.data.mainRig.transform.position - victim.data.mainRig.position;
                    // diff points from the target to this unit, and seconds times 5 slides each
                    // shockwave along it. At 0.1 seconds the shockwave sits halfway, and at 0.15
                    // seconds it sits three quarters of the way.
                    Shockwave.NewShockwave(victim.data.mainRig.transform.position + (diff * (seconds * 5f)), Quaternion.LookRotation(diff), 1f, Color.black, true, 3f);
                    seconds += .05f;
                    yield return new WaitForSeconds(.05f);
                }
                if(victim != null)
                    Shockwave.NewShockwave(hacks.data.mainRig.transform.position, Quaternion.LookRotation(victim.data.mainRig.position - hacks.data.mainRig.transform.position), 1f, Color.black, true, 3f);
                // A soul is counted whenever a target existed at the start, even if the kill was
                // skipped.
                this.soulsConsumed++;
                yield return new WaitForSeconds(1.2f);
            }
            Finisher(hacks);
            // When Finisher ends the chain, repeats becomes -1. Only then does the erasing spree
            // below run. repeats is held at 99 during the spree and put back to -1 afterward.
            if (repeats == -1)
            {
                this.repeats = 99; // Total Supremacy!!
                // THE SOULS HAVE BEEN CONSUMED MAXIMUMLY! Totally not carcasm
                while(soulsConsumed > 3 && hacks.shortest != null)
                {
                    Unit toerase = hacks.shortest;
                    Quaternion rot = Quaternion.LookRotation(hacks.shortest.data.mainRig.position - hacks.data.head.position);
                    Vector3 rotv = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
                    // The laser rotation is the look rotation tilted 90 degrees about x. The
                    // shockwave uses the untilted rotation.
                    rotv.x += 90f;
                    try
                    {
                        SmallShotLaser.NewLaser(hacks.data.head.position, hacks.shortest.data.mainRig.position, Quaternion.Euler(rotv), 1f, Color.black, 0.7f);
                        // SECOND ONE FOR BETTER LOOK
                        Shockwave.NewShockwave(hacks.data.head.position, rot, .5f, Color.black, false, 2f);
                        // These calls sit in a try, so a failure skips only the rest of the
                        // effects. The unit is still destroyed below.
                        hacks.shortest.data.health = 0f; // GETTING HIS SOUL WILL KILL HIM ANYWAY!
                        hacks.shortest.data.maxHealth = 1f;
                        GameObject.Instantiate(ShitLoader3000.explosions["72E_ReaperDeath"], hacks.shortest.data.mainRig.transform.position, Quaternion.identity);
                    }
                    catch { }
                    yield return new WaitForSeconds(.05f);
                    // toerase keeps this pass's target, because hacks.shortest may point to a
                    // different unit after the wait.
                    if(toerase != null)
                        toerase.DestroyUnit();
                    SoundPlayer ogPlayer = ServiceLocator.GetService<SoundPlayer>();
                    ogPlayer.PlaySoundEffect("UI/Unit Placed", 1f, hacks.data.head.position, default(SoundEffectVariations.MaterialType), null, 1f);
                    ogPlayer.PlaySoundEffect("UI/DequipItem", 1f, hacks.data.head.position, default(SoundEffectVariations.MaterialType), hacks.data.head, 0.7f);
                    ogPlayer.PlaySoundEffect("UI/DequipItem", 2f, hacks.data.head.position, default(SoundEffectVariations.MaterialType), hacks.data.head, 0.4f);
                    ogPlayer.PlaySoundEffect("UI/DequipItem", 1f, hacks.data.head.position, default(SoundEffectVariations.MaterialType), hacks.data.head, 0.1f);
                    ogPlayer.PlaySoundEffect("Fantasy Dark Attacks/FireBat", 0.3f, hacks.data.head.position, default(SoundEffectVariations.MaterialType), hacks.data.head, 3f);
                    soulsConsumed -= 2;
                    yield return new WaitForSeconds(0.5f);
                }
                hacks.performingSkill = null;
                this.repeats = -1;
            }
        }

        public override void Finisher(Hax hacks)
        {
            // Trace with Fun 1.8 and MaxRepeats 7. At repeats 0 to 2 the skill always repeats. At
            // 3 to 6 it repeats only if the unit is not possessed and a random roll falls under
            // 0.8. At 7 it stops and repeats becomes -1.
            if((!hacks.isPossessed || repeats < 3) && Fun > 1f && (repeats < 3 || UnityEngine.Random.value < (Fun - 1f)) && repeats < MaxRepeats)
            {
                hacks.performingSkill = null;
                this.Use(hacks, true);
                // The increment runs after Use. The new coroutine first yields to the end of the
                // frame, so it resumes with the count already raised.
                this.repeats++;
            }
            else this.repeats = -1;
        }
    }
}
