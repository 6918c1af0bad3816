/*
 * Lists a project's revisions in a ListView and edits the selected one through a PropertyGrid
 * bound to a RevisionProxy. Selecting an item sets CurrentRevision, which copies that revision's
 * fields into the proxy. Grid edits raise proxy events, and their handlers write the value back
 * into the Revision and refresh the subitem of its list item, found by Tag. The buttons commit a
 * new revision, delete one, write its data to a file, or store it in RevertRevision and close.
 * Column clicks sort through RevisionListSorter, which chains keys by click order and orders digit
 * runs numerically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SolteLio.Projects;
using System.IO;
using System.Collections;

namespace SolteLio
{
    public partial class RevisionForm : Form
    {
        /// <summary>
        /// One proxy instance serves every selection; its four change events are wired once in the
        /// constructor, so a handler always writes into whatever CurrentRevision is at that moment.
        /// </summary>
        private RevisionProxy propGridObject = new RevisionProxy();
        /// <summary>
        /// These indices follow the column order added in InitializeComponent: Name 0, Version 1,
        /// Category 2, Date 3, Notes 4. Date has no constant, and the column-click switch uses the
        /// literal 3 for it.
        /// </summary>
        private const int versionSubitemIndex = 1;
        private const int categorySubitemIndex = 2;
        private const int nameSubitemIndex = 0;
        private const int notesSubitemIndex = 4;

        public RevisionForm()
        {
            InitializeComponent();

            propGridObject.NameChanged += new EventHandler(propGridObject_NameChanged);
            propGridObject.CategoryChanged += new EventHandler(propGridObject_CategoryChanged);
            propGridObject.VersionChanged += new EventHandler(propGridObject_VersionChanged);
            propGridObject.NotesChanged += new EventHandler(propGridObject_NotesChanged);

            // The sorter gets a reference to this form and is reused for every column click, so it
            // keeps its key list and direction between clicks.
            listSorter = new RevisionListSorter(this);
        }

        /// <summary>
        /// Each part edited in the grid raises this event, and all four parts are copied each time,
        /// so the Revision's version always matches the proxy as a whole.
        /// </summary>
        private void propGridObject_VersionChanged(object sender, EventArgs e)
        {
            CurrentRevision.Version.Major = propGridObject.Version.Major;
            CurrentRevision.Version.Minor = propGridObject.Version.Minor;
            CurrentRevision.Version.Detail = propGridObject.Version.Detail;
            CurrentRevision.Version.Revision = propGridObject.Version.Revision;

            // The subitem text uses the revision's own ToString, not the proxy's.
            GetCurrentRevisionItem().SubItems[versionSubitemIndex].Text = CurrentRevision.Version.ToString();
        }

        private void propGridObject_CategoryChanged(object sender, EventArgs e)
        {
            CurrentRevision.Category = propGridObject.Category;
            GetCurrentRevisionItem().SubItems[categorySubitemIndex].Text = CurrentRevision.Category;
        }

        private void propGridObject_NameChanged(object sender, EventArgs e)
        {
            CurrentRevision.Name = propGridObject.Name;
            GetCurrentRevisionItem().SubItems[nameSubitemIndex].Text = CurrentRevision.Name;
        }
        private void propGridObject_NotesChanged(object sender, EventArgs e)
        {
            CurrentRevision.Notes = propGridObject.Notes;
            GetCurrentRevisionItem().SubItems[notesSubitemIndex].Text = CurrentRevision.Notes;
        }

        internal Project Project { get; private set; }
        private Revision _currentRevision = null;
        /// <summary>
        /// The setter stores the new revision before it fills the proxy. Assigning Name, Category
        /// and Notes raises their change events, and the handlers then write those same values back
        /// into this new revision and its list item. If the order were reversed, the handlers would
        /// write into the previous revision. Assigning null clears the grid but leaves the proxy's
        /// old values in place.
        /// </summary>
        private Revision CurrentRevision
        {
            get
            {
                return _currentRevision;
            }
            set
            {
                _currentRevision = value;
                if (_currentRevision == null)
                {
                    RevisionEditor.SelectedObject = null;
                    return;
                }
                propGridObject.Name = value.Name;
                // SetVersion goes through VersionProxy.Init, which assigns the fields directly, so
                // unlike the other three assignments it raises no VersionChanged event.
                propGridObject.SetVersion(value.Version);
                propGridObject.Category = value.Category;
                propGridObject.Notes = value.Notes;
                RevisionEditor.SelectedObject = propGridObject;
            }
        }

        /// <summary>
        /// Returns -1 both when nothing is selected and when the revision is no longer in
        /// Project.Revisions, because IndexOf returns -1 for an absent item.
        /// </summary>
        private int GetCurrentRevisionIndex()
        {
            if (_currentRevision == null)
                return -1;
            return Project.Revisions.IndexOf(_currentRevision);
        }
        /// <summary>
        /// The index only serves as a guard. The item is found by comparing Tag references, because
        /// list order can differ from Project.Revisions after sorting or when backups are hidden.
        /// Returns null if the revision has no item in the list.
        /// </summary>
        private ListViewItem GetCurrentRevisionItem()
        {
            int index = GetCurrentRevisionIndex();
            if (index == -1) return null;
            foreach (ListViewItem item in RevisionList.Items)
            {
                if (item.Tag == _currentRevision) return item;
            }
            return null;
        }

        /// <summary>
        /// The project must be set before any button or list event reaches code that reads
        /// Project.Revisions.
        /// </summary>
        internal void LoadProject(Project p)
        {
            this.Project = p;
            PopulateRevisionList(ChkBackup.Checked);
        }
        /// <summary>
        /// The list is rebuilt from scratch in project order, between BeginUpdate and EndUpdate to
        /// avoid repeated redraws. It ends with no selection and the action buttons disabled.
        /// </summary>
        private void PopulateRevisionList(bool showBackups)
        {
            RevisionList.BeginUpdate();
            RevisionList.Items.Clear();
            for(int i = 0; i < Project.Revisions.Count; i++)
            {
                AddRevisionItemForIndex(i, showBackups);
            }
            RevisionList.EndUpdate();
            UpdateNoSelection();
        }
        private void AddRevisionItemForIndex(int i, bool showBackups)
        {
            Revision rev = Project.Revisions[i];
            // A backup is any revision whose Category equals "BACKUP" ignoring case, so "Backup"
            // counts and a null category never does. Hidden backups are skipped but still stay in
            // Project.Revisions.
            if (!showBackups && rev.Category != null && rev.Category.Equals("BACKUP", StringComparison.InvariantCultureIgnoreCase)) return;
            ListViewItem item = CreateItemForRevision(rev);
            // The Tag holds the Revision itself, which selection, sorting, deletion and item
            // lookup all read.
            item.Tag = rev;
            RevisionList.Items.Add(item);
        }

        /// <summary>
        /// Subitems are added in column order. The Date text is built from the current culture's
        /// short date and short time formats.
        /// </summary>
        private ListViewItem CreateItemForRevision(Revision revision)
        {
            ListViewItem item = new ListViewItem();
            item.Text = revision.Name;
            item.SubItems.Add(revision.Version.ToString());
            item.SubItems.Add(revision.Category);
            item.SubItems.Add(revision.Date.ToShortDateString() + " " + revision.Date.ToShortTimeString());
            item.SubItems.Add(revision.Notes);
            return item;
        }
        private void RevisionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selection also occurs when NewRevisionButton_Click and
            // DeleteRevisionButton_Click clear the selection.
            if (RevisionList.SelectedIndices.Count == 0) { UpdateNoSelection(); return; }
            Revision rev = RevisionList.SelectedItems[0].Tag as Revision;
            CurrentRevision = rev;
            UpdateHasSelection();
        }
        /// <summary>
        /// This assumes an item is selected. Its callers are buttons that UpdateHasSelection
        /// enables only after a selection.
        /// </summary>
        private Revision GetSelectedRevision()
        {
            return RevisionList.SelectedItems[0].Tag as Revision;
        }

        private void UpdateHasSelection()
        {
            DeleteRevisionButton.Enabled = true;
            RevertButton.Enabled = true;
            SaveRevisionButton.Enabled = true;
        }
        private void UpdateNoSelection()
        {
            // Assigning null through the property clears the grid, so no further edits reach a
            // revision.
            CurrentRevision = null;
            DeleteRevisionButton.Enabled = false;
            RevertButton.Enabled = false;
            SaveRevisionButton.Enabled = false;
        }

        /// <summary>
        /// Indexes Project.Revisions in project order, not list order.
        /// </summary>
        private Revision GetRevision(int index)
        {
            return Project.Revisions[index];
        }
        private void NewRevisionButton_Click(object sender, EventArgs e)
        {
            Revision revision = Project.CommitRevision();
            // The new revision is shown even when backups are hidden. It is taken from the end of
            // Project.Revisions, where it was appended. Its list item is found by its Tag, as a
            // sorted list inserts the item in sorted order rather than last.
            AddRevisionItemForIndex(Project.Revisions.Count - 1, true);
            // Clearing first makes the selection below raise a selection change that loads the new
            // revision into the editor.
            RevisionList.SelectedIndices.Clear();
            // Setting Selected raises SelectedIndexChanged, which loads the revision into the grid
            // and enables the action buttons.
            RevisionList.Items.Cast<ListViewItem>().First(i => i.Tag == revision).Selected = true;
        }

        private void SaveRevisionButton_Click(object sender, EventArgs e)
        {
            // The data is written only if the dialog returns OK. File.WriteAllBytes overwrites an
            // existing file at the chosen path.
            if (RevisionSaver.ShowDialog() == DialogResult.OK)
            {
                Revision rev = GetSelectedRevision();
                File.WriteAllBytes(RevisionSaver.FileName, rev.GetRevisionData());
            }
        }

        /// <summary>
        /// The chosen revision is handed back to whoever opened the form through RevertRevision. It
        /// stays null if the form is closed any other way.
        /// </summary>
        private void RevertButton_Click(object sender, EventArgs e)
        {
            RevertRevision = GetSelectedRevision();
            Close();
        }
        internal Revision RevertRevision { get; private set; }

        private void DeleteRevisionButton_Click(object sender, EventArgs e)
        {
            // The item and its revision are captured before the confirmation, so Cancel returns
            // with the list, selection and project unchanged.
            ListViewItem item = RevisionList.SelectedItems[0];
            Revision rev = item.Tag as Revision;
            if (MessageBox.Show("The revision will be permanently deleted once the project is saved.", "Deleting Revision", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;
            RevisionList.BeginUpdate();
            // The selection is cleared and the grid emptied before the item is removed, so no
            // editor or button still refers to the removed revision.
            RevisionList.SelectedItems.Clear();
            RevisionList.Items.Remove(item);
            UpdateNoSelection();
            RevisionList.EndUpdate();
            // The revision leaves Project.Revisions only after the list update, and only in
            // memory, as the warning text says.
            Project.Revisions.Remove(rev);
        }

        private RevisionListSorter listSorter;
        /// <summary>
        /// -1 matches no column, so the first click always takes the else branch and sorts
        /// ascending.
        /// </summary>
        private int lastClickedColumn = -1;

        /// <summary>
        /// Example: click Name gives keys [Name]. Then click Date gives [Date, Name], sorting by
        /// date with name breaking ties. Click Date again and only the direction flips. Click Name
        /// again and, since Name is already a key, the list resets to [Name]. Clicking Notes (4)
        /// matches no case, so the keys stay as they were and the list is sorted ascending.
        /// </summary>
        private void RevisionList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (lastClickedColumn == e.Column)
            {
                //this column was clicked last time. reverse the sorting direction.
                listSorter.Reverse = !listSorter.Reverse;
            }
            else
            {
                lastClickedColumn = e.Column;
                listSorter.Reverse = false;

                switch (e.Column)
                {
                    case nameSubitemIndex:
                        listSorter.SetComparison(RevisionListSorter.Comparisons.Name);
                        break;
                    case versionSubitemIndex:
                        listSorter.SetComparison(RevisionListSorter.Comparisons.Version);
                        break;
                    case categorySubitemIndex:
                        listSorter.SetComparison(RevisionListSorter.Comparisons.Category);
                        break;
                    case 3: //Date
                        listSorter.SetComparison(RevisionListSorter.Comparisons.Date);
                        break;
                }
            }

            RevisionList.ListViewItemSorter = listSorter;
            RevisionList.Sort();
        }

        /// <summary>
        /// Implements the non-generic IComparer because ListViewItemSorter requires it. That
        /// overload forwards to the typed one.
        /// </summary>
        class RevisionListSorter : IComparer<ListViewItem>, IComparer
        {
            private RevisionForm owner;
            public enum Comparisons
            {
                Date,
                Name,
                Category,
                Version
            }
            public bool Reverse { get; set; }
            /// <summary>
            /// Splits both strings into alternating runs of digits and non-digits and compares them
            /// run by run. Example "rev9" vs "rev10": the runs "rev" are equal, then "9" vs "10"
            /// compares by digit count, 1 &lt; 2, so "rev9" sorts first.
            /// </summary>
            public class NaturalNumberSort : IComparer<string>
            {
                public int Compare(string x, string y)
                {
                    // Null is treated as empty, so null names and categories sort together with
                    // empty ones.
                    if (x == null) x = string.Empty;
                    if (y == null) y = string.Empty;

                    int lx = x.Length, ly = y.Length;
                    int mx = 0, my = 0;

                    while (mx < lx && my < ly)
                    {
                        char cx = x[mx];
                        char cy = y[my];

                        // Each buffer is as long as the whole string. The unused tail stays '\0'
                        // and is carried into the run strings built from it.
                        char[] chunkX = new char[lx];
                        int chunkIndexX = 0;

                        char[] chunkY = new char[ly];
                        int chunkIndexY = 0;

                        // Characters are collected while their digit-or-not kind matches the run's
                        // first character. The break stops at the string's end without reading
                        // past it.
                        do
                        {
                            chunkX[chunkIndexX++] = cx;

                            ++mx;
                            if (mx >= lx) break;
                            cx = x[mx];

                        } while (char.IsDigit(cx) == char.IsDigit(chunkX[0]));

                        do
                        {
                            chunkY[chunkIndexY++] = cy;

                            ++my;
                            if (my >= ly) break;
                            cy = y[my];

                        } while (char.IsDigit(cy) == char.IsDigit(chunkY[0]));

                        string sx = new string(chunkX);
                        string sy = new string(chunkY);

                        int result;

                        if (char.IsDigit(chunkX[0]) && char.IsDigit(chunkY[0]))
                        {
                            // Compared as digits, not parsed, so a run of any length (a date-time
                            // stamp) cannot overflow: without the chunk's unused '\0' tail and its
                            // leading zeros, the longer run is the larger number.
                            string nx = sx.TrimEnd('\0').TrimStart('0');
                            string ny = sy.TrimEnd('\0').TrimStart('0');

                            // Example "007" vs "12": after trimming they become "7" and "12", and
                            // the shorter one is smaller. "07" vs "7" trim to equal strings, give
                            // 0, and comparison moves on to the next run.
                            result = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
                        }
                        else
                        {
                            // This branch covers two text runs and a digit run against a text run,
                            // using String.CompareTo, which is culture-sensitive.
                            result = sx.CompareTo(sy);
                        }

                        if (result != 0) return result;
                    }

                    // This is reached only when every compared run was equal. The string with
                    // characters left sorts later, for example "rev" before "rev2".
                    return lx - ly;
                }
            }
            private NaturalNumberSort stringsorter = new NaturalNumberSort();
            /// <summary>
            /// The most recently chosen key comes first, and later entries only break ties.
            /// </summary>
            private List<Comparisons> comparisonList = new List<Comparisons>();
            public RevisionListSorter(RevisionForm owner)
            {
                this.owner = owner;
            }
            public void SetComparison(Comparisons comparison)
            {
                // A key that is already present resets the whole list, so it becomes the only key
                // instead of appearing twice.
                if (comparisonList.Contains(comparison)) comparisonList.Clear();
                comparisonList.Insert(0,comparison);
            }
            public int Compare(object x, object y)
            {
                return Compare(x as ListViewItem, y as ListViewItem);
            }
            public int Compare(ListViewItem x, ListViewItem y)
            {
                // Anything that is not a ListViewItem compares as equal.
                if (x == null || y == null) return 0;

                Revision xrev = x.Tag as Revision;
                Revision yrev = y.Tag as Revision;
                int ret = 0;
                for (int i = 0; i < comparisonList.Count; i++)
                {
                    switch (comparisonList[i])
                    {
                        case Comparisons.Date:
                            ret = xrev.Date.CompareTo(yrev.Date);
                            break;
                        case Comparisons.Name:
                            ret = stringsorter.Compare(xrev.Name, yrev.Name);
                            break;
                        case Comparisons.Category:
                            ret = stringsorter.Compare(xrev.Category, yrev.Category);
                            break;
                        case Comparisons.Version:
                            // When x has no Version, ret stays 0, because any earlier key that was
                            // nonzero already returned, so the pair counts as equal on this key.
                            if (xrev.Version != null) ret = xrev.Version.CompareTo(yrev.Version);
                            break;
                    }
                    // The direction is applied to each key's result, so every key flips together.
                    if (Reverse) ret = -ret;

                    if (ret != 0) return ret;
                }

                // Reaching here means all keys compared equal or none were set, so the result is
                // 0.
                if (Reverse) ret = -ret;
                return ret;
            }
        }

        /// <summary>
        /// Toggles before LoadProject are ignored. After that, the list is rebuilt, which drops the
        /// current selection.
        /// </summary>
        private void ChkBackup_CheckedChanged(object sender, EventArgs e)
        {
            if(Project!=null)
                PopulateRevisionList(ChkBackup.Checked);
        }
    }

    /// <summary>
    /// Holds editable copies of a revision's Name, Category, Notes and version for the
    /// PropertyGrid. Each public setter, and each version part setter, raises a change event that
    /// the form uses to copy the value back.
    /// </summary>
    internal class RevisionProxy
    {
        string name;
        string category;
        string notes;
        /// <summary>
        /// ExpandableObjectConverter lets the grid show Version as an expandable row with Major,
        /// Minor, Revision and Detail beneath it.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        internal class VersionProxy
        {
            RevisionProxy owner;
            /// <summary>
            /// The proxy keeps its own RevisionVersion, so grid edits touch the Revision only
            /// through the form's VersionChanged handler.
            /// </summary>
            Projects.RevisionVersion Value = new Projects.RevisionVersion();
            public VersionProxy(RevisionProxy owner)
            {
                this.owner = owner;
            }
            public int Major
            {
                get
                {
                    return Value.Major;
                }
                set
                {
                    Value.Major = value;
                    // Every part setter notifies the owner after storing the value, so the handler
                    // reads the new value.
                    owner.onVersionChanged();
                }
            }
            public int Minor
            {
                get
                {
                    return Value.Minor;
                }
                set
                {
                    Value.Minor = value;
                    owner.onVersionChanged();
                }
            }
            public int Revision
            {
                get
                {
                    return Value.Revision;
                }
                set
                {
                    Value.Revision = value;
                    owner.onVersionChanged();
                }
            }
            public string Detail
            {
                get
                {
                    return Value.Detail;
                }
                set
                {
                    Value.Detail = value;
                    owner.onVersionChanged();
                }
            }

            /// <summary>
            /// Copies the parts without going through the setters, so loading a version raises no
            /// change event.
            /// </summary>
            internal void Init(Projects.RevisionVersion version)
            {
                Value.Major = version.Major;
                Value.Minor = version.Minor;
                Value.Revision = version.Revision;
                Value.Detail = version.Detail;
            }

            /// <summary>
            /// Example: Major 1, Minor 2, Revision 0 and Detail "beta" give "1.2.beta". With
            /// Revision 3 and Detail empty the result is "1.2.3".
            /// </summary>
            public override string ToString()
            {
                string detail = null;
                if (!string.IsNullOrEmpty(Detail)) detail = "." + Detail;
                string revision = null;
                if (Revision != 0) revision = "." + Revision;
                return Major + "." + Minor + revision + detail;
            }
        }
        VersionProxy version;

        public RevisionProxy()
        {
            // Created once with a back reference, so the VersionProxy that Version returns is
            // always this same object.
            version = new VersionProxy(this);
        }

        public event EventHandler NameChanged;
        public event EventHandler CategoryChanged;
        public event EventHandler VersionChanged;
        public event EventHandler NotesChanged;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                // The field is stored before the event, so a handler reading Name gets the new
                // value.
                NameChanged.Raise(this);
            }
        }
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
                NotesChanged.Raise(this);
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
                CategoryChanged.Raise(this);
            }
        }

        /// <summary>
        /// Read-only. The grid changes the version only through this instance's part setters, not
        /// by replacing the object.
        /// </summary>
        public VersionProxy Version
        {
            get
            {
                return version;
            }
        }
        public void SetVersion(Projects.RevisionVersion version)
        {
            Version.Init(version);
        }

        /// <summary>
        /// Called from each VersionProxy setter, and never from Init.
        /// </summary>
        void onVersionChanged()
        {
            VersionChanged.Raise(this);
        }
    }
}
