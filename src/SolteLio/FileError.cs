/*
 * Value type pairing an error kind with a message; NoError is the default value, and IsError
 * compares ErrorType against None.
 */
namespace SolteLio {
    public struct FileError {
        public FileError(FileErrorType type, string message)
            : this() {
            ErrorType = type;
            Message = message;
        }

        public FileErrorType ErrorType { get; private set; }
        public string Message { get; private set; }

        public bool IsError { get { return ErrorType != FileErrorType.None; } }

        public static readonly FileError NoError = default(FileError);
    }
}
