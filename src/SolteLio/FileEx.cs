/*
 * Runs file operations and turns their expected exceptions into a FileError out-value, returning
 * null or default on failure. The generic PerformSafeOperation does the mapping, and ReadAllBytes,
 * WriteAllBytes and the void overload wrap it. OpenFile and DeleteFile repeat the mapping inline.
 * ArgumentNullException is rethrown rather than reported.
 */
using System;
using System.IO;

namespace SolteLio {
    public static class FileEx {
        public delegate void SafeFileOperation();
        public delegate T SafeFileOperation<T>();

        public static FileStream OpenFile(string path, FileMode mode, FileAccess access, out FileError error) {
            // Reset first, so a successful open leaves error at its default.
            error = default(FileError);
            try {
                return new FileStream(path, mode, access);
            } catch(ArgumentNullException) {
                throw;
            } catch(ArgumentException ex) {
                error = new FileError(FileErrorType.Invalid_Path, ex.Message);
            } catch(NotSupportedException ex) {
                error = new FileError(FileErrorType.Invalid_Path, ex.Message);
            } catch(PathTooLongException ex) {
                error = new FileError(FileErrorType.Path_Too_Long, ex.Message);
            } catch(DirectoryNotFoundException ex) {
                error = new FileError(FileErrorType.Directory_Not_Found, ex.Message);
            } catch(FileNotFoundException ex) {
                error = new FileError(FileErrorType.Not_Found, ex.Message);
            } catch(IOException ex) {
                error = new FileError(FileErrorType.IO_Error, ex.Message);
            } catch(System.Security.SecurityException ex) {
                error = new FileError(FileErrorType.Security_Error, ex.Message);
            } catch(UnauthorizedAccessException ex) {
                error = new FileError(FileErrorType.Unauthorized_Access, ex.Message);
            }
            return null;
        }

        public static byte[] ReadAllBytes(string path, out FileError error) {
            return PerformSafeOperation(() => File.ReadAllBytes(path), out error);
        }

        public static void WriteAllBytes(string path, byte[] data, out FileError error) {
            PerformSafeOperation(() => File.WriteAllBytes(path, data), out error);
        }

        /// <summary>
        /// On failure returns default(T), for example null for ReadAllBytes, so callers tell
        /// success by error.IsError.
        /// </summary>
        public static T PerformSafeOperation<T>(SafeFileOperation<T> op, out FileError error) {
            error = default(FileError);
            try {
                return op();
            } catch(ArgumentNullException) {
                throw;
            } catch(ArgumentException ex) {
                error = new FileError(FileErrorType.Invalid_Path, ex.Message);
            } catch(NotSupportedException ex) {
                error = new FileError(FileErrorType.Invalid_Path, ex.Message);
            } catch(PathTooLongException ex) {
                error = new FileError(FileErrorType.Path_Too_Long, ex.Message);
            } catch(DirectoryNotFoundException ex) {
                error = new FileError(FileErrorType.Directory_Not_Found, ex.Message);
            } catch(FileNotFoundException ex) {
                error = new FileError(FileErrorType.Not_Found, ex.Message);
            } catch(IOException ex) {
                error = new FileError(FileErrorType.IO_Error, ex.Message);
            } catch(System.Security.SecurityException ex) {
                error = new FileError(FileErrorType.Security_Error, ex.Message);
            } catch(UnauthorizedAccessException ex) {
                error = new FileError(FileErrorType.Unauthorized_Access, ex.Message);
            }
            return default(T);
        }

        /// <summary>
        /// Adapts a void operation by wrapping it in one that returns null, reusing the same
        /// exception mapping.
        /// </summary>
        public static void PerformSafeOperation(SafeFileOperation op, out FileError error) {
            PerformSafeOperation(() => {
                op();
                return default(object);
            }, out error);
        }

        /// <summary>
        /// Catches a narrower set than PerformSafeOperation, so ArgumentException and
        /// SecurityException propagate. A missing file is not an error here, because File.Delete
        /// does not throw for it.
        /// </summary>
        internal static void DeleteFile(string path, out FileError error) {
            error = FileError.NoError;
            try {
                File.Delete(path);
            } catch(DirectoryNotFoundException ex) {
                error = new FileError(FileErrorType.Directory_Not_Found, ex.Message);
            } catch(PathTooLongException ex) {
                error = new FileError(FileErrorType.Path_Too_Long, ex.Message);
            } catch(NotSupportedException ex) {
                error = new FileError(FileErrorType.Invalid_Path, ex.Message);
            } catch(UnauthorizedAccessException ex) {
                error = new FileError(FileErrorType.Unauthorized_Access, ex.Message);
            } catch(IOException ex) {
                error = new FileError(FileErrorType.IO_Error, ex.Message);
            }

        }
    }
}
