/*
 * Pulls the nearest unit toward this unit every frame for up to 5 seconds. It stops early if the
 * unit is blacklisted or gone, then clears performingSkill and calls Finisher.
 */
using BrireRen.Legacy;
using BrireRen.StupidUtility;
using BrireRen.VFX;
using Landfall.TABS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrireRen.Skillset
{
    public class Telekinesis : HackSkill
    {
        public override string Name => "Telekinesis";
        public override float Fun => 1.85f;
        public override float Unfavorability => 0f;
        public override uint MaxRepeats => 8u;
        public override IEnumerator Perform(Hax hacks)
        {
            yield return new WaitForEndOfFrame();
            Unit victim = hacks.shortest;
            float seconds = 0f;
            while (!hacks.existanceBlacklist.Contains(victim) && victim != null && seconds < 5f)
            {
                
                var shortestDist = Vector3.Distance(victim.data.mainRig.transform.position, hacks.data.mainRig.transform.position);
                // The pull grows with distance, clamped to the range 15 to 500. At 10 units, 8.5
                // is raised to 15, and at 100 units it is 85. At 60 fps each frame adds about that
                // much velocity.
                victim.data.mainRig.AddForce((hacks.data.mainRig.transform.position - victim.data.torso.position).normalized * Mathf.Clamp(shortestDist * .85f, 15f, 500f) * 60f * Time.deltaTime, ForceMode.VelocityChange);
                seconds += Time.deltaTime;
                yield return null;
            }
            // A pull that ran the full time lifts repeats to MaxRepeats, which ends the chain.
            if(seconds > 4.9f)
            {
                this.repeats = (int)MaxRepeats;
            }
            hacks.performingSkill = null;
            Finisher(hacks);
        }
    }
}
