/*
 * Keeps an ordered list of Shell objects addressed by position or by name. Positions act as IDs:
 * AddShell returns them, they shift down after a deletion and Sort reorders them, so stored IDs
 * must be refreshed after either. Name lookups return the first match in list order.
 */
using System;
using System.Collections;

namespace BrilaTix
{
    public class ShellLibrary : global::System.IDisposable
    {
		private global::System.Collections.ArrayList shellList;

		public void Clear()
		{
			this.shellList.Clear();
		}

        public int AddShell(Shell shell)
        {
            int index;
            index = this.shellList.Count;
            this.shellList.Add(shell);
            // The index is taken before Add, so it equals the new shell's position.
            return index;
        }

        /// <summary>
        /// Compares names with String.CompareTo, which is culture-sensitive and case-sensitive, and
        /// removes only the first match.
        /// </summary>
        public bool DeleteShell(string name)
        {
            int counter;
            int count = this.shellList.Count;
            for (counter = 0; counter < count; counter++)
            {
                Shell temp = this.shellList[counter] as Shell;
                if (temp.Name.CompareTo(name) == 0)
                {
                    DeleteShell(counter);
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// An out-of-range ID returns false instead of throwing.
		/// </summary>
		public bool DeleteShell(int ID)
		{
			if (ID >= 0 && ID < shellList.Count)
			{
                this.shellList.RemoveAt(ID);
				return true;
			}
			return false;
		}

        public Shell GetShell(string name)
        {
            int counter;
            int count = this.shellList.Count;
            for (counter = 0; counter < count; counter++)
            {
                Shell temp = this.shellList[counter] as Shell;
                if (temp.Name.CompareTo(name) == 0)
                {
                    return temp;
                }
            }
            return null;
        }

		/// <summary>
		/// Returns null for an ID out of range.
		/// </summary>
		public Shell GetShell(int ID)
		{
            if (ID >= 0 && ID < this.shellList.Count)
            {
				return this.shellList[ID] as Shell;
			}
			return null;
		}

		public int GetShellCount()
		{
			return this.shellList.Count;
		}

		/// <summary>
		/// An ID out of range is silently ignored, so this cannot append.
		/// </summary>
		public void SetShell(int ID, Shell shell)
		{
            if (ID >= 0 && ID < this.shellList.Count)
            {
				this.shellList[ID] = shell;
			}
		}

        /// <summary>
        /// Exchange sort by uppercased name. Each position i is compared with every later position
        /// and swapped when out of order, so after pass i it holds the smallest, or largest,
        /// remaining name. It takes about n²/2 comparisons and can change the relative order of
        /// equal names.
        /// </summary>
        public void Sort(bool bigToLittle)
        {
            int i, j;
            if (bigToLittle == false)
            {
                // sort small to big
                int count = this.shellList.Count;
                for (i = 0; i < count - 1; i++)
                {
                    for (j = i + 1; j < count; j++)
                    {
                        Shell tmpShell = this.shellList[i] as Shell;
                        Shell shell = this.shellList[j] as Shell;
                        // Example: for names b, A, c the first pass swaps b and A, giving A, b, c,
                        // and no later comparison swaps.
                        if (string.Compare(tmpShell.Name.ToUpper(), shell.Name.ToUpper()) > 0)
                        {
                            this.shellList[i] = shell;
                            this.shellList[j] = tmpShell;
                        }
                    }
                }
            }
            else
            {
                // sort big to small
                int count = this.shellList.Count;
                for (i = 0; i < count - 1; i++)
                {
                    for (j = i + 1; j < count; j++)
                    {
                        Shell shell = this.shellList[i] as Shell;
                        Shell tmpShell = this.shellList[j] as Shell;
                        if (string.Compare(shell.Name.ToUpper(), tmpShell.Name.ToUpper()) < 0)
                        {
                            this.shellList[i] = tmpShell;
                            this.shellList[j] = shell;
                        }
                    }
                }
            }
        }

        public ShellLibrary()
        {
			this.shellList = new ArrayList();
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
