/*
 * Holds a named custom particle with a list of spray names. Clone makes a new copy, while
 * CopyCustomParticle overwrites this instance in place from another.
 */
namespace BrilaTix
{
    using System.Collections.Generic;

    public class CustomParticle
    {
        public string name;
        public List<string> sprays;

        public CustomParticle()
        {
            name = "";
            sprays = new List<string>();
        }

        public CustomParticle Clone()
        {
            CustomParticle cp = new CustomParticle();
            cp.name = name;
            for (var i = 0; i < sprays.Count; i++)
            {
                cp.sprays.Add(sprays[i]);
            }
            return cp;
        }

        /// <summary>
        /// Clears sprays before appending cp's entries, so the result holds exactly cp's sprays
        /// rather than adding them to the old ones.
        /// </summary>
        public void CopyCustomParticle(CustomParticle cp)
        {
            name = cp.name;
            sprays.Clear();
            for (var i = 0; i < cp.sprays.Count; i++)
            {
                sprays.Add(cp.sprays[i]);
            }
        }
    }
}
