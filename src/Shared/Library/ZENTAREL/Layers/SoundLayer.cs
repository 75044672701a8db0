namespace BrilaTix
{
    using System;

    public class SoundLayer : Layer
    {
        public String filename;
        
        public SoundLayer(int _ID)
            : base(_ID)
        {
            type = LAYER_TYPE.SOUND;
            filename = "";
            ResetLayer();
        }

        public SoundLayer()
        {
            type = LAYER_TYPE.SOUND;
            filename = "";
            ResetLayer();
        }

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
