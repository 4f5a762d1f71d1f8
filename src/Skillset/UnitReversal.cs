/*
 * Converts the nearest unit to this unit's team. It records the target's blueprint and pose, sets
 * its health to 0, destroys it, and one frame later spawns the same blueprint at that pose on
 * mySpecificTeam. The copy gets weapon level multipliers raised 999999 times, no weapon cooldown,
 * looser balance limits and 13 times movement. After 0.6 seconds its health is set to 0 and
 * Finisher runs. CanPerform refuses while a skill is running or when the target carries a Hax
 * component.
 */
using BrireRen.Legacy;
using BrireRen.StupidUtility;
using BrireRen.VFX;
using Landfall.TABS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrireRen.Skillset
{
    public class UnitReversal : HackSkill
    {
        public override string Name => "Unit Conversion";
        public override float Fun => 1.6f;
        public override float Unfavorability => 0f;
        public override uint MaxRepeats => 2u;
        public override bool CanPerform(Hax hacks) => hacks.performingSkill == null && hacks.shortest.GetComponent<Hax>() == null;
        public override IEnumerator Perform(Hax hacks)
        {
            yield return new WaitForEndOfFrame();
            Unit victim = hacks.shortest;
            // The blueprint and pose are saved first because the victim is destroyed before the
            // respawn.
            UnitBlueprint blueprint = victim.unitBlueprint;
            Vector3 pos = victim.data.mainRig.transform.position;
            Quaternion rot = victim.data.mainRig.transform.rotation;
            try
            {
                victim.data.maxHealth = 1f;
                victim.data.health = 0f;
                victim.data.healthHandler.SetInvulnerable(true);
            }
            catch { }
            yield return new WaitForSeconds(0.04f);
            try
            {
                victim.DestroyUnit();
            }
            catch { }
            // Waiting a frame lets the destruction take effect, so Unity's overloaded == reports
            // victim as null. Only then does the respawn below run.
            yield return null;
            Unit friend = null;
            try
            {
                if (victim == null)
                {
                    // The first object that the blueprint spawns is taken as the new unit.
                    friend = blueprint.Spawn(pos, rot, hacks.mySpecificTeam)[0].GetComponent<Unit>();
                    friend.data.maxHealth = 1f;
                    friend.data.health = 0f;
                    friend.data.healthHandler.SetInvulnerable(true);
                    var wep = friend.GetComponentInChildren<WeaponHandler>();
                    if (wep)
                    {
                        if (wep.leftWeapon)
                        {
                            wep.leftWeapon.maxRange *= 1f;
                            wep.leftWeapon.internalCooldown = 0f;
                            wep.leftWeapon.levelMultiplier *= 999999f;
                        }
                        if (wep.rightWeapon)
                        {
                            wep.rightWeapon.maxRange *= 1f;
                            wep.rightWeapon.internalCooldown = 0f;
                            wep.rightWeapon.levelMultiplier *= 999999f;
                        }
                        if (wep.leftWeapon)
                        {
                            // The level multiplier is raised a second time through a Level
                            // component on each weapon's GameObject.
                            wep.leftWeapon.gameObject.FetchComponent<Level>().levelMultiplier *= 999999f;
                        }
                        if (wep.rightWeapon)
                        {
                            wep.rightWeapon.gameObject.FetchComponent<Level>().levelMultiplier *= 999999f;
                        }
                    }
                    friend.data.canFall = false;
                    var balance = friend.GetComponentInChildren<Balance>();
                    var movement = friend.GetComponentInChildren<MovementHandler>();
                    // Balance gets 6 times the force and 180 degree limits, and canFall is off
                    // above, which keeps the copy standing.
                    balance.forceMultiplier = 6f;
                    balance.allowedTorsoAngle = 180f;
                    balance.allowedLegAngle = 180f;
                    balance.allowedFootDistance = 180f;
                    movement.removeUpwardsHelp = false;
                    movement.multiplier *= 13f;
                }
            }
            catch { }
            yield return new WaitForSeconds(.6f);
            // The copy lives for 0.6 seconds and then has its health set to 0.
            if (friend != null)
            {
                friend.data.maxHealth = 1f;
                friend.data.health = 0f;
            }
            hacks.performingSkill = null;
            Finisher(hacks);
        }
    }
}
