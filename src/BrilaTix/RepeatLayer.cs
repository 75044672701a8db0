/*
 * Repeat layer: a Layer of the REPEAT kind holding a repeat count, 10 by default, and a flag.
 * Layer refuses to split layers of this kind.
 */
namespace BrilaTix
{
    public class RepeatLayer : Layer 
    {
        public int count;
        public bool SDCount;

        public RepeatLayer(int _ID) : base(_ID)
        {
            type = (int)COMPONENT_KIND.REPEAT;
            ResetLayer();
        }

        public RepeatLayer()
        {
            type = (int)COMPONENT_KIND.REPEAT;
            ResetLayer();
        }

        /// <summary>
        /// The source must be a RepeatLayer. layerColor, layerStep, ID and children are left
        /// unchanged.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            count = (source as RepeatLayer).count;
            SDCount = (source as RepeatLayer).SDCount;

            name = source.name;
            type = source.type;
        }

        public override void ResetLayer()
        {
            name = "Repeat";
            count = 10;
            SDCount = false;
            layerColor = 0xFFFFFF;
        }
    }
}
