/*
 * Holds an editable set of dots, each with a position, size and particle type, plus a list of
 * named text values, and can deep-copy both. Dots live in an ArrayList and are addressed by their
 * position in it, so a removal shifts the indices of later dots. Hit tests treat each dot as a
 * circle whose diameter is its size and scan from the front, so the earliest dot wins where
 * circles overlap. Information entries stay unique by name because SetInformationValue updates a
 * match in place or appends.
 */
using System;
using System.Collections;

namespace BrilaTix
{
    public class Pattern : global::System.IDisposable
    {
		private String name;
        /// <summary>
        /// Indices returned by AddDot are positions in this list and stay valid only until a dot
        /// before them is removed.
        /// </summary>
        private ArrayList dotList;
		/// <summary>
		/// UserInformation entries, at most one per name when added through SetInformationValue.
		/// </summary>
		private ArrayList informationList;
        private int builtCaliber;

        public int AddDot(PatternDot dot)
        {
            this.dotList.Add(dot);
            // The new dot is last, so its index is Count - 1.
            return this.dotList.Count - 1;
        }

        public int AddDot(float x ,float y, float size, String type)
        {
            PatternDot dot = new PatternDot();
            dot.x = x;
            dot.y = y;
            dot.size = size;
            dot.particleType = type;
            this.dotList.Add(dot);
            return this.dotList.Count - 1;
        }

        public void ClearDots()
        {
            this.dotList.Clear();
        }

		/// <summary>
		/// Removes only the first dot whose circle strictly contains the point. For a dot at (0,0)
		/// with size 10, the point (3,4) lies at distance 5, which is not below 5, so that dot is
		/// kept. Nothing happens when no dot matches.
		/// </summary>
		public void DeleteDot(float x, float y)
		{
            int counter;
			int count = this.dotList.Count;
			for (counter = 0;counter < count;counter++)
			{
				var dot = this.dotList[counter] as PatternDot;
				float dist = (float)Math.Sqrt((dot.x - x) * (dot.x - x) + (dot.y - y) * (dot.y - y));
				if (dist < dot.size * 0.5f)
				{
                        this.dotList.RemoveAt(counter);
						// Leaving at once matters: after RemoveAt the list is shorter than count,
						// so continuing the loop could index past its end.
						break;
			    }
			}
		}

        public void DeleteDot(int index)
        {
            this.dotList.RemoveAt(index);
        }

        /// <summary>
        /// True when a circle of the given radius at (x, y) overlaps any dot's circle, that is when
        /// the center distance is below half the dot's size plus radius. A radius of zero reduces
        /// this to the DeleteDot hit test.
        /// </summary>
        public bool CheckDot(float x, float y, float radius)
        {
            int counter;
            int count = this.dotList.Count;
            for (counter = 0; counter < count; counter++)
            {
                var dot = this.dotList[counter] as PatternDot;
                float dist = (float)Math.Sqrt((dot.x - x) * (dot.x - x) + (dot.y - y) * (dot.y - y));
                if (dist < dot.size * 0.5f + radius)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same hit test as DeleteDot but returns the index of the first hit, or -1 when
        /// the point lies in no dot.
        /// </summary>
        public int GetDotFromPosition(float x, float y)
        {
            int counter;
            int count = this.dotList.Count;
            for (counter = 0; counter < count; counter++)
            {
                var dot = this.dotList[counter] as PatternDot;
                float dist = (float)Math.Sqrt((dot.x - x) * (dot.x - x) + (dot.y - y) * (dot.y - y));
                if (dist < dot.size * 0.5f)
                {
                    return counter;
                }
            }
            return -1;
        }

        public int GetDotCount()
        {
            return this.dotList.Count;
        }

		public PatternDot GetDot(int index)
		{
			return this.dotList[index] as PatternDot;
		}

        /// <summary>
        /// Builds an independent copy. Each dot is recreated through AddDot, so the copy holds new
        /// PatternDot objects. The first eight colors and the tail length are then copied by hand,
        /// because AddDot sets only position, size and type.
        /// </summary>
        public Pattern ClonePattern()
        {
            Pattern pat = new Pattern();
            pat.name = this.name;
            pat.builtCaliber = this.builtCaliber;

            int count = this.dotList.Count;
            int counter;
            for (counter = 0; counter < count; counter++)
            {
                var dot = this.dotList[counter] as PatternDot;
                int newDotID = pat.AddDot((float)dot.x, (float)dot.y, (float)dot.size, dot.particleType);
                var newDot = pat.dotList[newDotID] as PatternDot;
                int index;
                for (index = 0; index < 8; index++)
                {
                    newDot.colors[index] = dot.colors[index];
                }
                newDot.tailLength = dot.tailLength;
            }

            // Information is copied by name through SetInformationValue, which keeps the order of
            // the source list.
            count = this.informationList.Count;
            String name;
            String value;
            for (counter = 0; counter < count; counter++)
            {
                name = this.GetInformationName(counter);
                value = this.GetInformationValue(counter);
                pat.SetInformationValue(name, value);
            }
            return pat;
        }

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public int BuiltCaliber
		{
			get
			{
				return this.builtCaliber;
			}
			set
			{
				this.builtCaliber = value;
			}
		}

        /// <summary>
        /// Compares names case-sensitively with string.Compare. A match overwrites its value and
        /// returns; otherwise a new entry is appended at the end, so this never changes the index
        /// of an existing entry.
        /// </summary>
        public void SetInformationValue(string name, string value)
        {
			UserInformation information;
            int counter;
			int count = this.informationList.Count;
			for (counter = 0;counter < count;counter++)
            {
				information = this.informationList[counter] as UserInformation;
                if (string.Compare(information.name, name) == 0)
                {
					information.value = value;
                    return;
                }
            }
			information = new UserInformation();
			information.name = name;
			information.value = value;
			this.informationList.Add(information);
        }

        public string GetInformationValue(int index)
        {
			UserInformation retVal;
			retVal = this.informationList[index] as UserInformation;
			return retVal.value;
        }

        public string GetInformationValue(string name)
        {
            int counter;
            int count = this.informationList.Count;
            for (counter = 0; counter < count; counter++)
            {
                UserInformation temp = this.informationList[counter] as UserInformation;
                if (string.Compare(temp.name, name) == 0)
                {
                    return temp.value;
                }
            }
            // A missing name yields an empty string, which callers cannot tell apart from a stored
            // empty value.
            return "";
        }

        public string GetInformationName(int index)
        {
			UserInformation retVal;
			retVal = this.informationList[index] as UserInformation;
			return retVal.name;
        }

        public int GetInformationCount()
        {
            return this.informationList.Count;
        }


        /// <summary>
        /// Starts with an empty name and empty lists; builtCaliber keeps its default of zero.
        /// </summary>
        public Pattern()
        {
            this.name = "";
            this.dotList = new ArrayList();
            this.informationList = new ArrayList();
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
