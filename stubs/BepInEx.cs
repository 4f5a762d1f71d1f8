// Stand-in for the mod loader's API that the mod uses: the plug-in base class and attribute, and
// log sources that print to the console. Not the loader; the example plays its part.
using System;
using UnityEngine;

namespace BepInEx {
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute {
		public BepInPlugin(string GUID, string Name, string Version) {
			this.GUID = GUID;
			this.Name = Name;
			this.Version = Version;
		}

		public string GUID { get; }
		public string Name { get; }
		public string Version { get; }
	}

	public abstract class BaseUnityPlugin : MonoBehaviour { }
}

namespace BepInEx.Logging {
	public enum LogLevel { Error = 2, Info = 16 }

	public class ManualLogSource {
		public ManualLogSource(string sourceName) {
			SourceName = sourceName;
		}

		public string SourceName { get; }

		public void Log(LogLevel level, object data) {
			Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
		}
	}

	public static class Logger {
		public static ManualLogSource CreateLogSource(string sourceName) {
			return new ManualLogSource(sourceName);
		}
	}
}
