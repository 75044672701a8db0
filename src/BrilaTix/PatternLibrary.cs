/*
 * Keeps an ordered list of Pattern objects and offers add, delete, lookup and copy operations by
 * name or by index. Name lookups scan the list in order and act on the first match, so duplicate
 * names are accepted, but only the first of them is reachable by name. CopyPattern builds an
 * independent Pattern from a stored one without adding it to the list. SetPattern writes a
 * pattern's dots and caliber into the stored entry at an index, so a copy can be changed and later
 * written back.
 */
using System;
using BrilaTix;

namespace BrilaTix
{
    public class PatternLibrary : IDisposable
    {
        System.Collections.ArrayList patterns;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Cleanup() {
            return;
        }
        public PatternLibrary() {
            patterns = new System.Collections.ArrayList();
        }

        public void Clear()
        {
            patterns.Clear();
        }

        public void AddPattern(Pattern pattern)
        {
            patterns.Add(pattern);
        }

        /// <summary>
        /// Creates an empty Pattern with only its name set. Adding never checks for an existing
        /// pattern of the same name.
        /// </summary>
        public void AddPattern(string name)
        {
            Pattern pattern = new Pattern();
            pattern.Name = name;
            patterns.Add(pattern);
        }

        public void DeletePattern(string name)
        {
            int i;
            int count = patterns.Count;

            for (i=0 ; i<count ; i++) {
                // Uses the == operator, an ordinal comparison, while the lookups below use
                // culture-sensitive string.Compare. An unknown name deletes nothing.
                if ((patterns[i] as Pattern).Name == name) {    // We have found the pattern
                    patterns.RemoveAt(i);
                    break;
                }
            }
        }

        public void DeletePattern(int index)
        {
            // Index-based members don't range-check; ArrayList throws ArgumentOutOfRangeException
            // for a bad index.
            patterns.RemoveAt(index);
        }

        public int GetPatternCount()
        {
            return patterns.Count;
        }

        public Pattern GetPattern(string name)
        {
            int i;
            Pattern pattern;
            int count = patterns.Count;

            for (i=0 ; i<count ; i++) {
                pattern = patterns[i] as Pattern;
                if (string.Compare(pattern.Name, name)==0) {
                    return pattern;
                }
            }

            return null;
        }

        public Pattern GetPattern(int index)
        {
            return patterns[index] as Pattern;
        }

        public int GetPatternIndex(string name)
        {
            int i;
            int count = patterns.Count;

            for (i=0 ; i<count ; i++) {
                if (string.Compare((patterns[i] as Pattern).Name, name)==0) {
                    return i;
                }
            }

            // -1 means no pattern has this name.
            return -1;
        }


        public Pattern CopyPattern(int index)
        {
            Pattern origin = patterns[index] as Pattern;
            PatternDot dstDot;
            PatternDot srcDot;
            Pattern dst = new Pattern();
            int i, j, nDots, nInfo;
            dst.Name = origin.Name;
            dst.BuiltCaliber = origin.BuiltCaliber;

            nDots = origin.GetDotCount();
            for (i=0 ; i<nDots ; i++) {
                srcDot = origin.GetDot(i);
                // AddDot returns the new dot's index, which is used to fetch the dot and copy the
                // fields AddDot doesn't take. Coordinates and size are converted to float for the
                // call.
                int d = dst.AddDot((float)srcDot.x, (float)srcDot.y, (float)srcDot.size, srcDot.particleType);
                dstDot = dst.GetDot(d);
                // Exactly eight color slots are copied, so both colors arrays need at least eight
                // entries.
                for (j=0 ; j<8 ; j++) {
                    dstDot.colors[j] = srcDot.colors[j];
                }
                dstDot.tailLength = srcDot.tailLength;
            }

            nInfo = origin.GetInformationCount();
            // Information entries are copied one name/value pair at a time through
            // SetInformationValue.
            for (i=0 ; i<nInfo ; i++) {
                string valueInformation;
                string nameInformation;

                nameInformation = origin.GetInformationName(i);
                valueInformation = origin.GetInformationValue(i);

                dst.SetInformationValue(nameInformation, valueInformation);
            }

            return dst;
        }

        public void SetPattern(int index, Pattern srcPattern)
        {
            int j;
            PatternDot srcDot;
            Pattern dstPattern = patterns[index] as Pattern;

            // Existing dots are removed first so that the result matches the source's dot list.
            // The destination keeps its own name and information entries.
            dstPattern.ClearDots();

            int nDots = srcPattern.GetDotCount();
            for (int i=0 ; i<nDots ; i++) {
                srcDot = srcPattern.GetDot(i);
                int d = dstPattern.AddDot((float)srcDot.x, (float)srcDot.y, (float)srcDot.size, srcDot.particleType);
                PatternDot dstDot = dstPattern.GetDot(d);
                for (j=0 ; j<8 ; j++) {
                    dstDot.colors[j] = srcDot.colors[j];
                }
                dstDot.tailLength = srcDot.tailLength;
            }
            dstPattern.BuiltCaliber = srcPattern.BuiltCaliber;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
              Cleanup();
            }
          }
        }
}
