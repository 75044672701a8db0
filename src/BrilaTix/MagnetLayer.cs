/*
 * Stores a magnet component's type, strength and pan/tilt direction. It can reset them to defaults
 * or copy them from another magnet layer.
 */
namespace BrilaTix
{
    public class MagnetLayer : Layer
    {
        public MAGNET_TYPE magnetType;
        public float strength;
        public float directionPan;
        public float directionTilt;

        public MagnetLayer(int _ID)
            : base(_ID)
        {
            type = (int)COMPONENT_KIND.MAGNET;
            ResetLayer();
        }

        public MagnetLayer()
        {
            type = (int)COMPONENT_KIND.MAGNET;
            ResetLayer();
        }

        /// <summary>
        /// Casts source to MagnetLayer, so any other layer kind throws InvalidCastException; only
        /// the four magnet fields are taken from it.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            magnetType = ((MagnetLayer)source).magnetType;
            strength = ((MagnetLayer)source).strength;
            directionPan = ((MagnetLayer)source).directionPan;
            directionTilt = ((MagnetLayer)source).directionTilt;
        }

        public override void ResetLayer()
        {
            name = "Magnet";
            magnetType = MAGNET_TYPE.ATTRACTOR;
            strength = 10;
            directionPan = 0;
            directionTilt = 0;
            layerColor = 0xFFFFFF;
        }
    }

}
