/*
 * Keeps a sound component's file name. It can reset that name to empty or copy the file name,
 * display name and type from another sound layer.
 */
namespace BrilaTix
{
    using System;

    public class SoundLayer : Layer
    {
        public String filename;
        
        public SoundLayer(int _ID)
            : base(_ID)
        {
            type = (int)COMPONENT_KIND.SOUND;
            filename = "";
            ResetLayer();
        }

        public SoundLayer()
        {
            type = (int)COMPONENT_KIND.SOUND;
            filename = "";
            ResetLayer();
        }

        /// <summary>
        /// Casts source to SoundLayer, so any other layer kind throws InvalidCastException.
        /// </summary>
        public override void CopyLayer(Layer source)
        {
            filename = ((SoundLayer)source).filename;
            name = source.name;
            type = source.type;
        }

        public override void ResetLayer()
        {
            name = "Sound";
            filename = "";
            layerColor = 0xFFFFFF;
        }
    }
}
