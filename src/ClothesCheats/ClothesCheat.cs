/*
 * Chooses and computes clothing colors. A static pool of color styles is shuffled into a queue,
 * and ChooseNew hands the styles out one at a time, reshuffling the whole pool once the queue is
 * empty, so each style in the pool appears once per round. A locked style overrides this choice.
 * Each style turns a time value t into a color through GetColor. Styles flagged as special instead
 * write a color straight onto a material through PerformSpecials, using unscaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using HarmonyLib;

namespace BrireRen.ClothesCheats
{
    public class ClothesCheat
    {
        public static List<ClothesCheat> possible = new List<ClothesCheat>()
        {
            new PlainBlack(),
            new GrayPulse(),
            new RainbowPulse(),
            new RainbowFlicker(),
            new RainbowGrayscalePulse()
        };
        public static List<ClothesCheat> bundle = new List<ClothesCheat>();

        public static ClothesCheat current = null;
        public static float timeBeforeSwitch = 0;

        public static ClothesCheat lockOn = null;

        public static ClothesCheat ChooseNew()
        {
            // A locked style returns before the queue is touched, so the queued order resumes once
            // lockOn is cleared.
            if (lockOn != null)
            {
                return lockOn;
            }

            if (bundle.Count < 1)
            {
                List<ClothesCheat> copy = new List<ClothesCheat>(possible);
                int count = copy.Count;

                // Each pass takes a random remaining entry from the copy, so the queue gets every
                // style exactly once in random order; with five styles the draws come from sizes
                // 5, 4, 3, 2, 1.
                for (int i = 0; i < count; i++)
                {
                    int j = Random.Range(0, copy.Count);

                    bundle.Add(copy[j]);
                    copy.RemoveAt(j);
                }
            }

            // If possible were empty, the queue would stay empty after the refill and this index
            // would throw.
            ClothesCheat newCheat = bundle[0];
            bundle.RemoveAt(0);

            return newCheat;
        }

        public virtual bool IsSpecial => false;

        public virtual Color GetColor(float t)
        {
            return Color.white;
        }

        public virtual void PerformSpecials(Material mat)
        {
            Color a = mat.color;
            a.b = 0;
        }
    }

    public class PlainBlack : ClothesCheat
    {
        public override bool IsSpecial => false;

        public override Color GetColor(float t)
        {
            return Color.black;
        }
    }

    public class GrayPulse : ClothesCheat
    {
        public override bool IsSpecial => false;

        public override Color GetColor(float t)
        {
            // The sine is mapped into 0..1, so t=0 gives mid gray (0.5) and t=π/2 gives full
            // white.
            return Color.white * Mathf.Clamp((0.5f + (Mathf.Sin(t) / 2)), 0, 1);
        }
    }

    public class RainbowPulse : ClothesCheat
    {
        public override bool IsSpecial => false;

        public override Color GetColor(float t)
        {
            // The hue is the fractional part of t, so it cycles once per unit of t (t=2.25 gives
            // hue 0.25), while the brightness pulses with a period of 2π.
            return Color.HSVToRGB(t - Mathf.Floor(t), 1, Mathf.Clamp((0.5f + (Mathf.Sin(t) / 2)), 0, 1));
        }
    }

    public class RainbowFlicker : ClothesCheat
    {
        public override bool IsSpecial => false;

        public override Color GetColor(float t)
        {
            // The parity of round(t*10) flips every 0.1 of t, toggling between full brightness and
            // black; t=0.12 rounds to 1, which gives black.
            return Color.HSVToRGB(t - Mathf.Floor(t), 1, Mathf.RoundToInt(t * 10) % 2 == 0 ? 1 : 0);
        }
    }
    
    public class RainbowGrayscalePulse : ClothesCheat
    {
        public override bool IsSpecial => false;

        public override Color GetColor(float t)
        {
            return Color.HSVToRGB(
                t - Mathf.Floor(t), 
                Mathf.Clamp((0.5f + (Mathf.Sin(t) / 2)), 0, 1),
                1);
        }
    }

    public class ENRAGED_PULSE : ClothesCheat
    {
        public override bool IsSpecial => true;

        public override Color GetColor(float t)
        {
            return Color.red;
        }

        public override void PerformSpecials(Material mat)
        {
            // The brightness stays between 0.8 and 1.0 and follows unscaled time, so it keeps
            // pulsing while the game's time scale is zero.
            Color col = Color.red * Mathf.Clamp((0.9f + (Mathf.Sin(Time.unscaledTime) / 10)), 0, 1);

            mat.color = col;

            if (mat.HasProperty("_Color"))
            {
                mat.SetColor("_Color", col);
            }

            if (mat.HasProperty("_EmissionColor"))
            {
                // The keyword is enabled so that shaders gated on it render the emission color set
                // next.
                mat.EnableKeyword("_EMISSION");
                mat.SetColor("_EmissionColor", new Color(col.r * 3, 0, 0, 1));
            }
        }
    }
    
    public class TRUE_POWER : ClothesCheat
    {
        public override bool IsSpecial => true;

        public override Color GetColor(float t)
        {
            return Random.ColorHSV();
        }

        public override void PerformSpecials(Material mat)
        {
            // The hue goes through three full cycles per second of unscaled time.
            float time = Time.unscaledTime * 3;
            Color col = Color.HSVToRGB(time - Mathf.Floor(time), 1, 1);

            mat.color = col;
            
            if (mat.HasProperty("_Color"))
            {
                mat.SetColor("_Color", col);
            }

            if (mat.HasProperty("_EmissionColor"))
            {
                mat.EnableKeyword("_EMISSION");
                mat.SetColor("_EmissionColor", col * 2.5f);
            }
        }
    }
}
