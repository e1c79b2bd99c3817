/*
 * Keeps a most-recently-used list of existing file paths, newest at index 0, capped at MaxCount
 * (clamped to 1..20). Outside callers see a read-only collection; the private helpers clear
 * _IsReadOnly only while they edit. GetData and SetData persist the list as one semicolon-joined
 * string, and each change removes missing files and trims the tail.
 */
using System;
using System.IO;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Frameworks.Relay.IO
{
    public class FilesRecentManager : NotifyCollection<string>
    {
        public FilesRecentManager(int maxCount = 10)
            : base(GetCoercedMaxCount(maxCount))
        {
            this.MaxCount = GetCoercedMaxCount(maxCount);
            // From here on, only the methods of this class, which toggle the flag themselves, can
            // change the list.
            this._IsReadOnly = true;
        }

        public int MaxCount { get; private set; }

        public bool TryAdd(string fileName)
        {
            return this.TryAddElement(fileName, true);
        }

        /// <summary>
        /// Adds items from last to first because each insert goes to the front: "a;b;c" inserts c,
        /// then b, then a, and the list ends as a, b, c. Validation runs once at the end, not per
        /// item.
        /// </summary>
        public void SetData(string data)
        {
            this._IsReadOnly = false;
            this.Clear();
            this._IsReadOnly = true;
            if (!string.IsNullOrEmpty(data))
            {
                string[] items = data.Split(';');
                for (int i = (items.Length - 1); i >= 0; i--)
                {
                    this.TryAddElement(items[i], false);
                }
                this.ValidateElements();
            }
        }

        public string GetData()
        {
            // The inverse of SetData, so a path that contains a semicolon would come back split
            // into pieces.
            return string.Join(";", this);
        }

        /// <summary>
        /// A path already at index 0 stays where it is, a path further down moves to the front, and
        /// a new path is inserted at the front. It returns true in all three cases, but false for a
        /// path that does not exist on disk.
        /// </summary>
        private bool TryAddElement(string fileName, bool validate)
        {
            if (this.IsCorrectElement(fileName))
            {
                this._IsReadOnly = false;
                if (this.Count == 0)
                {
                    this.Add(fileName);
                }
                else
                {
                    int index = this.IndexOf(fileName);
                    // Guarding with index greater than 0 keeps the front entry from being removed
                    // and inserted again, which would raise needless change events.
                    if (index > 0)
                    {
                        this.RemoveAt(index);
                    }
                    if (index != 0)
                    {
                        this.Insert(0, fileName);
                    }
                }
                if (validate)
                {
                    this.ValidateElements();
                }
                this._IsReadOnly = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        private static int GetCoercedMaxCount(int value)
        {
            // For example, 0 becomes 1 and 50 becomes 20.
            return Math.Min(Math.Max(1, value), 20);
        }

        private bool IsCorrectElement(string fileName)
        {
            // Existence is checked at call time, so an entry whose file is later deleted drops out
            // at the next validation.
            return !string.IsNullOrEmpty(fileName) && File.Exists(fileName);
        }

        private void ValidateElements()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (!this.IsCorrectElement(this[i]))
                {
                    this.RemoveAt(i);
                    // Steps back so the item that moved into slot i after the removal is checked
                    // too.
                    i--;
                }
            }
            while (this.Count > this.MaxCount)
            {
                // Removes the entry just past the limit again and again, dropping the oldest paths
                // from the tail.
                this.RemoveAt(this.MaxCount);
            }
        }
    }
}
