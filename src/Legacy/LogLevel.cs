namespace BrireRen.Legacy {
	/// <summary>
	/// The mod's log levels, numbered as the mod loader numbers its own, so that DrHaxSystem.Log
	/// hands them on as they are.
	/// </summary>
	public enum LogLevel {
		Error = 2,
		Info = 16
	}
}
