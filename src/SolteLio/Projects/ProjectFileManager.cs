/*
 * Holds a project's files in an ordered list and exposes them as IList<ProjectFile>, with each
 * member forwarding to that list. Neither duplicates nor nulls are rejected.
 */
using System;
using System.Collections.Generic;

namespace SolteLio.Projects
{
	class ProjectFileManager : IList<ProjectFile>
	{
		List<ProjectFile> files = new List<ProjectFile>();

		/// <summary>
		/// Type and extension of the new file come from this path; the instance is returned so
		/// callers can set its build settings.
		/// </summary>
		public ProjectFile AddFile(string filename)
		{
			ProjectFile file = new ProjectFile(filename);
			this.files.Add(file);
			return file;
		}
		public ProjectFile AddFile(ProjectFile file)
		{
			files.Add(file);
			return file;
		}

		#region IList<ProjectFile> Members

		public IEnumerator<ProjectFile> GetEnumerator()
		{
			return files.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public int IndexOf(ProjectFile item)
		{
			return files.IndexOf(item);
		}

		public void Insert(int index, ProjectFile item)
		{
			files.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			files.RemoveAt(index);
		}

		public ProjectFile this[int index]
		{
			get
			{
				return files[index];
			}
			set
			{
				files[index] = value;
			}
		}

		#endregion

		#region ICollection<ProjectFile> Members

		/// <summary>
		/// Explicit, so the public way to add is AddFile, which returns the file.
		/// </summary>
		void ICollection<ProjectFile>.Add(ProjectFile item)
		{
			files.Add(item);
		}

		public void Clear()
		{
			files.Clear();
		}

		public bool Contains(ProjectFile item)
		{
			return files.Contains(item);
		}

		public void CopyTo(ProjectFile[] array, int arrayIndex)
		{
			files.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return files.Count; }
		}

		/// <summary>
		/// Always false; any member may change the list.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(ProjectFile item)
		{
			return files.Remove(item);
		}

		#endregion
	}
}
