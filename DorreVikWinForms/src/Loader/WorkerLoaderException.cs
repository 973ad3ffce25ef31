namespace DorreVik.WinForms.Loader
{
	using System;
	/// <summary>
	/// Exception thrown when the worker dll cannot be loaded.
	/// </summary>
	[Serializable]
	class WorkerLoaderException : Exception, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// These are the three standard exception constructors, so the type can be thrown with a
		/// message and an inner exception.
		/// </summary>
		public WorkerLoaderException() : base() {}

		public WorkerLoaderException(string message) : base (message) {}

		public WorkerLoaderException(string message, Exception innerException) : base(message, innerException) {}
	}
}
