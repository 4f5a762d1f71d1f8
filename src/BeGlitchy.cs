/*
 * Unity component with empty Start and Update hooks, holding one public boolean flag.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using System.Linq.Expressions;

namespace BrireRen
{
    public class BeGlitchy : MonoBehaviour
    {
        void Start()
        {
            
        }

        void Update()
        {
           
        }
        /// <summary>
        /// Being public, Unity serializes it and other scripts can set it; defaults to false.
        /// </summary>
        public bool dont = false;
    }

}
