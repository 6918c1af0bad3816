/*
 * Exception types for project files, output buffers, project loading and revision files. Each only
 * passes its message to Exception, and so does an inner exception where one is given.
 */
using System;

namespace SolteLio.Cereal {
  public class ProjectFileException : Exception {
    public ProjectFileException(string message)
      : base(message) {
    }

    public ProjectFileException(string message, Exception innerException)
      : base(message, innerException) {
    }
  }

  /// <summary>
  /// Only a message constructor exists here, so no inner exception can be attached.
  /// </summary>
  public class ProjectOutputBufferException : Exception {
    public ProjectOutputBufferException(string message)
      : base(message) {
    }
  }

  public class ProjectLoadException : Exception {
    public ProjectLoadException(string message)
      : base(message) {
    }

    public ProjectLoadException(string message, Exception innerException)
      : base(message, innerException) {
    }
  }

  public class RevisionFileException : Exception {
    public RevisionFileException(string message)
      : base(message) {
    }

    public RevisionFileException(string message, Exception innerException)
      : base(message, innerException) {
    }
  }
}
