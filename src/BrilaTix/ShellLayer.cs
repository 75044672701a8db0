/*
 * Shell layer: a Layer of the SHELL kind whose dots come from its Distribution, with effectCount
 * dots of size 1. The dots are built on first request and cached until ResetDots or CopyLayer
 * clears them. Code that edits distribution or effectCount directly must call ResetDots
 * afterwards, as Layer.SplitDistribution does.
 */
using System.Collections.Generic;

namespace BrilaTix
{
    public class ShellLayer : Layer
    {
        /// <summary>
        /// A null value means the dots will be rebuilt on the next GetDots call.
        /// </summary>
        private List<StarLayerDot> precomputedDots;

        public string effectName;
        public int effectCount;
        public bool caliberRelated;
        public double caliber;
        public double height;
        public int effectDuration;
        public int pft;
        public int colorIndex;
        public Distribution distribution;

        /// <summary>
        /// distribution must exist before ResetLayer runs, because ResetLayer writes into it.
        /// </summary>
        public ShellLayer(int _ID) : base(_ID)
        {
            effectName = "";
            distribution = new Distribution();
            type = (int)COMPONENT_KIND.SHELL;
            precomputedDots = null;

            ResetLayer();
        }

        public ShellLayer()
        {
            effectName = "";
            distribution = new Distribution();
            type = (int)COMPONENT_KIND.SHELL;
            precomputedDots = null;
            
            ResetLayer();
        }

        public override void CopyLayer(Layer source)
        {
            effectName = (source as ShellLayer).effectName;
            effectCount = (source as ShellLayer).effectCount;
            caliberRelated = (source as ShellLayer).caliberRelated;
            effectDuration = (source as ShellLayer).effectDuration;
            pft = (source as ShellLayer).pft;
            height = (source as ShellLayer).height;
            caliber = (source as ShellLayer).caliber;
            colorIndex = (source as ShellLayer).colorIndex;
            // Clone gives this layer its own Distribution, so later edits to one layer's
            // distribution do not reach the other.
            distribution = (source as ShellLayer).distribution.Clone();

            layerColor = (source as ShellLayer).layerColor;
            layerStep = (source as ShellLayer).layerStep;

            name = source.name;
            type = source.type;
            precomputedDots = null;
        }

        public override float GetSphereSize()
        {
            // A shell's sphere size is its height, not the distribution's opening that StarLayer
            // uses.
            return (float)height;
        }

        public override int GetDotCount()
        {
            return effectCount;
        }

        public override List<StarLayerDot> GetDots()
        {
            // The cached list itself is returned, not a copy, so callers that change dots change
            // the cache.
            if (precomputedDots == null)
                precomputedDots = distribution.GetDots(effectCount, 1);

            return precomputedDots;
        }

        public override void ResetDots()
        {
            precomputedDots = null;
        }

        /// <summary>
        /// The defaults cover the whole sphere: a 360-degree circle gives a cap radius of pi,
        /// centred straight up by tilt 90. The dot cache and layerStep are not touched here.
        /// </summary>
        public override void ResetLayer()
        {
            name = "Shell";                            
            effectName = "";
            effectCount = 30;
            caliberRelated = false;
            caliber = 100;
            height = 100;
            effectDuration = 2000;
            pft = 0;
            colorIndex = 0;
            distribution.alpha = 0;
            distribution.beta = 90;
            distribution.creationType = (int)CREATION_TYPE.AROUND_CENTER;
            distribution.distributionAccuracy = 100;
            distribution.height = 180;
            distribution.opening = 100;
            distribution.openingVariation = 0;
            distribution.surfaceType = (int)SURFACE_TYPE.CIRCLE;
            distribution.width = 360;
            layerColor = 0xFFFFFF;
        }

        public override Distribution GetDistribution()
        {
            return distribution;
        }
    }
}
