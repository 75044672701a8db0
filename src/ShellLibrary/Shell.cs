/*
 * Models one shell as a tree of layers under a root of type 0 and ID 0, plus scalar properties, a
 * list of named string values and an optional Bitmap. Each public tree operation passes root to a
 * recursive _P helper that walks childrenList depth-first and identifies layers by integer ID. New
 * and inserted layers get IDs above the current maximum found by GetMaxID, so IDs stay unique
 * across the tree. RecursiveCopyLayer builds deep copies by switching on the layer type and serves
 * insertion, cloning and copying. Colors are stored as decimal strings under keys Color0 to
 * Color15, and the color methods convert them between byte orders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace BrilaTix
{
    public class Shell : global::System.IDisposable
    {
        private string name;
        private string description;
        private double baseCaliber;
        private SHELL_TYPE shellType;
        /// <summary>
        /// Top of the layer tree. Passing its ID 0 as fatherID adds top-level layers. It cannot be
        /// deleted, because DeleteLayer_P only compares children, and it cannot be moved, because
        /// MoveLayer needs a father.
        /// </summary>
        private Layer root;
        /// <summary>
        /// UserInformation entries keyed by name, including the ColorN entries read by the color
        /// methods.
        /// </summary>
        private ArrayList informationList;
        /// <summary>
        /// May be null; CloneShell shares the same Bitmap object rather than copying it.
        /// </summary>
        private Bitmap snapshot;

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

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public double BaseCaliber
        {
            get
            {
                return this.baseCaliber;
            }
            set
            {
                this.baseCaliber = value;
            }
        }

        /// <summary>
        /// Exposes the SHELL_TYPE enum as an int; the setter casts without range checking, so any
        /// int is stored.
        /// </summary>
        public int ShellType
        {
            get
            {
                return (int)this.shellType;
            }
            set
            {
                this.shellType = (SHELL_TYPE)value;
            }
        }

        /// <summary>
        /// Returns the largest of curValue and every ID in the subtree under scan; a null scan
        /// returns curValue unchanged. For IDs 0, 3 and 7 with curValue 0 it returns 7.
        /// </summary>
        private int GetMaxID(Layer scan, int curValue)
        {
            if (scan != null)
            {
                int temp;
                if (scan.ID > curValue)
                {
                    curValue = scan.ID;
                }
                for (int i = 0; i < scan.childrenList.Count; i++)
                {
                    Layer child = (scan.childrenList[i]) as Layer;
                    temp = GetMaxID(child, curValue);
                    if (temp > curValue)
                    {
                        curValue = temp;
                    }
                }
            }
            return curValue;
        }

        /// <summary>
        /// Searches depth-first for the layer with fatherID and attaches a deep copy of layer
        /// there, never the passed object itself. It returns the copy's top ID, or -1 when fatherID
        /// is not found, and the first match ends the search.
        /// </summary>
        private int AddLayer_P(Layer scan, int fatherID, Layer layer)
		{
            if (scan != null)
            {
                int counter;
                Layer child;
                if (scan.ID == fatherID)
                {
                    // Copying first leaves the caller's layer untouched and lets the same layer be
                    // inserted more than once.
                    layer = RecursiveCopyLayer(layer);
                    // Numbering starts above both trees, so a renumbered ID clashes with neither.
                    // Example: existing IDs 0, 1, 2 and a copy holding IDs 1 and 5 give curValue
                    // 6; AdjustLayerID then turns 1 into 6 and leaves 5, which is not in the tree.
                    int curValue = Math.Max(GetMaxID(root, 0), GetMaxID(layer, 0)) + 1;
                    // This must run before the Add below, because AdjustLayerID checks each ID
                    // against the tree under root, and once attached the copy would always find
                    // itself.
                    AdjustLayerID(layer, ref curValue);
                    scan.childrenList.Add(layer);
                    // Read after adjustment, so the caller gets the possibly renumbered ID.
                    return layer.ID;
                }
                else
                {
                    for (int i = 0; i < scan.childrenList.Count; i++)
                    {
                        child = (scan.childrenList[i]) as Layer;
                        counter = AddLayer_P(child, fatherID, layer);
                        if (counter != -1)
                        {
                            return counter;
                        }
                    }
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Creates an empty layer of the given COMPONENT_KIND under the layer with fatherID and
        /// returns its ID, one above the current tree maximum. Returns -1 when fatherID is absent.
        /// </summary>
        private int NewLayer_P(Layer scan, int fatherID, int type)
		{
            if (scan != null)
            {
                int newID;
                if (scan.ID == fatherID)
                {
                    newID = GetMaxID(root, 0) + 1;
                    switch (type)
                    {
                        case (int)COMPONENT_KIND.STAR:
                            // star layer
                            scan.childrenList.Add(new StarLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.SHELL:
                            // shell layer
                            scan.childrenList.Add(new ShellLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.DELAY:
                            // delay layer
                            scan.childrenList.Add(new DelayLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.BEHAVIOR:
                            // behavior layer
                            scan.childrenList.Add(new BehaviorLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.SOUND:
                            // sound layer
                            scan.childrenList.Add(new SoundLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.REPEAT:
							//不重複層
                            scan.childrenList.Add(new RepeatLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.PATTERN:
							//特定點分布層
                            scan.childrenList.Add(new PatternLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.FREEHAND_STAR:
							//Sphere層
                            scan.childrenList.Add(new SphereLayer(newID));
                            break;
                        case (int)COMPONENT_KIND.PLANE:
							//Plane層
                            scan.childrenList.Add(new PlaneLayer(newID));
                            break;
						case (int)COMPONENT_KIND.MAGNET:
							//Magnet層
                            scan.childrenList.Add(new MagnetLayer(newID));
                            break;
                        default:
                            break;
                    }
                    return newID;
                }
                else
                {
                    int counter;
                    for (int i = 0; i < scan.childrenList.Count; i++)
                    {
                        Layer child = (scan.childrenList[i]) as Layer;
                        counter = NewLayer_P(child, fatherID, type);
                        if (counter != -1)
                        {
                            return counter;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks every direct child of scan before descending into any of them. The root itself is
        /// never compared, so DeleteLayer(0) returns false. The removed layer takes its whole
        /// subtree with it.
        /// </summary>
        private bool DeleteLayer_P(Layer scan, int ID)
        {
            if (scan != null)
            {
                for (int i = 0; i < scan.childrenList.Count; i++)
                {
                    if ((scan.childrenList[i] as Layer).ID == ID)
                    {
                        scan.childrenList.RemoveAt(i);
                        return true;
                    }
                }
                for (int i = 0; i < scan.childrenList.Count; i++)
                {
                    Layer child = (scan.childrenList[i]) as Layer;
                    if (DeleteLayer_P(child, ID) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search that returns the first layer with ID, counting scan itself, or null.
        /// </summary>
        private Layer GetLayer_P(Layer scan, int ID)
		{
            if (scan != null)
            {
                if (scan.ID == ID)
                {
                    return scan;
                }
                else
                {
					for (int i = 0; i < scan.childrenList.Count; i++)
                    {
                        Layer child = (scan.childrenList[i]) as Layer;
                        Layer target = GetLayer_P(child, ID);
                        if (target != null)
                        {
                            return target;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the layer whose childrenList holds ID. Returns null when ID is absent or belongs
        /// to scan itself, so the root has no father.
        /// </summary>
        private Layer GetFatherLayer_P(Layer scan, int ID)
        {
            if (scan != null)
            {
                for (int i = 0; i < scan.childrenList.Count; i++)
                {
                    if ((scan.childrenList[i] as Layer).ID == ID)
                    {
                        return scan;
                    }
                }
                for (int i = 0; i < scan.childrenList.Count; i++)
                {
                    Layer child = (scan.childrenList[i]) as Layer;
                    Layer target = GetFatherLayer_P(child, ID);
                    if (target != null)
                    {
                        return target;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the subtree under scan in pre-order. Every layer whose ID already exists in the
        /// tree under root gets currentID, which is then incremented; other IDs stay. Since
        /// currentID starts above every ID in both the tree and the copy, an assigned ID never
        /// clashes with either.
        /// </summary>
        private void AdjustLayerID(Layer scan, ref int currentID)
        {
            if (GetLayer_P(root, scan.ID) != null)
            {
                scan.ID = currentID;
                currentID = currentID + 1;
            }
            for (int i = 0; i < scan.childrenList.Count; i++)
            {
                AdjustLayerID(scan.childrenList[i] as Layer, ref currentID);
            }
        }

        /// <summary>
        /// Returns a deep copy of layer and its whole subtree, keeping every ID, name and type.
        /// Each typed case creates the matching subclass and calls its CopyLayer for the remaining
        /// data; the root type 0 copies only ID, name, type and children.
        /// </summary>
        private Layer RecursiveCopyLayer(Layer layer)
        {
            switch (layer.type)
            {
                case 0:		// root layer
                    {Layer newLayer = new Layer();
                    newLayer.ID = layer.ID;
                    newLayer.name = layer.name;
                    newLayer.type = layer.type;
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newLayer.childrenList.Add(RecursiveCopyLayer(layer.childrenList[i] as Layer));
                    }
                    return newLayer;
                    }
                case (int)COMPONENT_KIND.STAR:		// star layer
                    {StarLayer starLayer = layer as StarLayer;
                    StarLayer newStarLayer = new StarLayer();
					newStarLayer.ID = starLayer.ID;
					newStarLayer.name = starLayer.name;
                    newStarLayer.type = starLayer.type;
                    newStarLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newStarLayer.childrenList.Add(RecursiveCopyLayer(starLayer.childrenList[i] as Layer));
                    }
                    return newStarLayer;
                    }
                case (int)COMPONENT_KIND.SHELL:		// shell layer
                    {ShellLayer shellLayer = layer as ShellLayer;
                    ShellLayer newShellLayer = new ShellLayer();
                    newShellLayer.ID = shellLayer.ID;
                    newShellLayer.name = shellLayer.name;
                    newShellLayer.type = shellLayer.type;
                    newShellLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newShellLayer.childrenList.Add(RecursiveCopyLayer(shellLayer.childrenList[i] as Layer));
                    }
                    return newShellLayer;
                    }
                case (int)COMPONENT_KIND.DELAY:		// delay layer
                    {DelayLayer delayLayer = layer as DelayLayer;
                    DelayLayer newDelayLayer = new DelayLayer();
                    newDelayLayer.ID = delayLayer.ID;
                    newDelayLayer.name = delayLayer.name;
                    newDelayLayer.type = delayLayer.type;
                    newDelayLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newDelayLayer.childrenList.Add(RecursiveCopyLayer(delayLayer.childrenList[i] as Layer));
                    }
                    return newDelayLayer;
                    }
                case (int)COMPONENT_KIND.BEHAVIOR:		// behavior layer
                    {BehaviorLayer behaviorLayer = layer as BehaviorLayer;
                    BehaviorLayer newBehaviorLayer = new BehaviorLayer();
                    newBehaviorLayer.ID = behaviorLayer.ID;
                    newBehaviorLayer.name = behaviorLayer.name;
                    newBehaviorLayer.type = behaviorLayer.type;
                    newBehaviorLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newBehaviorLayer.childrenList.Add(RecursiveCopyLayer(behaviorLayer.childrenList[i] as Layer));
                    }
                    return newBehaviorLayer;
                    }
                case (int)COMPONENT_KIND.SOUND:		// sound layer
                    {SoundLayer soundLayer = layer as SoundLayer;
                    SoundLayer newSoundLayer = new SoundLayer();
                    newSoundLayer.ID = soundLayer.ID;
                    newSoundLayer.name = soundLayer.name;
                    newSoundLayer.type = soundLayer.type;
                    newSoundLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newSoundLayer.childrenList.Add(RecursiveCopyLayer(soundLayer.childrenList[i] as Layer));
                    }
                    return newSoundLayer;
                    }
                case (int)COMPONENT_KIND.REPEAT:		// repeat layer
					{RepeatLayer repeatLayer = layer as RepeatLayer;
                    RepeatLayer newRepeatLayer = new RepeatLayer();
                    newRepeatLayer.ID = repeatLayer.ID;
                    newRepeatLayer.name = repeatLayer.name;
                    newRepeatLayer.type = repeatLayer.type;
                    newRepeatLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newRepeatLayer.childrenList.Add(RecursiveCopyLayer(repeatLayer.childrenList[i] as Layer));
                    }
                    return newRepeatLayer;
                    }
                case (int)COMPONENT_KIND.PATTERN:		// pattern layer
					{PatternLayer patternLayer = layer as PatternLayer;
                    PatternLayer newPatternLayer = new PatternLayer();
                    newPatternLayer.ID = patternLayer.ID;
                    newPatternLayer.name = patternLayer.name;
                    newPatternLayer.type = patternLayer.type;
                    newPatternLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newPatternLayer.childrenList.Add(RecursiveCopyLayer(patternLayer.childrenList[i] as Layer));
                    }
                    return newPatternLayer;
                    }
                case (int)COMPONENT_KIND.FREEHAND_STAR:		// sphere layer
                    {SphereLayer sphereLayer = layer as SphereLayer;
                    SphereLayer newSphereLayer = new SphereLayer();
					newSphereLayer.ID = sphereLayer.ID;
					newSphereLayer.name = sphereLayer.name;
                    newSphereLayer.type = sphereLayer.type;
                    newSphereLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newSphereLayer.childrenList.Add(RecursiveCopyLayer(sphereLayer.childrenList[i] as Layer));
                    }
                    return newSphereLayer;
                    }
                case (int)COMPONENT_KIND.PLANE:		// plane layer
                    {PlaneLayer planeLayer = layer as PlaneLayer;
                    PlaneLayer newPlaneLayer = new PlaneLayer();
					newPlaneLayer.ID = planeLayer.ID;
					newPlaneLayer.name = planeLayer.name;
                    newPlaneLayer.type = planeLayer.type;
                    newPlaneLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newPlaneLayer.childrenList.Add(RecursiveCopyLayer(planeLayer.childrenList[i] as Layer));
                    }
                    return newPlaneLayer;
                    }
				case (int)COMPONENT_KIND.MAGNET:		// magnet layer
                    {MagnetLayer magnetLayer = layer as MagnetLayer;
                    MagnetLayer newMagnetLayer = new MagnetLayer();
					newMagnetLayer.ID = magnetLayer.ID;
					newMagnetLayer.name = magnetLayer.name;
                    newMagnetLayer.type = magnetLayer.type;
                    newMagnetLayer.CopyLayer(layer);
					for (int i = 0; i < layer.childrenList.Count; i++)
                    {
                        newMagnetLayer.childrenList.Add(RecursiveCopyLayer(magnetLayer.childrenList[i] as Layer));
                    }
                    return newMagnetLayer;
                    }
                // Types without a case produce null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// A new shell has an empty name and description, the AERIAL type, base caliber 100, a bare
        /// root and one information entry, Color0. That entry is nonzero, so GetColorString on a
        /// fresh shell returns one color.
        /// </summary>
        public Shell()
        {
			this.name = "";
			this.description = "";
			this.shellType = SHELL_TYPE.AERIAL;
			this.baseCaliber = 100;
			this.root = new Layer();
			this.root.type = 0;
			this.root.name = "root";
			this.root.ID = 0;
			this.informationList = new ArrayList();
			this.SetInformationValue("Color0", "16777215");
			this.snapshot = null;
        }

        /// <summary>
        /// Inserts a renumbered deep copy, as AddLayer_P does; pass 0 to add at the top level.
        /// </summary>
        public int AddLayer(int fatherID, Layer layer)
        {
            return AddLayer_P(root, fatherID, layer);
        }

        public int NewLayer(int fatherID, int type)
        {
            return NewLayer_P(root, fatherID, type);
        }

        public bool DeleteLayer(int ID)
        {
            return DeleteLayer_P(root, ID);
        }

        public Layer GetLayer(int ID)
        {
            return GetLayer_P(root, ID);
        }

        public Layer GetFatherLayer(int ID)
        {
            return GetFatherLayer_P(root, ID);
        }

        /// <summary>
        /// Overwrites the found layer's data through its CopyLayer only when the types match.
        /// Otherwise, or when ID is absent, nothing changes and false is returned.
        /// </summary>
        public bool SetLayer(int ID, Layer layer)
        {
            Layer found = GetLayer_P(root, ID);
            if (found != null && found.type == layer.type)
            {
                found.CopyLayer(layer);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the source layer object and its subtree under the destination by reference. The
        /// source must have a father, which excludes the root. The destination must not lie inside
        /// the source's subtree or be the source itself, since GetLayer_P also matches its starting
        /// layer; this check keeps the tree free of cycles.
        /// </summary>
        public bool MoveLayer(int sourceID, int destID)
        {
            Layer fatherLayer = GetFatherLayer_P(root, sourceID);
            Layer sourceLayer = GetLayer_P(root, sourceID);
            if (sourceLayer != null && fatherLayer != null)
            {
                Layer destLayer = GetLayer_P(root, destID);
                if (destLayer != null && GetLayer_P(sourceLayer, destID) == null)
                {
                    // Adding before removing matters when destID is already the father:
                    // ArrayList.Remove drops the first occurrence, which is the old position, so
                    // the layer ends up last among its siblings.
                    destLayer.childrenList.Add(sourceLayer);
                    fatherLayer.childrenList.Remove(sourceLayer);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same name-keyed update-or-append as in Pattern; a match keeps its position in the list.
        /// </summary>
        public void SetInformationValue(string name, string value)
        {
			UserInformation information;
            int counter;
			int count = this.informationList.Count;
			for (counter = 0;counter < count;counter++)
            {
				information = this.informationList[counter] as UserInformation;
                if (string.Compare(information.name, name) == 0)
                {
					information.value = value;
                    return;
                }
            }
			information = new UserInformation();
			information.name = name;
			information.value = value;
			this.informationList.Add(information);
        }

        public string GetInformationValue(int index)
        {
			UserInformation retVal;
			retVal = this.informationList[index] as UserInformation;
			return retVal.value;
        }

        public string GetInformationValue(string name)
        {
            int counter;
            int count = this.informationList.Count;
            for (counter = 0; counter < count; counter++)
            {
                UserInformation temp = this.informationList[counter] as UserInformation;
                if (string.Compare(temp.name, name) == 0)
                {
                    return temp.value;
                }
            }
            return "";
        }

        public string GetInformationName(int index)
        {
			UserInformation retVal;
			retVal = this.informationList[index] as UserInformation;
			return retVal.name;
        }

        public int GetInformationCount()
        {
            return this.informationList.Count;
        }

        /// <summary>
        /// After this even Color0 is gone, so the color methods return empty results until colors
        /// are set again.
        /// </summary>
        public void ClearInformationList()
        {
            this.informationList.Clear();
        }

        /// <summary>
        /// The constructor seeds Color0 before the source entries are copied, so the clone has a
        /// Color0 entry even when the source has none. The layer tree is deep-copied, while the
        /// snapshot is the same Bitmap object.
        /// </summary>
        public Shell CloneShell()
        {
            Shell newShell = new Shell();
            newShell.name = this.name;
            newShell.description = this.description;
            newShell.baseCaliber = this.baseCaliber;
            newShell.shellType = this.shellType;
            int counter;
            int count = this.informationList.Count;
            for (counter = 0; counter < count; counter++)
            {
                UserInformation information = this.informationList[counter] as UserInformation;
                newShell.SetInformationValue(information.name, information.value);
            }
            newShell.root = RecursiveCopyLayer(root);
            newShell.snapshot = this.snapshot;
            return newShell;
        }

        public Bitmap GetSnapshot()
        {
            return this.snapshot;
        }

        public void SetSnapshot(Bitmap bmp)
        {
            this.snapshot = bmp;
        }

        /// <summary>
        /// Builds a hyphen-joined string of six-digit hexadecimal values, one per ColorN from
        /// Color0 up to the highest index, found by scanning down from Color15, whose value is
        /// non-empty and nonzero. If no entry qualifies the result is empty. The loop also stops at
        /// the first empty entry. Each value must parse as Int32, or Convert.ToInt32 throws.
        /// </summary>
        public String GetTestingColorString()
        {
            String retVal;
            String theStr;
            int index;

            //get the last valid index
            index = 15;
            do
            {
                String scanIndexString;
                scanIndexString = "Color" + index.ToString();
                theStr = GetInformationValue(scanIndexString);
                if (theStr.Length > 0 && Convert.ToInt32(theStr) != 0)
                {
                    break;
                }
                index--;
            } while (index >= 0);

            //convert the colors
            retVal = "";
            int counter = 0;
            while (counter <= index)
            {
                int digit;
                String scanIndexString;
                scanIndexString = "Color" + counter.ToString();
                theStr = GetInformationValue(scanIndexString);
                if (theStr.Length <= 0) break;
                if (retVal.Length > 0)
                {
                    retVal = retVal + "-";
                }
                {
                    int tempValue = Convert.ToInt32(theStr);
                    String rgbStr = "";
                    // Extracts six hex digits from low to high, prepending each, so bits above the
                    // lowest 24 are dropped.
                    for (int i = 0; i < 6; i++)
                    {
                        digit = tempValue & 15;
                        switch (digit)
                        {
                            case  0:
                            case  1:
                            case  2:
                            case  3:
                            case  4:
                            case  5:
                            case  6:
                            case  7:
                            case  8:
                            case  9:
                                rgbStr = digit.ToString() + rgbStr;
                                break;
                            case 10:
                                rgbStr = "A" + rgbStr;
                                break;
                            case 11:
                                rgbStr = "B" + rgbStr;
                                break;
                            case 12:
                                rgbStr = "C" + rgbStr;
                                break;
                            case 13:
                                rgbStr = "D" + rgbStr;
                                break;
                            case 14:
                                rgbStr = "E" + rgbStr;
                                break;
                            case 15:
                                rgbStr = "F" + rgbStr;
                                break;
                        }
                        tempValue /= 16;
                    }
                    // Reverses the order of the three byte pairs: a stored 255 gives 0000FF here
                    // and FF0000 after the swap.
                    rgbStr = rgbStr.Substring(4, 2) + rgbStr.Substring(2, 2) + rgbStr.Substring(0, 2);
                    retVal = retVal + rgbStr;
                }
                counter++;
            }
            return retVal;
        }

        /// <summary>
        /// Returns stored colors from Color0 up to the same last index as GetTestingColorString,
        /// but skips empty entries instead of stopping at them. It also swaps the lowest and third
        /// bytes of each value.
        /// </summary>
        public List<int> GetColorString()
        {
            String theStr;
            int index;

            //get the last valid index
            index = 15;
            do
            {
                String scanIndexString;
                scanIndexString = "Color" + index.ToString();
                theStr = GetInformationValue(scanIndexString);
                if (theStr.Length > 0 && Convert.ToInt32(theStr) != 0)
                {
                    break;
                }
                index--;
            } while (index >= 0);

            List<int> retVal = new List<int>();
            //convert the colors
            int counter = 0;
            while (counter <= index)
            {
                String scanColorIndexString;
                scanColorIndexString = "Color" + counter.ToString();
                theStr = GetInformationValue(scanColorIndexString);
                if (theStr.Length > 0)
                {
                    int tempValue = Convert.ToInt32(theStr);
                    // Example: 0x123456 becomes 0x56 * 0x10000 + 0x3400 + 0x12 = 0x563412; bits
                    // above the lowest 24 are dropped.
                    retVal.Add(((tempValue >> 16) & 0xff) + (tempValue & 0xff) * 0x10000 + (tempValue & 0xff00));
                }
                counter++;
            }
            return retVal;
        }

        /// <summary>
        /// Applies the same byte swap, which undoes itself. Values passed here come back from
        /// GetColorString with bits above the lowest 24 removed, except that trailing zero colors
        /// are cut off by its last-index scan. Entries past the sixteenth are ignored, and unused
        /// slots up to Color15 are set to empty strings.
        /// </summary>
        public void SetColorString(List<int> colors)
        {
            for (int index = 0; index < 16; index++)
                if (index < colors.Count)
                {
                    int colVal = colors[index];
                    colVal = ((colVal >> 16) & 0xff) + (colVal & 0xff) * 0x10000 + (colVal & 0xff00);
                    SetInformationValue("Color" + index.ToString(), colVal.ToString());
                }
                else
                {
                    SetInformationValue("Color" + index.ToString(), "");
                }
        }

        /// <summary>
        /// Replaces this shell's contents with deep copies of another shell's. The information list
        /// is cleared first, so unlike CloneShell no seeded Color0 remains. The snapshot is left as
        /// it was.
        /// </summary>
        public void CopyShell(Shell shell)
        {
            this.name = shell.name;
            this.description = shell.description;
            this.baseCaliber = shell.baseCaliber;
            this.shellType = shell.shellType;
            this.informationList.Clear();

            int counter;
            int count = shell.informationList.Count;
            for (counter = 0; counter < count; counter++)
            {
                UserInformation information = shell.informationList[counter] as UserInformation;
                this.SetInformationValue(information.name, information.value);
            }
            this.root = RecursiveCopyLayer(shell.root);
        }

        public Layer CopyLayer(Layer layer)
        {
            return RecursiveCopyLayer(layer);
        }

        /// <summary>
        /// Returns null when no layer has id.
        /// </summary>
        public Layer CopyLayer(int id)
        {
            Layer layer = GetLayer_P(this.root, id);
            return layer != null ? RecursiveCopyLayer(layer) : null;
        }

        /// <summary>
        /// Appends in pre-order every layer of a drawable kind: star, shell, sphere or plane. It
        /// descends into every child whatever its kind, so such layers nested under delay or sound
        /// layers are found too.
        /// </summary>
        public void GetVisibleLayers(Layer source, List<Layer> layers)
        {
            switch (source.type)
            {
                case (int)COMPONENT_KIND.STAR:		// star layer
                case (int)COMPONENT_KIND.SHELL:		// shell layer
                case (int)COMPONENT_KIND.FREEHAND_STAR:		// Sphere Layer
                case (int)COMPONENT_KIND.PLANE:		// Plane Layer
                    layers.Add(source);
                    break;
            }
            for (int i = 0; i < source.childrenList.Count; i++)
            {
                GetVisibleLayers(source.childrenList[i] as Layer, layers);
            }
        }

        /// <summary>
        /// Starts from the root's children, so the root itself is never tested.
        /// </summary>
        public List<Layer> GetMainVisibleLayers()
        {
            List<Layer> layers = new List<Layer>();
			for (int i = 0; i < this.root.childrenList.Count; i++)
            {
                GetVisibleLayers(root.childrenList[i] as Layer, layers);
            }
            return layers;
        }
        
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
