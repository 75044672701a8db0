/*
 * Delay layer: a Layer of the DELAY kind that holds a duration, 1000 by default, and a flag. Both
 * constructors set the kind and then reset the fields.
 */
namespace BrilaTix
{
    public class DelayLayer : Layer
    {
        public int duration;
        public bool SDDuration;

        public DelayLayer(int _ID) : base(_ID)
        {
            type = (int)COMPONENT_KIND.DELAY;
            ResetLayer();
        }

        public DelayLayer()
        {
            type = (int)COMPONENT_KIND.DELAY;
            ResetLayer();
        }

        /// <summary>
        /// The source must be a DelayLayer, or the cast yields null and the first read throws. ID,
        /// children, layerColor and layerStep are left as they were.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            duration = (source as DelayLayer).duration;
            SDDuration = (source as DelayLayer).SDDuration;

            name = source.name;
            type = source.type;
        }

        public override void ResetLayer()
        {
            name = "Delay";
            duration = 1000;
            SDDuration = false;
            layerColor = 0xFFFFFF;
        }
    }
}
