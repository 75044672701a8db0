/*
 * Holds the editable data of a visual script: a time-ordered list of cues, each with camera
 * settings, effects, beams and free-form named fields, plus simple model-hierarchy and position
 * types. A beam owns eight keyframe transitions (Z, Y and X angle, color, start and final
 * diameter, length, brightness). Each transition is an initial value followed by a list of
 * value/time pairs. Beams are written to and read from a compact "beam(...)" text of
 * star-separated tokens, and that round trip is also how beams are cloned and copied. Script and
 * cue clones build new lists level by level, and VisualScript.InsertCue keeps cues sorted by
 * ascending time with at most one insert per time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BrilaTix.VisualCreator
{
    /// <summary>
    /// Keyframe value that carries a float. Both constructors set the inherited time and tag the
    /// instance as Float, so code holding the base type can tell it apart from int values.
    /// </summary>
    public class VisualScriptCueBeamTransitionFloatValue : VisualScriptCueBeamTransitionValue
    {
        // Fields
        private float value;

        // Methods
        public VisualScriptCueBeamTransitionFloatValue(float val, int tim)
        {
            // tim is the keyframe time that is written after the value when a beam is serialized.
            // The readers below build initial values with time 0, because the text carries no time
            // for them.
            this.time = tim;
            this.value = val;
            this.type = VisualScriptCueBeamTransitionValueType.Float;
        }

        /// <summary>
        /// The parameterless form yields a zero value at time 0.
        /// </summary>
        public VisualScriptCueBeamTransitionFloatValue()
        {
            this.time = 0;
            this.value = 0f;
            this.type = VisualScriptCueBeamTransitionValueType.Float;
        }

        // Properties
        public float Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }

    /// <summary>
    /// Keyframe list for one beam property. InitialValue is the starting value, and the indexed
    /// entries are later (value, time) points kept in the order they were added; nothing sorts them
    /// by time. This class does not check value kinds, but the beam's converters cast every entry
    /// to the int or float kind that their transition expects.
    /// </summary>
    public class VisualScriptCueBeamTransition
    {
        // Fields
        private List<int> times;
        /// <summary>
        /// The serialized count and the order of the pairs come straight from this list.
        /// </summary>
        private List<VisualScriptCueBeamTransitionValue> values;
        /// <summary>
        /// Stays null until it is set. Exporting a beam casts and reads it, so every transition of
        /// a beam needs an initial value of the right kind before that beam is exported, cloned or
        /// used as a copy source.
        /// </summary>
        private VisualScriptCueBeamTransitionValue initialValue;

        // Methods
        public VisualScriptCueBeamTransition()
        {
            this.values = new List<VisualScriptCueBeamTransitionValue>();
            this.initialValue = null;
        }

        /// <summary>
        /// Appends at the end, with no check for duplicate or out-of-order times.
        /// </summary>
        public void AddValue(VisualScriptCueBeamTransitionValue value)
        {
            this.values.Add(value);
        }

        /// <summary>
        /// List.RemoveAt throws ArgumentOutOfRangeException for an index outside 0..ValueCount-1.
        /// </summary>
        public void RemoveValue(int index)
        {
            this.values.RemoveAt(index);
        }

        /// <summary>
        /// Drops the keyframes but keeps InitialValue. The readers call this before they refill a
        /// transition.
        /// </summary>
        public void ClearValues()
        {
            this.values.Clear();
        }

        // Properties
        public VisualScriptCueBeamTransitionValue InitialValue
        {
            get
            {
                return this.initialValue;
            }
            set
            {
                this.initialValue = value;
            }
        }

        /// <summary>
        /// IndexerName publishes this indexer as "Values" to other .NET languages; C# callers still
        /// write transition[i].
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Values")]
        public VisualScriptCueBeamTransitionValue this[int idx]
        {
            get
            {
                return this.values[idx];
            }
            set
            {
                this.values[idx] = value;
            }
        }

        /// <summary>
        /// Number of keyframes after the initial value; it is written as the count token in the
        /// text form.
        /// </summary>
        public int ValueCount
        {
            get
            {
                return this.values.Count;
            }
        }
    }

    /// <summary>
    /// A beam is a duration, a repeat count, a position name and eight transitions. The transition
    /// objects are created once and exposed only through getters, so callers edit them in place.
    /// Import refills those same objects instead of replacing them.
    /// </summary>
    public class VisualScriptCueBeam
    {
        // Fields
        private int duration;
        private int repeatCount;
        private VisualScriptCueBeamTransition zAngleTransition;
        private VisualScriptCueBeamTransition yAngleTransition;
        private VisualScriptCueBeamTransition xAngleTransition;
        private VisualScriptCueBeamTransition colorTransition;
        private VisualScriptCueBeamTransition startDiameterTransition;
        private VisualScriptCueBeamTransition finalDiameterTransition;
        private VisualScriptCueBeamTransition lengthTransition;
        private VisualScriptCueBeamTransition brightnessTransition;
        /// <summary>
        /// Not part of the text form; CloneBeam and CopyProperties carry it across separately.
        /// </summary>
        private string positionName;

        // Methods
        public VisualScriptCueBeam()
        {
            // Each transition starts with a null InitialValue, so a freshly built beam must have
            // its initial values set before it is exported.
            this.zAngleTransition = new VisualScriptCueBeamTransition();
            this.yAngleTransition = new VisualScriptCueBeamTransition();
            this.xAngleTransition = new VisualScriptCueBeamTransition();
            this.colorTransition = new VisualScriptCueBeamTransition();
            this.startDiameterTransition = new VisualScriptCueBeamTransition();
            this.finalDiameterTransition = new VisualScriptCueBeamTransition();
            this.lengthTransition = new VisualScriptCueBeamTransition();
            this.brightnessTransition = new VisualScriptCueBeamTransition();
            this.duration = 0;
            this.repeatCount = 0;
            this.positionName = "";
        }

        /// <summary>
        /// Writes an int transition as "initial*count*" followed by "value*time*" for each
        /// keyframe. Example: initial 100 with keyframes (50, 10) and (80, 20) gives
        /// "100*2*50*10*80*20*". Every token ends with "*", so the caller trims the last one.
        /// </summary>
        private string ConvertToIntegerTransition(VisualScriptCueBeamTransition transition)
        {
            // The cast throws InvalidCastException if a float value was stored here, and the read
            // fails if InitialValue is still null.
            string str = ((VisualScriptCueBeamTransitionIntValue)transition.InitialValue).Value + "*";
            int count = transition.ValueCount;
            str = str + count + "*";
            int index = 0;
            if (0 < count)
            {
                do
                {
                    str = str + ((VisualScriptCueBeamTransitionIntValue)transition[index]).Value + "*";
                    str = str + ((VisualScriptCueBeamTransitionIntValue)transition[index]).Time + "*";
                    index++;
                }
                while (index < count);
            }
            return str;
        }

        /// <summary>
        /// Same layout as the integer form, with float values. Example: initial 0.5 and one
        /// keyframe 1.5 at time 200 gives "0.5*1*1.5*200*".
        /// </summary>
        private string ConvertToFloatTransition(VisualScriptCueBeamTransition transition)
        {
            // A freshly built NumberFormatInfo holds invariant settings, so floats are written
            // with "." as the decimal point whatever the current culture is.
            NumberFormatInfo provider = new NumberFormatInfo {
                CurrencyDecimalSeparator = "."
            };
            string str = ((VisualScriptCueBeamTransitionFloatValue)transition.InitialValue).Value.ToString(provider) + "*";
            int count = transition.ValueCount;
            str = str + count + "*";
            int index = 0;
            if (0 < count)
            {
                do
                {
                    str = str + ((VisualScriptCueBeamTransitionFloatValue)transition[index]).Value.ToString(provider) + "*";
                    // Times stay plain decimal integers; only the values use the provider.
                    str = str + ((VisualScriptCueBeamTransitionFloatValue)transition[index]).Time + "*";
                    index++;
                }
                while (index < count);
            }
            return str;
        }

        /// <summary>
        /// Same layout for the color transition. Values pass through General.ToHexString with width
        /// argument 6, while the count and the times remain decimal. ReadHexadecimalTransition
        /// reads them back with General.ToHexInt.
        /// </summary>
        private string ConvertToHexadecimalTransition(VisualScriptCueBeamTransition transition)
        {
            string str = General.ToHexString(((VisualScriptCueBeamTransitionIntValue)transition.InitialValue).Value, 6) + "*";
            int count = transition.ValueCount;
            str = str + count + "*";
            int index = 0;
            if (0 < count)
            {
                do
                {
                    str = str + General.ToHexString(((VisualScriptCueBeamTransitionIntValue)transition[index]).Value, 6) + "*";
                    str = str + ((VisualScriptCueBeamTransitionIntValue)transition[index]).Time + "*";
                    index++;
                }
                while (index < count);
            }
            return str;
        }

        /// <summary>
        /// Reads one segment written by ConvertToIntegerTransition into transition and returns the
        /// text after it, so the calls can be chained. The one-letter tag at the front is skipped
        /// without being checked, so segments must arrive in export order. Example:
        /// "B100*2*50*10*80*20" sets initial 100 and keyframes (50, 10) and (80, 20), and returns
        /// "".
        /// </summary>
        private string ReadIntegerTransition(string str, VisualScriptCueBeamTransition transition)
        {
            // Drops the tag letter.
            str = str.Substring(1);
            // Clearing first makes an import replace the old keyframes instead of adding to them.
            transition.ClearValues();
            // The initial value must be followed by "*". Otherwise index is -1 and Substring(0,
            // -1) throws ArgumentOutOfRangeException.
            int index = str.IndexOf("*");
            transition.InitialValue = new VisualScriptCueBeamTransitionIntValue(General.ToInt32(str.Substring(0, index)), 0);
            str = str.Substring(index + 1);
            // The count can be the last token of the whole text, because the exporter trims the
            // final "*". A missing star then means the token runs to the end.
            int end = str.IndexOf("*");
            if (end == -1)
            {
                end = str.Length;
            }
            int valueCount = General.ToInt32(str.Substring(0, end));
            // Stepping past the end would throw, so after the last token the remainder becomes ""
            // instead.
            if (end < str.Length)
            {
                str = str.Substring(end + 1);
            }
            else
            {
                str = "";
            }
            // A count of zero or less reads no pairs, and the next segment starts right after the
            // count's "*".
            if (0 < valueCount)
            {
                do
                {
                    // Each value is always followed by "*". Only the time that follows it may be
                    // the final token.
                    index = str.IndexOf("*");
                    int newValue = General.ToInt32(str.Substring(0, index));
                    str = str.Substring(index + 1);
                    end = str.IndexOf("*");
                    if (end == -1)
                    {
                        end = str.Length;
                    }
                    int newTime = General.ToInt32(str.Substring(0, end));
                    if (end < str.Length)
                    {
                        str = str.Substring(end + 1);
                    }
                    else
                    {
                        str = "";
                    }
                    // Keyframes are added in text order, which reproduces the exported list order.
                    transition.AddValue(new VisualScriptCueBeamTransitionIntValue(newValue, newTime));
                    valueCount--;
                }
                while (valueCount > 0);
            }
            // Returns the remainder starting at the next tag letter, or "" after the last segment.
            return str;
        }

        /// <summary>
        /// Float counterpart of ReadIntegerTransition: it walks the same tokens but parses values
        /// with General.ToFloat. Times are still parsed as integers.
        /// </summary>
        private string ReadFloatTransition(string str, VisualScriptCueBeamTransition transition)
        {
            str = str.Substring(1);
            transition.ClearValues();
            int index = str.IndexOf("*");
            transition.InitialValue = new VisualScriptCueBeamTransitionFloatValue(General.ToFloat(str.Substring(0, index)), 0);
            str = str.Substring(index + 1);
            int end = str.IndexOf("*");
            if (end == -1)
            {
                end = str.Length;
            }
            int valueCount = General.ToInt32(str.Substring(0, end));
            if (end < str.Length)
            {
                str = str.Substring(end + 1);
            }
            else
            {
                str = "";
            }
            if (0 < valueCount)
            {
                do
                {
                    index = str.IndexOf("*");
                    float newValue = General.ToFloat(str.Substring(0, index));
                    str = str.Substring(index + 1);
                    end = str.IndexOf("*");
                    if (end == -1)
                    {
                        end = str.Length;
                    }
                    int newTime = General.ToInt32(str.Substring(0, end));
                    if (end < str.Length)
                    {
                        str = str.Substring(end + 1);
                    }
                    else
                    {
                        str = "";
                    }
                    transition.AddValue(new VisualScriptCueBeamTransitionFloatValue(newValue, newTime));
                    valueCount--;
                }
                while (valueCount > 0);
            }
            return str;
        }

        /// <summary>
        /// Hex counterpart for the color transition: values are parsed with General.ToHexInt, and
        /// the count and times with General.ToInt32.
        /// </summary>
        private string ReadHexadecimalTransition(string str, VisualScriptCueBeamTransition transition)
        {
            str = str.Substring(1);
            transition.ClearValues();
            int index = str.IndexOf("*");
            transition.InitialValue = new VisualScriptCueBeamTransitionIntValue(General.ToHexInt(str.Substring(0, index)), 0);
            str = str.Substring(index + 1);
            int end = str.IndexOf("*");
            if (end == -1)
            {
                end = str.Length;
            }
            int valueCount = General.ToInt32(str.Substring(0, end));
            if (end < str.Length)
            {
                str = str.Substring(end + 1);
            }
            else
            {
                str = "";
            }
            if (0 < valueCount)
            {
                do
                {
                    index = str.IndexOf("*");
                    int newValue = General.ToHexInt(str.Substring(0, index));
                    str = str.Substring(index + 1);
                    end = str.IndexOf("*");
                    if (end == -1)
                    {
                        end = str.Length;
                    }
                    int newTime = General.ToInt32(str.Substring(0, end));
                    if (end < str.Length)
                    {
                        str = str.Substring(end + 1);
                    }
                    else
                    {
                        str = "";
                    }
                    transition.AddValue(new VisualScriptCueBeamTransitionIntValue(newValue, newTime));
                    valueCount--;
                }
                while (valueCount > 0);
            }
            return str;
        }

        // Properties
        public int Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                this.duration = value;
            }
        }

        public int RepeatCount
        {
            get
            {
                return this.repeatCount;
            }
            set
            {
                this.repeatCount = value;
            }
        }

        public string PositionName
        {
            get
            {
                return this.positionName;
            }
            set
            {
                this.positionName = value;
            }
        }

        public VisualScriptCueBeamTransition ZAngleTransition
        {
            get
            {
                return this.zAngleTransition;
            }
        }

        public VisualScriptCueBeamTransition YAngleTransition
        {
            get
            {
                return this.yAngleTransition;
            }
        }

        public VisualScriptCueBeamTransition XAngleTransition
        {
            get
            {
                return this.xAngleTransition;
            }
        }

        public VisualScriptCueBeamTransition ColorTransition
        {
            get
            {
                return this.colorTransition;
            }
        }

        public VisualScriptCueBeamTransition StartDiameterTransition
        {
            get
            {
                return this.startDiameterTransition;
            }
        }

        public VisualScriptCueBeamTransition FinalDiameterTransition
        {
            get
            {
                return this.finalDiameterTransition;
            }
        }

        public VisualScriptCueBeamTransition LengthTransition
        {
            get
            {
                return this.lengthTransition;
            }
        }

        public VisualScriptCueBeamTransition BrightnessTransition
        {
            get
            {
                return this.brightnessTransition;
            }
        }

        /// <summary>
        /// Builds "beam(duration*repeat*", then each transition prefixed by its tag in the fixed
        /// order Z, Y, X, C, O, D, L, B, and finally drops the trailing "*" and closes with ")".
        /// Example: duration 1000, repeat 0 and a brightness transition with initial 255 and no
        /// keyframes make the text start with "beam(1000*0*Z" and end with "B255*0)".
        /// </summary>
        public string ExportToVisualString()
        {
            string str = "beam(";
            str = str + this.duration + "*";

            str = str + this.repeatCount + "*";

            str = str + "Z";

            str = str + this.ConvertToFloatTransition(this.zAngleTransition);

            str = str + "Y";

            str = str + this.ConvertToFloatTransition(this.yAngleTransition);

            str = str + "X";

            str = str + this.ConvertToFloatTransition(this.xAngleTransition);

            str = str + "C";

            str = str + this.ConvertToHexadecimalTransition(this.colorTransition);

            str = str + "O";

            str = str + this.ConvertToFloatTransition(this.startDiameterTransition);

            str = str + "D";

            str = str + this.ConvertToFloatTransition(this.finalDiameterTransition);

            str = str + "L";

            str = str + this.ConvertToFloatTransition(this.lengthTransition);

            str = str + "B";

            str = str + this.ConvertToIntegerTransition(this.brightnessTransition);

            // Removes the "*" left by the last token, so the final segment ends with its count or
            // last time. The readers accept a token that runs to the end of the text.
            str = str.Substring(0, str.Length - 1);

            return (str + ")");
        }

        /// <summary>
        /// Parses the text built by ExportToVisualString, in the same order. Text that does not
        /// start with "beam(" leaves the beam unchanged, and the closing ")" is optional. Duration
        /// and repeat count must each be followed by "*", or Substring throws. The position name is
        /// not touched.
        /// </summary>
        public void ImportFromVisualString(string str)
        {
            if (str.StartsWith("beam("))
            {
                str = str.Substring(5);
                if (str.EndsWith(")"))
                {
                    str = str.Substring(0, str.Length - 1);
                }
                int index = str.IndexOf("*");
                this.duration = General.ToInt32(str.Substring(0, index));
                str = str.Substring(index + 1);
                index = str.IndexOf("*");
                this.repeatCount = General.ToInt32(str.Substring(0, index));
                str = str.Substring(index + 1);
                // Each reader consumes one tagged segment and hands back the rest, so these calls
                // must stay in the export order.
                str = ReadFloatTransition(str, this.zAngleTransition);
                str = ReadFloatTransition(str, this.yAngleTransition);
                str = ReadFloatTransition(str, this.xAngleTransition);
                str = ReadHexadecimalTransition(str, this.colorTransition);
                str = ReadFloatTransition(str, this.startDiameterTransition);
                str = ReadFloatTransition(str, this.finalDiameterTransition);
                str = ReadFloatTransition(str, this.lengthTransition);
                // Any text left after the brightness segment is ignored.
                str = ReadIntegerTransition(str, this.brightnessTransition);
            }
        }

        /// <summary>
        /// Makes the copy by exporting this beam and importing the text into a new beam, so the
        /// copy gets its own transition and value objects rebuilt from their text form. The
        /// position name is copied directly because the text does not carry it.
        /// </summary>
        public VisualScriptCueBeam CloneBeam()
        {
            VisualScriptCueBeam beam = new VisualScriptCueBeam();
            beam.ImportFromVisualString(this.ExportToVisualString());
            beam.positionName = this.positionName;
            return beam;
        }

        /// <summary>
        /// Overwrites this beam's duration, repeat count and transitions from the source through
        /// the same text round trip. The existing transition objects are kept and refilled.
        /// </summary>
        public void CopyProperties(VisualScriptCueBeam beam)
        {
            this.ImportFromVisualString(beam.ExportToVisualString());
            this.positionName = beam.positionName;
        }
    }


    /// <summary>
    /// One point on the script timeline. It groups effects, beams, a model name, a camera placement
    /// with its transition time, a scene change and free-form named fields.
    /// </summary>
    public class VisualScriptCue
    {
        // Fields
        private int time;
        /// <summary>
        /// Returned live by Effects, so callers add and remove effects directly on this list.
        /// </summary>
        private List<VisualScriptCueEffect> effects;
        private List<VisualScriptCueBeam> beams;
        private string modelName;
        private float cameraX;
        private float cameraY;
        private float cameraZ;
        private float cameraRX;
        private float cameraRY;
        private float cameraRZ;
        private int cameraTransitionTime;
        private bool cameraSet;
        private string newSceneName;
        private bool newScene;
        /// <summary>
        /// Free-form name/value pairs. String keys are compared case-sensitively by the Hashtable's
        /// default comparer.
        /// </summary>
        private Hashtable additionalFields;
        /// <summary>
        /// Not copied by CloneCue or CopyProperties.
        /// </summary>
        private bool isSelected;

        // Methods
        public VisualScriptCue()
        {
            // -1 marks a cue that has not been given a time; InsertCue(int) assigns a real time.
            this.time = -1;
            this.modelName = "";
            this.isSelected = false;
            this.effects = new List<VisualScriptCueEffect>();
            this.beams = new List<VisualScriptCueBeam>();
            this.cameraRZ = 0f;
            this.cameraRY = 0f;
            this.cameraRX = 0f;
            this.cameraZ = 0f;
            this.cameraY = 0f;
            this.cameraX = 0f;
            this.cameraTransitionTime = 0;
            this.cameraSet = false;
            this.newScene = false;
            this.newSceneName = "";
            this.additionalFields = new Hashtable();
        }

        /// <summary>
        /// Returns "" for a missing key or a null value. A non-string value stored through
        /// AdditionalFields comes back as null because of the "as string" cast.
        /// </summary>
        public string GetAdditionalFieldValue(string fieldName)
        {
            object value = this.additionalFields[fieldName];
            if (value != null)
            {
                return (value as string);
            }
            return "";
        }

        public void SetAdditionalFieldValue(string fieldName, string fieldValue)
        {
            // The Hashtable indexer adds a new key or overwrites an existing one; unlike Add, it
            // does not throw on duplicates.
            this.additionalFields[fieldName] = fieldValue;
        }

        /// <summary>
        /// Builds a new cue with cloned effects and beams, the same time and scalar settings, and
        /// its own copy of the field table. The stored field values themselves are shared.
        /// isSelected is not copied, so the clone starts unselected.
        /// </summary>
        public VisualScriptCue CloneCue()
        {
            VisualScriptCue cue = new VisualScriptCue();
            int index = 0;
            if (0 < this.effects.Count)
            {
                // The count guard plus do/while works as a for loop over every effect.
                do
                {
                    cue.effects.Add(this.effects[index].CloneCueEffect());
                    index++;
                }
                while (index < this.effects.Count);
            }
            int beamIndex = 0;
            if (0 < this.beams.Count)
            {
                do
                {
                    // CloneBeam exports the beam, so each beam's transitions need their initial
                    // values set.
                    cue.beams.Add(this.beams[beamIndex].CloneBeam());
                    beamIndex++;
                }
                while (beamIndex < this.beams.Count);
            }
            cue.modelName = this.modelName;
            cue.time = this.time;
            cue.cameraX = this.cameraX;
            cue.cameraY = this.cameraY;
            cue.cameraZ = this.cameraZ;
            cue.cameraRX = this.cameraRX;
            cue.cameraRY = this.cameraRY;
            cue.cameraRZ = this.cameraRZ;
            cue.cameraTransitionTime = this.cameraTransitionTime;
            cue.cameraSet = this.cameraSet;
            cue.newScene = this.newScene;
            cue.newSceneName = this.newSceneName;
            foreach (DictionaryEntry entry in this.additionalFields)
            {
                cue.additionalFields[entry.Key] = entry.Value;
            }
            return cue;
        }

        /// <summary>
        /// Replaces this cue's content with clones of the source's effects and beams and copies of
        /// its settings and fields. It keeps its own time and selection flag, so the cue stays at
        /// the same position in a script's time order.
        /// </summary>
        public void CopyProperties(VisualScriptCue cue)
        {
            this.effects.Clear();
            int index = 0;
            if (0 < cue.effects.Count)
            {
                do
                {
                    this.effects.Add(cue.effects[index].CloneCueEffect());
                    index++;
                }
                while (index < cue.effects.Count);
            }
            this.beams.Clear();
            int beamIndex = 0;
            if (0 < cue.beams.Count)
            {
                do
                {
                    this.beams.Add(cue.beams[beamIndex].CloneBeam());
                    beamIndex++;
                }
                while (beamIndex < cue.beams.Count);
            }
            this.modelName = cue.modelName;
            this.cameraX = cue.cameraX;
            this.cameraY = cue.cameraY;
            this.cameraZ = cue.cameraZ;
            this.cameraRX = cue.cameraRX;
            this.cameraRY = cue.cameraRY;
            this.cameraRZ = cue.cameraRZ;
            this.cameraTransitionTime = cue.cameraTransitionTime;
            this.cameraSet = cue.cameraSet;
            this.newScene = cue.newScene;
            this.newSceneName = cue.newSceneName;
            // Clearing first ensures that keys present only in this cue do not survive the copy.
            this.additionalFields.Clear();
            foreach (DictionaryEntry entry in cue.additionalFields)
            {
                this.additionalFields[entry.Key] = entry.Value;
            }
        }

        // Properties
        public List<VisualScriptCueEffect> Effects
        {
            // Returns the live list; changes made through it apply to this cue directly.
            get
            {
                return this.effects;
            }
        }

        public string ModelName
        {
            get
            {
                return this.modelName;
            }
            set
            {
                this.modelName = value;
            }
        }

        public int Time
        {
            get
            {
                return this.time;
            }
            // Changing Time on a cue that is already in a VisualScript does not re-sort that
            // script's list, and InsertCue's scan relies on that order.
            set
            {
                this.time = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }

        public float CameraX
        {
            get
            {
                return this.cameraX;
            }
            set
            {
                this.cameraX = value;
            }
        }

        public float CameraY
        {
            get
            {
                return this.cameraY;
            }
            set
            {
                this.cameraY = value;
            }
        }

        public float CameraZ
        {
            get
            {
                return this.cameraZ;
            }
            set
            {
                this.cameraZ = value;
            }
        }

        public float CameraRX
        {
            get
            {
                return this.cameraRX;
            }
            set
            {
                this.cameraRX = value;
            }
        }

        public float CameraRY
        {
            get
            {
                return this.cameraRY;
            }
            set
            {
                this.cameraRY = value;
            }
        }

        public float CameraRZ
        {
            get
            {
                return this.cameraRZ;
            }
            set
            {
                this.cameraRZ = value;
            }
        }

        public int CameraTransitionTime
        {
            get
            {
                return this.cameraTransitionTime;
            }
            set
            {
                this.cameraTransitionTime = value;
            }
        }

        public bool CameraSet
        {
            get
            {
                return this.cameraSet;
            }
            set
            {
                this.cameraSet = value;
            }
        }

        public bool NewScene
        {
            get
            {
                return this.newScene;
            }
            set
            {
                this.newScene = value;
            }
        }

        public string NewSceneName
        {
            get
            {
                return this.newSceneName;
            }
            set
            {
                this.newSceneName = value;
            }
        }

        public List<VisualScriptCueBeam> Beams
        {
            get
            {
                // Returns the live list; beams added here are owned by this cue.
                return this.beams;
            }
        }

        public Hashtable AdditionalFields
        {
            get
            {
                return this.additionalFields;
            }
        }
    }

    /// <summary>
    /// An ordered list of cues. InsertCue keeps the list sorted by ascending Time, and the only
    /// other ways to change it are removal, clearing and copying.
    /// </summary>
    public class VisualScript
    {
        // Fields
        private List<VisualScriptCue> cues;

        // Methods
        public VisualScript()
        {
            this.cues = new List<VisualScriptCue>();
        }

        /// <summary>
        /// Walks the sorted list and inserts before the first cue with a later time. If a cue
        /// already has the same time, the call returns without adding anything and gives no signal.
        /// Example: with times 0, 100 and 300, inserting 200 passes 0 and 100 and goes in at index
        /// 2; inserting 400 falls through and is appended.
        /// </summary>
        public void InsertCue(VisualScriptCue cue)
        {
            int index = 0;
            if (0 < this.cues.Count)
            {
                do
                {
                    // The equality check comes before the less-than check. Because the list is
                    // sorted, the first cue that is not earlier is either a duplicate, which stops
                    // the insert, or the insertion point.
                    if (cue.Time == this.cues[index].Time)
                    {
                        return;
                    }
                    if (cue.Time < this.cues[index].Time)
                    {
                        this.cues.Insert(index, cue);
                        return;
                    }
                    index++;
                }
                while (index < this.cues.Count);
            }
            this.cues.Add(cue);
        }

        /// <summary>
        /// Same scan, but a time that is already taken returns the existing cue. The caller
        /// therefore always gets the cue at that time, and the new cue built up front is discarded.
        /// </summary>
        public VisualScriptCue InsertCue(int time)
        {
            VisualScriptCue item = new VisualScriptCue {
                Time = time
            };
            int index = 0;
            if (0 < this.cues.Count)
            {
                do
                {
                    if (time == this.cues[index].Time)
                    {
                        return this.cues[index];
                    }
                    if (time < this.cues[index].Time)
                    {
                        this.cues.Insert(index, item);
                        return item;
                    }
                    index++;
                }
                while (index < this.cues.Count);
            }
            this.cues.Add(item);
            return item;
        }

        public void RemoveCue(int index)
        {
            // List.RemoveAt throws ArgumentOutOfRangeException for a bad index.
            this.cues.RemoveAt(index);
        }

        public void RemoveCue(VisualScriptCue cue)
        {
            // VisualScriptCue does not override Equals, so this removes the first entry that is
            // the same object. A cue that is not in the list is ignored.
            this.cues.Remove(cue);
        }

        public void Clear()
        {
            this.cues.Clear();
        }

        /// <summary>
        /// Linear scan from the start that returns the first cue with a matching time. It returns
        /// null for an empty list or when no cue matches, and does not rely on the sort order.
        /// </summary>
        public VisualScriptCue GetCueByTime(int time)
        {
            int index = 0;
            if (0 < this.cues.Count)
            {
                while (this.cues[index].Time != time)
                {
                    index++;
                    if (index >= this.cues.Count)
                    {
                        return null;
                    }
                }
                return this.cues[index];
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetCueByTime, returning a position instead; -1 means not found.
        /// </summary>
        public int GetCueIndexByTime(int time)
        {
            int index = 0;
            if (0 < this.cues.Count)
            {
                while (this.cues[index].Time != time)
                {
                    index++;
                    if (index >= this.cues.Count)
                    {
                        return -1;
                    }
                }
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Clones each cue in list order, so the new script keeps the same ascending time order.
        /// </summary>
        public VisualScript CloneScript()
        {
            VisualScript script = new VisualScript();
            int index = 0;
            if (0 < this.cues.Count)
            {
                do
                {
                    script.cues.Add(this.cues[index].CloneCue());
                    index++;
                }
                while (index < this.cues.Count);
            }
            return script;
        }

        /// <summary>
        /// Replaces this script's cues with clones of the other script's cues, so later edits on
        /// either side stay separate.
        /// </summary>
        public void CopyScript(VisualScript script)
        {
            this.cues.Clear();
            int index = 0;
            if (0 < script.cues.Count)
            {
                do
                {
                    this.cues.Add(script.cues[index].CloneCue());
                    index++;
                }
                while (index < script.cues.Count);
            }
        }

        // Properties
        public int CueCount
        {
            get
            {
                return this.cues.Count;
            }
        }

        /// <summary>
        /// Read-only indexer, published as "Cues" to other .NET languages. Cue order changes only
        /// through insertion and removal.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Cues")]
        public VisualScriptCue this[int index]
        {
            get
            {
                return this.cues[index];
            }
        }
    }


    /// <summary>
    /// Mutable three-component float vector. The copy constructor copies the components, so the new
    /// vector changes independently.
    /// </summary>
    public class VisualVector
    {
        // Fields
        private float x;
        private float y;
        private float z;

        // Methods
        public VisualVector(VisualVector v)
        {
            this.x = v.x;
            this.y = v.y;
            this.z = v.z;
        }

        public VisualVector(float _x, float _y, float _z)
        {
            this.x = _x;
            this.y = _y;
            this.z = _z;
        }

        public VisualVector()
        {
            this.z = 0f;
            this.y = 0f;
            this.x = 0f;
        }

        // Properties
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public float Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }
    }

    /// <summary>
    /// One node of a model tree: a name, an object file name, a local frame made of an origin and
    /// three axis vectors, child nodes, a type and a visibility flag. New nodes start at the origin
    /// with unit axes along x, y and z, and are visible.
    /// </summary>
    public class VisualModelHierarchyNode
    {
        // Fields
        private string name;
        private string objectFilename;
        /// <summary>
        /// The setters store the reference they are given, so two nodes that are handed the same
        /// VisualVector see each other's changes.
        /// </summary>
        private VisualVector baseOrigin;
        private VisualVector baseX;
        private VisualVector baseY;
        private VisualVector baseZ;
        /// <summary>
        /// Returned live by ChildNodes; AddNode appends new nodes here.
        /// </summary>
        private List<VisualModelHierarchyNode> childNodes;
        private VisualModelHierarchyNodeType type;
        private bool isVisible;

        // Methods
        public VisualModelHierarchyNode()
        {
            this.name = "";
            this.objectFilename = "";
            this.baseOrigin = new VisualVector(0f, 0f, 0f);
            this.baseX = new VisualVector(1f, 0f, 0f);
            this.baseY = new VisualVector(0f, 1f, 0f);
            this.baseZ = new VisualVector(0f, 0f, 1f);
            this.childNodes = new List<VisualModelHierarchyNode>();
            this.isVisible = true;
        }

        // Properties
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string ObjectFilename
        {
            get
            {
                return this.objectFilename;
            }
            set
            {
                this.objectFilename = value;
            }
        }

        public VisualVector BaseOrigin
        {
            get
            {
                return this.baseOrigin;
            }
            set
            {
                this.baseOrigin = value;
            }
        }

        public VisualVector BaseX
        {
            get
            {
                return this.baseX;
            }
            set
            {
                this.baseX = value;
            }
        }

        public VisualVector BaseY
        {
            get
            {
                return this.baseY;
            }
            set
            {
                this.baseY = value;
            }
        }

        public VisualVector BaseZ
        {
            get
            {
                return this.baseZ;
            }
            set
            {
                this.baseZ = value;
            }
        }

        public List<VisualModelHierarchyNode> ChildNodes
        {
            get
            {
                return this.childNodes;
            }
        }

        public VisualModelHierarchyNodeType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }
    }

    /// <summary>
    /// A tree of model nodes under a fixed root named "root" of type Container. Nodes are found by
    /// case-insensitive name, and new nodes are attached under a named parent.
    /// </summary>
    public class VisualModelHierarchyTree
    {
        // Fields
        private VisualModelHierarchyNode root;

        // Methods
        private VisualModelHierarchyNode SearchNode_P(string name, VisualModelHierarchyNode scan)
        {
            // Depth-first pre-order search that checks a node before its children and visits
            // children in list order, returning the first match. name must already be lower case,
            // because only the scanned node's name is lowered here. Example: root with children A
            // (which has child A1) and B is visited as root, A, A1, B.
            if (scan.Name.ToLower().Equals(name))
            {
                return scan;
            }
            int index = 0;
            if (0 < scan.ChildNodes.Count)
            {
                VisualModelHierarchyNode node;
                do
                {
                    node = this.SearchNode_P(name, scan.ChildNodes[index]);
                    if (node != null)
                    {
                        return node;
                    }
                    index++;
                }
                while (index < scan.ChildNodes.Count);
            }
            return null;
        }

        public VisualModelHierarchyTree()
        {
            this.root = new VisualModelHierarchyNode();
            this.root.Name = "root";
            this.root.Type = VisualModelHierarchyNodeType.Container;
        }

        public VisualModelHierarchyNode SearchNode(string name)
        {
            // Lowering both sides makes the match case-insensitive. ToLower uses the current
            // culture.
            return this.SearchNode_P(name.ToLower(), this.root);
        }

        /// <summary>
        /// Adds the new node under the first node whose name matches fatherNodeName, with "root"
        /// also accepted, and returns it. It returns null when no parent matches. Names are not
        /// checked for duplicates, so a node that shares its name with one found earlier in
        /// pre-order can never be reached by SearchNode.
        /// </summary>
        public VisualModelHierarchyNode AddNode(string fatherNodeName, string newNodeName, VisualModelHierarchyNodeType type)
        {
            VisualModelHierarchyNode fatherNode = this.SearchNode_P(fatherNodeName.ToLower(), this.root);
            if (fatherNode != null)
            {
                VisualModelHierarchyNode newNode = new VisualModelHierarchyNode();
                newNode.Name = newNodeName;
                newNode.Type = type;
                fatherNode.ChildNodes.Add(newNode);
                return newNode;
            }
            return null;
        }

        // Properties
        public VisualModelHierarchyNode Root
        {
            get
            {
                return this.root;
            }
        }
    }

    /// <summary>
    /// A named placement made of an origin (x, y, z), nine axis components and visibility,
    /// name-visibility and selection flags. The defaults set xx, yy and zz to 1 and the other six
    /// components to 0, so the nine values start as an identity matrix.
    /// </summary>
    public class VisualModelPosition
    {
        // Fields
        private string name;
        private float x;
        private float y;
        private float z;
        private float xx;
        private float xy;
        private float xz;
        private float yx;
        private float yy;
        private float yz;
        private float zx;
        private float zy;
        private float zz;
        private bool isVisible;
        private bool isNameVisible;
        private bool isSelected;

        // Methods
        public VisualModelPosition()
        {
            this.name = "";
            this.z = 0f;
            this.y = 0f;
            this.x = 0f;
            this.zz = 1f;
            this.yy = 1f;
            this.xx = 1f;
            this.zy = 0f;
            this.zx = 0f;
            this.yz = 0f;
            this.yx = 0f;
            this.xz = 0f;
            this.xy = 0f;
            this.isVisible = true;
            this.isNameVisible = true;
            this.isSelected = false;
        }

        /// <summary>
        /// Copies every field, including isSelected; VisualScriptCue.CloneCue, by contrast, does
        /// not copy its selection flag.
        /// </summary>
        public VisualModelPosition ClonePosition()
        {
            VisualModelPosition position = new VisualModelPosition();
            position.x = this.x;
            position.y = this.y;
            position.z = this.z;
            position.xx = this.xx;
            position.xy = this.xy;
            position.xz = this.xz;
            position.yx = this.yx;
            position.yy = this.yy;
            position.yz = this.yz;
            position.zx = this.zx;
            position.zy = this.zy;
            position.zz = this.zz;
            position.isNameVisible = this.isNameVisible;
            position.isVisible = this.isVisible;
            position.isSelected = this.isSelected;
            position.name = this.name;
            return position;
        }

        // Properties
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public float Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }

        /// <summary>
        /// Each property A_b reads and writes the field named ab. For example, X_x maps to xx, Y_x
        /// to yx and Z_x to zx.
        /// </summary>
        public float X_x
        {
            get
            {
                return this.xx;
            }
            set
            {
                this.xx = value;
            }
        }

        public float Y_x
        {
            get
            {
                return this.yx;
            }
            set
            {
                this.yx = value;
            }
        }

        public float Z_x
        {
            get
            {
                return this.zx;
            }
            set
            {
                this.zx = value;
            }
        }

        public float X_y
        {
            get
            {
                return this.xy;
            }
            set
            {
                this.xy = value;
            }
        }

        public float Y_y
        {
            get
            {
                return this.yy;
            }
            set
            {
                this.yy = value;
            }
        }

        public float Z_y
        {
            get
            {
                return this.zy;
            }
            set
            {
                this.zy = value;
            }
        }

        public float X_z
        {
            get
            {
                return this.xz;
            }
            set
            {
                this.xz = value;
            }
        }

        public float Y_z
        {
            get
            {
                return this.yz;
            }
            set
            {
                this.yz = value;
            }
        }

        public float Z_z
        {
            get
            {
                return this.zz;
            }
            set
            {
                this.zz = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }

        public bool IsNameVisible
        {
            get
            {
                return this.isNameVisible;
            }
            set
            {
                this.isNameVisible = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }
    }
}
