using System;

namespace Desktop2.Common.DataModel {
    /// <summary>
    /// A failed save or delete, with the message and caption to show the user.
    /// </summary>
    public class DbException : Exception {
        public DbException(string errorMessage, string errorCaption, Exception innerException)
            : base(errorMessage, innerException) {
            ErrorMessage = errorMessage;
            ErrorCaption = errorCaption;
        }
        public string ErrorMessage { get; private set; }
        public string ErrorCaption { get; private set; }
    }
}
