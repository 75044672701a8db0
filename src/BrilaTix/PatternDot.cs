/*
 * Plain data holder for one dot: its position, size, tail length, particle type and eight color
 * slots.
 */
using System;

namespace BrilaTix
{
    public class PatternDot
    {
        public double x, y, size;
        public int tailLength;
        public String particleType;
        public int[] colors;

        public PatternDot()
        {
            colors = new int[8];
            particleType = "";
        }
    }


}
