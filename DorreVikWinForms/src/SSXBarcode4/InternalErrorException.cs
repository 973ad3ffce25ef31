namespace DorreVik.WinForms.SSXBarcode4
{
    using System;
    /// <summary>
    /// Exception thrown when the worker engine or the component reports an error.
    /// </summary>
    [Serializable]
    public class InternalErrorException : Exception
    {
        public InternalErrorException() : base() {}

        public InternalErrorException(string message) : base(message) {}

        public InternalErrorException(string message, Exception innerException) : base(message, innerException) {}
    }
}
