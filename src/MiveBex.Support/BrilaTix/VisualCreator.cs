namespace BrilaTix.VisualCreator
{
    /// <summary>
    /// This class represents a waveform and provides methods to read a wav file
    /// and extract the waveform.  Different channel, sample-rates are supported.
    /// The sample-value range is 32768 to -32768 for 16-bit pcm.  The user can use
    /// the waveform value as a value to a transition of a cue item.
    /// e.g. Use the waveform sample as the movement intensity.
    /// </summary>
    public class Waveform 
    {
        int[] samples;
        int channelCount;
        int frequency;
        int maxAbsoluteValue;


        public Waveform(int nChannels, int nSamplesPerSec, int nSeconds)
        {
            channelCount = nChannels;
            frequency = nSamplesPerSec;
            maxAbsoluteValue = 0;
            // One slot per channel per sample per second. Two channels at 44100 for 3 seconds
            // gives 264600 entries.
            samples = new int[nChannels * nSamplesPerSec * nSeconds];
        }

        public Waveform()
        {
            samples = null;
            channelCount = 0;
            maxAbsoluteValue = 0;
            frequency = 0;
        }

        [System.Runtime.CompilerServices.IndexerName("WaveformSamples")]
        public int this[int idx]
        {
            get
            {
                // Out-of-range indices or a missing buffer read as 0 rather than throwing.
                if (samples != null && idx >= 0 && idx < samples.Length)
                    return samples[idx];
                else
                    return 0;
            }
            set
            {
                // Writes outside the buffer are silently dropped.
                if (samples != null && idx >= 0 && idx < samples.Length)
                    samples[idx] = value;
            }
        }

        public int WaveformLength
        {
            get
            { 
                if (samples != null)
                    return samples.Length;
                else
                    return 0;
            }
        }

        public int WaveformChannelCount
        {
            get { return channelCount; }
        }

        public int WaveformFrequency
        {
            get { return frequency; }
        }

        public int MaxAbsoluteValue
        {
            get { return maxAbsoluteValue; }
            set { maxAbsoluteValue = value; }
        }

        public int WaveformDuration
        {
            get
            {
                // Milliseconds = (length / channels) * 1000 / frequency, in long so the multiply
                // cannot overflow int. For example, 264600 / 2 = 132300, then * 1000 / 44100 =
                // 3000. Both divisions truncate. With samples present, a zero channel count or
                // frequency throws DivideByZeroException.
                if (samples != null)
                    return (int) ((((long)samples.Length / (long)channelCount) * 1000) / (long)frequency);
                else
                    return 0;
            }
        }
    
        /// <summary>
        /// Recomputed from scratch on every call. An empty or missing buffer gives 0.
        /// </summary>
        public void ComputeMaxAbsoluteValue()
        {
            maxAbsoluteValue = 0;

            int i;
            int val;
            int len = samples != null ? samples.Length : 0;

            for (i = 0; i < len; ++i)
            {
                val = samples[i];

                if (val < 0)
                {
                    // Negating int.MinValue leaves it negative, so such a sample never raises the
                    // maximum.
                    val = -val;
                }

                if (val > maxAbsoluteValue)
                {
                    maxAbsoluteValue = val;
                }
            }
        }

    }

    /// <summary>
    /// This class is a helper class for the visual cue effect.  It stores
    /// an angle combination representing an effect which can be used
    /// sequentially when an effect activates.
    /// </summary>
    public class VisualScriptCueEffectAngles
    {
        int pan;
        int tilt;

        public VisualScriptCueEffectAngles(int p, int t)
        {
            pan = p;
            tilt = t;
        }

        public VisualScriptCueEffectAngles()
        {
            // Default angles are pan 0 and tilt 90.
            pan = 0;
            tilt = 90;
        }

        public int Pan
        {
            get { return pan; }
            set { pan = value; }
        }

        public int Tilt
        {
            get { return tilt; }
            set { tilt = value; }
        }
    }

    /// <summary>
    /// This class represents a visual cue effect that is used by a visual
    /// script cue (beam).
    /// </summary>
    public class VisualScriptCueEffect
    {
        private string effectName;
        private int caliber;
        private int height;
        private int duration;
        private string positionName;

        private System.Collections.Generic.List<VisualScriptCueEffectAngles> angles;
        private string colorString;
        private string effectDescription;
        private string effectRef;

        /// <summary>
        /// The hashtable is used to store effect specific key-value pairs that
        /// are used by various external applications and tools.  For example,
        /// the scriptfile uses this hashtable to store specific key-value pairs
        /// that it is unaware of.  The ShowStar.Scriptfiles reader and writer
        /// use this hashtable to play a role in roundtrip support (all data
        /// that is never retained).
        /// </summary>
        private System.Collections.Hashtable additionalFields;

        public VisualScriptCueEffect()
        {
            // Strings start empty, not null. Numbers start at 0, and the angle list and
            // extra-field table start empty.
            effectName = "";
            positionName = "";
            caliber = 0;
            height = 0;
            duration = 0;
            
            // in older version, different angle tables can be attached to each
            // effect, each angle table refer to a different pyro state.
            // Currently, the same angle table is stored under every effect.
            angles = new System.Collections.Generic.List<VisualScriptCueEffectAngles>();
            colorString = "";
            
            effectDescription = "";
            effectRef = "";
            additionalFields = new System.Collections.Hashtable();
        }

        public string EffectName
        {
            get { return effectName; }
            set { effectName = value; }
        }

        public string PositionName
        {
            get { return positionName; }
            set { positionName = value; }
        }

        public string ColorString
        {
            get { return colorString; }
            set { colorString = value; }
        }

        public int Caliber
        {
            get { return caliber; }
            set { caliber = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public int AngleCount
        {
            get { return angles.Count; }
        }

        [System.Runtime.CompilerServices.IndexerName("Angles")]
        public VisualScriptCueEffectAngles this[int index]
        {
            // Returns the stored object itself, so changes to it change this effect.
            get { return angles[index]; }
        }

        public string EffectDescription
        {
            get { return effectDescription; }
            set { effectDescription = value; }
        }

        public string EffectRef
        {
            get { return effectRef; }
            set { effectRef = value; }
        }

        /// <summary>
        /// When adjusting a cue effect in the editor, the current effect is
        /// cloned, adjusted, and then committed.  This ensures that cancelling
        /// an effect adjustment reverts back to the old effect.
        /// </summary>
        public VisualScriptCueEffect CloneCueEffect()
        {
            // No cloning constructor available, so copy manually.
            VisualScriptCueEffect newEffect = new VisualScriptCueEffect();

            newEffect.caliber = caliber;
            newEffect.duration = duration;
            newEffect.effectName = effectName;
            newEffect.height = height;
            newEffect.positionName = positionName;
            newEffect.colorString = colorString;
            newEffect.effectDescription = effectDescription;
            newEffect.effectRef = effectRef;

            // Each angle pair is copied into a new object, so editing the clone's angles leaves
            // the source unchanged.
            for (int i = 0; i < this.angles.Count; ++i)
            {
                newEffect.angles.Add(
                    new VisualScriptCueEffectAngles(
                        this.angles[i].Pan, this.angles[i].Tilt)
                    );
            }

            // Deep copy the additional fields.
            foreach (System.Collections.DictionaryEntry entry in additionalFields)
            {
                // The table is new, but keys and values are the same objects as in the source.
                newEffect.additionalFields[entry.Key] = entry.Value;
            }

            return newEffect;
        }

        /// <summary>
        /// When adjusting a cue effect in the editor, the current effect is
        /// cloned, adjusted, and then committed.  This ensures that cancelling
        /// an effect adjustment reverts back to the old effect.
        /// </summary>
        public void CopyProperties(VisualScriptCueEffect cue)
        {
            // cue must be a different object. With cue == this, the Clear calls below empty the
            // lists being copied from.
            this.caliber = cue.caliber;
            this.duration = cue.duration;
            this.effectName = cue.effectName;
            this.height = cue.height;
            this.positionName = cue.positionName;
            this.colorString = cue.colorString;
            this.effectDescription = cue.effectDescription;
            this.effectRef = cue.effectRef;

            // Cleared first so no old angles survive the copy.
            this.angles.Clear();

            for (int i = 0; i < cue.angles.Count; ++i)
            {
                this.angles.Add(
                    new VisualScriptCueEffectAngles(
                    cue.angles[i].Pan, cue.angles[i].Tilt)
                    );
            }

            // Deep copy the additional fields.
            this.additionalFields.Clear();
            foreach (System.Collections.DictionaryEntry entry in cue.additionalFields)
            {
                additionalFields[entry.Key] = entry.Value;
            }
        }
        public void AddAngles(int pan, int tilt)
        {
            angles.Add(new VisualScriptCueEffectAngles(pan,tilt));
        }

        public void RemoveAngles(int index)
        {
            // Later angle entries move down one index.
            angles.RemoveAt(index);
        }

        public System.Collections.Hashtable AdditionalFields
        {
            // Returns the live table. Changes made through it affect this effect directly.
            get { return additionalFields; }
        }

        public string GetAdditionalFieldValue(string fieldName)
        {
            // The Hashtable indexer gives null for a missing key, which becomes "". A value that
            // is not a string yields null through as, not "".
            object rawValue = additionalFields[fieldName];
            if (rawValue != null)
            {
                return rawValue as string;
            }
            else
            {
                return "";
            }
        }

        public void SetAdditionalFieldValue(string fieldName, string fieldValue)
        {
            // Overwrites any existing value for the key. A null fieldName makes Hashtable throw
            // ArgumentNullException.
            additionalFields[fieldName] = fieldValue;
        }
    }

    /// <summary>
    /// Beam transition value's base class to support different kind of values that
    /// is represented horizontally in the transition editor UI.
    /// </summary>
    public class VisualScriptCueBeamTransitionValue 
    {
        protected int time;
        protected VisualScriptCueBeamTransitionValueType type;

        public VisualScriptCueBeamTransitionValue()
        {
            time = 0;
            type = VisualScriptCueBeamTransitionValueType.None;
        }

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        public VisualScriptCueBeamTransitionValueType Type
        {
            get { return type; }
            set { type = value; }
        }
    }

    /// <summary>
    /// Beam transition int value, derived from VisualScriptCueBeamTransitionValue
    /// </summary>
    public class VisualScriptCueBeamTransitionIntValue : VisualScriptCueBeamTransitionValue
    {
        int value;

        /// <summary>
        /// Note the argument order: value first, then time.
        /// </summary>
        public VisualScriptCueBeamTransitionIntValue(int val, int tim)
        {
            this.time = tim;
            this.value = val;
            type = VisualScriptCueBeamTransitionValueType.Integer;
        }

        public VisualScriptCueBeamTransitionIntValue()
        {
            time = 0;
            value = 0;
            type = VisualScriptCueBeamTransitionValueType.Integer;
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
