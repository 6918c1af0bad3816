using System;
using System.Collections.Generic;

namespace SolteLio.Projects
{
	/// <summary>
	/// Sets process environment variables for the length of one file's build and restores the
	/// previous state on Revert.
	/// </summary>
	class EnvVarSessionManager
	{
		Dictionary<string, string> oldValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		Dictionary<string, string> newValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		public void SetValue(string varName, string value)
		{
			string currentValue = Environment.GetEnvironmentVariable(varName);
			bool existedBefore = currentValue != null;
			bool wasBackedUp = newValues.ContainsKey(varName);

			if (existedBefore && !wasBackedUp)
			{
				oldValues.Add(varName, currentValue);
			}

			// Change value
			Environment.SetEnvironmentVariable(varName, value, System.EnvironmentVariableTarget.Process);
			// A name set again before Revert keeps its first backup and takes the new value.
			newValues[varName] = value;
		}

		public void Revert()
		{
			// Reset all old values
			foreach (var oldValue in oldValues)
			{
				Environment.SetEnvironmentVariable(oldValue.Key, oldValue.Value);
				newValues.Remove(oldValue.Key);
			}

			// Names left here did not exist before the session and are deleted.
			foreach (var newValue in newValues.Keys)
			{
				Environment.SetEnvironmentVariable(newValue, null); // Set to null to remove
			}

			oldValues.Clear();
			newValues.Clear();
		}
	}
}
