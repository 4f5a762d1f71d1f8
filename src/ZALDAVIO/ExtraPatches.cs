/*
 * Holds two Harmony-style prefixes that return false, so a patched original is skipped. The first
 * also destroys the instance's GameObject.
 */
using HarmonyLib;
using UnityEngine;

namespace BrireRen.ZALDAVIO
{
    [HarmonyPatch]
    public class ExtraPatches
    {
        static bool IKILL_AND_DESTROY(object __instance)
        {
            if((__instance as MonoBehaviour) != null)
            {
                GameObject.Destroy(((MonoBehaviour)__instance).gameObject);
            }
            return false;
        }
        static bool SKILL_AND_DESTROY() => false;
    }
}
