/*
 * Holds a behavior component's settings: a behavior name, an activation time and six integer
 * custom values. The layer can be reset to defaults or filled from another behavior layer.
 */
namespace BrilaTix
{
    using System;

    public class BehaviorLayer : Layer
    {
        public String behaviorName;
        public int activationTime;
        public int[] customValues;
        
        public BehaviorLayer(int _ID)
            : base(_ID)
        {
            type = (int)COMPONENT_KIND.BEHAVIOR;
            behaviorName = "";
            // Must be allocated before ResetLayer runs, because ResetLayer zeroes each slot of
            // this array; its size is fixed at six here.
            customValues = new int[6];
            ResetLayer();
        }

        public BehaviorLayer()
        {
            type = (int)COMPONENT_KIND.BEHAVIOR;
            behaviorName = "";
            customValues = new int[6];
            ResetLayer();
        }

        /// <summary>
        /// Casts source to BehaviorLayer, so passing any other layer kind throws
        /// InvalidCastException. The six custom values are copied one by one into this layer's own
        /// array, so the two layers do not share it.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            behaviorName = ((BehaviorLayer)source).behaviorName;
            activationTime = ((BehaviorLayer)source).activationTime;
            customValues[0] = ((BehaviorLayer)source).customValues[0];
            customValues[1] = ((BehaviorLayer)source).customValues[1];
            customValues[2] = ((BehaviorLayer)source).customValues[2];
            customValues[3] = ((BehaviorLayer)source).customValues[3];
            customValues[4] = ((BehaviorLayer)source).customValues[4];
            customValues[5] = ((BehaviorLayer)source).customValues[5];
            name = source.name;
            type = source.type;
        }

        public override void ResetLayer()
        {
            name = "Behavior";
            behaviorName = "";
            activationTime = 0;

            for (var i = 0; i < customValues.Length; i++)
            {
                customValues[i] = 0;
            }

            layerColor = 0xFFFFFF;
        }
    }
}
