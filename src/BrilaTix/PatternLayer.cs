/*
 * Pattern layer: a Layer of the PATTERN kind holding a pattern name, caliber, height, two angles,
 * a particle duration and spray settings. Defaults come from ResetLayer, which both constructors
 * call after creating the spray object.
 */
namespace BrilaTix
{
    public class PatternLayer : Layer
    {
        public string patternName;
        public float caliber;
        public float height;
        public float alpha;
        public float beta;
        public int particleDuration;
        public SprayCustomParams sprayCustomData;

        /// <summary>
        /// sprayCustomData must exist before ResetLayer runs, because ResetLayer writes into it.
        /// </summary>
        public PatternLayer(int _ID) : base(_ID)
        {
            patternName = "";
            sprayCustomData = new SprayCustomParams();
            type = (int)COMPONENT_KIND.PATTERN;

            ResetLayer();
        }

        public PatternLayer()
        {
            patternName = "";
            sprayCustomData = new SprayCustomParams();
            type = (int)COMPONENT_KIND.PATTERN;

            ResetLayer();
        }

        /// <summary>
        /// The source must be a PatternLayer. Spray values are copied into this layer's own
        /// SprayCustomParams, so the two layers stay independent. ID and children are left as they
        /// were.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            patternName = (source as PatternLayer).patternName;
            sprayCustomData.sprayAmplitude = (source as PatternLayer).sprayCustomData.sprayAmplitude;
            sprayCustomData.sprayStarSizePercentual = (source as PatternLayer).sprayCustomData.sprayStarSizePercentual;
            particleDuration = (source as PatternLayer).particleDuration;

            caliber = (source as PatternLayer).caliber;
            height = (source as PatternLayer).height;
            alpha = (source as PatternLayer).alpha;
            beta = (source as PatternLayer).beta;

            layerColor = (source as PatternLayer).layerColor;
            layerStep = (source as PatternLayer).layerStep;
           
            name = source.name;
            type = source.type;
        }

        /// <summary>
        /// Resetting leaves layerStep unchanged.
        /// </summary>
        public override void ResetLayer()
        {
            name = "Pattern";
            patternName = "";
            caliber = 100;
            height = 100;
            alpha = 0;
            beta = 0;
            particleDuration = 1000;
            sprayCustomData.sprayAmplitude = 0;
            sprayCustomData.sprayStarSizePercentual = 1;
            layerColor = 0xFFFFFF;
        }
    }
}
