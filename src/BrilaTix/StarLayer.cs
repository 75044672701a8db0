/*
 * Star layer: a Layer of the STAR kind describing particles — their count, size, duration, color,
 * spray, drag, fade and smoke — placed on the sphere by its Distribution. Dots are built from
 * particleCount and particleSize on first request and cached, and ResetDots or CopyLayer empties
 * the cache. Layer's distribution fitting relies on that reset when it reuses one StarLayer for
 * every candidate.
 */
using System.Collections.Generic;

namespace BrilaTix
{
    public class StarLayer : Layer
    {
        /// <summary>
        /// A null value means the dots will be rebuilt on the next GetDots call.
        /// </summary>
        private List<StarLayerDot> precomputedDots;

        public string particleName;
        public int particleCount;
        public bool caliberRelated;
        public double particleSize;
        public Distribution distribution;
        public int particleDuration;
        public bool SDDuration;
        public int colorIndex;
        public SprayCustomParams sprayCustomData;
        public int drag;
        public int fade;
        public int smoke;

        /// <summary>
        /// distribution and sprayCustomData must exist before ResetLayer runs, because ResetLayer
        /// writes into both.
        /// </summary>
        public StarLayer(int _ID) : base(_ID)
        {
            particleName = "";
            distribution = new Distribution();
            sprayCustomData = new SprayCustomParams();
            type = (int)COMPONENT_KIND.STAR;
            precomputedDots = null;

            ResetLayer();
        }

        public StarLayer()
        {
            particleName = "";
            distribution = new Distribution();
            sprayCustomData = new SprayCustomParams();
            type = (int)COMPONENT_KIND.STAR;
            precomputedDots = null;
            
            ResetLayer();
        }

        /// <summary>
        /// The source must be a StarLayer. The distribution is cloned and the spray values are
        /// copied into this layer's own object, so no mutable part is shared; ID and children stay
        /// unchanged.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            particleName = (source as StarLayer).particleName;
            particleCount = (source as StarLayer).particleCount;
            caliberRelated = (source as StarLayer).caliberRelated;
            particleSize = (source as StarLayer).particleSize;
            distribution = (source as StarLayer).distribution.Clone();
            particleDuration = (source as StarLayer).particleDuration;
            SDDuration = (source as StarLayer).SDDuration;
            colorIndex = (source as StarLayer).colorIndex;

            sprayCustomData.sprayAmplitude = (source as StarLayer).sprayCustomData.sprayAmplitude;
            sprayCustomData.sprayStarSizePercentual = (source as StarLayer).sprayCustomData.sprayStarSizePercentual;

            layerColor = (source as StarLayer).layerColor;
            layerStep = (source as StarLayer).layerStep;

            drag = (source as StarLayer).drag;
            fade = (source as StarLayer).fade;
            smoke = (source as StarLayer).smoke;

            name = source.name;
            type = source.type;
            precomputedDots = null;
        }

        public override float GetSphereSize()
        {
            // A star layer's sphere size is the distribution's opening, 100 by default.
            return (float)distribution.opening;
        }

        public override int GetDotCount()
        {
            return particleCount;
        }

        public override List<StarLayerDot> GetDots()
        {
            // The cached list itself is returned, not a copy, so callers that change dots change
            // the cache.
            if (precomputedDots == null)
                precomputedDots = distribution.GetDots(particleCount, (float)particleSize);

            return precomputedDots;
        }

        public override void ResetDots()
        {
            precomputedDots = null;
        }

        /// <summary>
        /// The defaults are 30 particles of size 7 on the same full-sphere distribution as
        /// ShellLayer. layerStep and the dot cache are left as they were.
        /// </summary>
        public override void ResetLayer()
        {
            name = "Star";
            particleName = "";
            particleCount = 30;
            caliberRelated = false;
            particleSize = 7;
            distribution.alpha = 0;
            distribution.beta = 90;
            distribution.creationType = (int)CREATION_TYPE.AROUND_CENTER;
            distribution.distributionAccuracy = 100;
            distribution.height = 180;
            distribution.opening = 100;
            distribution.openingVariation = 0;
            distribution.surfaceType = (int)SURFACE_TYPE.CIRCLE;
            distribution.width = 360;
            particleDuration = 1000;
            SDDuration = false;
            colorIndex = 0;
            sprayCustomData.sprayAmplitude = 0;
            sprayCustomData.sprayStarSizePercentual = 1;
            layerColor = 0xFFFFFF;

            drag = 100;
            fade = 400;
            smoke = 0;
        }

        public override Distribution GetDistribution()
        {
            return distribution;
        }
    }
}
