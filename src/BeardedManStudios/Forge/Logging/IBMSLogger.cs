namespace BeardedManStudios.Forge.Logging
{
	/// <summary>
	/// Intended to be used as an interface to implement any kind of logger
	/// that you wish that the networking library will fall back on if not
	/// using the included default logger
	/// </summary>
	public interface IBMSLogger
	{
		/// <summary>
		/// Called when the server or client wants to log something
		/// </summary>
		/// <param name="log">String that needs to be logged</param>
		void Log(string log);
		/// <summary>
		/// Format variant of Log, where args supply the values for the placeholders in log.
		/// </summary>
		void LogFormat(string log, params object[] args);

		/// <summary>
		/// LogWarning level logging
		/// </summary>
		/// <param name="log">String message to display</param>
		void LogWarning(string log);
		/// <summary>
		/// Format variant of LogWarning, with the same argument rules as LogFormat.
		/// </summary>
		void LogWarningFormat(string log, params object[] args);

		/// <summary>
		/// LogException level logging (should be used for recoverable errors)
		/// </summary>
		/// <param name="log">String message to display</param>
		void LogException(string log);
		/// <summary>
		/// Format variant of LogException, which takes a message string rather than an Exception
		/// object.
		/// </summary>
		void LogExceptionFormat(string log, params object[] args);
	}
}
