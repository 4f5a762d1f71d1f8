/*
 * Reflects a projectile that hits this surface. Its velocity is reversed, its team is reset, and
 * it is set to be removed after 0.02 seconds without shrinking, using a component it is given if
 * it has none.
 */
using UnityEngine;
using System.Reflection;

namespace BrireRen.Skillset
{
    public class ProjectileConsumption : ProjectileSurfaceEffect
    {
        /// <summary>
        /// A reflection handle to the private counter of RemoveAfterSeconds, found once and shared
        /// by every instance.
        /// </summary>
        public static FieldInfo counterf = typeof(RemoveAfterSeconds).GetField("counter", BindingFlags.Instance | BindingFlags.NonPublic);
        public override bool DoEffect(HitData hit, GameObject projectile)
        {
            projectile.GetComponent<MoveTransform>().velocity *= -1f;
            projectile.GetComponent<ProjectileHit>().ResetTeam();
            try
            {
                RemoveAfterSeconds rem = projectile.GetComponent<RemoveAfterSeconds>();
                if (!rem)
                {
                    rem = projectile.AddComponent<RemoveAfterSeconds>();
                }
                rem.shrink = false;
                rem.seconds = 0.02f;
                counterf.SetValue(rem, 0.02f);
            }
            catch { }
            // The method returns false whether or not the removal setup threw.
            return false;
        }
    }
}
