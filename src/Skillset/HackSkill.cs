using System.Collections;
using BrireRen.Legacy;

namespace BrireRen.Skillset {
	public abstract class HackSkill {
		public abstract string Name { get; }
		/// <summary>
		/// Above 1, the chance of going again is Fun - 1; at 1 or less a skill never repeats.
		/// </summary>
		public abstract float Fun { get; }
		/// <summary>
		/// The chance that the hacker passes this skill over when it comes up.
		/// </summary>
		public abstract float Unfavorability { get; }
		public abstract uint MaxRepeats { get; }
		/// <summary>
		/// Repeats done in the current chain; -1 once the chain has ended.
		/// </summary>
		public int repeats = 0;

		public abstract IEnumerator Perform(Hax hacks);

		public virtual void Use(Hax hacks, bool isRepeat) {
			if (repeats < 0 || hacks == null)
				DrHaxSystem.Log(LogLevel.Error, "Can't use " + Name + " now!");
			else
				hacks.performingSkill = hacks.StartCoroutine(this.Perform(hacks));
		}

		/// <summary>
		/// Called at the end of Perform: while repeats is under MaxRepeats and a target is left the
		/// skill goes again with chance Fun - 1, otherwise the chain ends with repeats at -1.
		/// </summary>
		public virtual void Finisher(Hax hacks) {
			if (hacks.shortest != null && repeats < MaxRepeats && UnityEngine.Random.value < (Fun - 1f)) {
				this.Use(hacks, true);
				this.repeats++;
			} else this.repeats = -1;
		}

		public virtual bool CanPerform(Hax hacks) => hacks.performingSkill == null;
	}
}
