using BepInEx;
using HarmonyLib;
using BepInEx.Configuration;
using UnityEngine;
using TMPro;
using System.Runtime.Remoting.Messaging;
using GlobalEnums;
using UnityEngine.UI;
using System.Linq.Expressions;
using InControl;
using static PrefabObject;
using GlobalSettings;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using static UnityEngine.EventSystems.EventTrigger;
using TMProOld;

namespace BrireRen
{
    /// <summary>
    /// Marker component; its presence on an object is what other code reads, and it holds no
    /// behaviour of its own.
    /// </summary>
    public class BeGlitchy : MonoBehaviour
    {
        void Start()
        {
            
        }

        void Update()
        {
           
        }
        /// <summary>
        /// Defaults to false, so a tagged object is included unless this is set.
        /// </summary>
        public bool dont = false;
    }

}
