/*
 * Describes a site: stage, sky and terrain settings; named positions, each with a location and a
 * pan and tilt angle per axis; groups that list positions by name; and a tree of scene objects.
 * Site owns flat lists of Position and PositionGroup objects, found by case-sensitive name or by
 * index. ObjectHierarchyTree keeps ObjectHierarchyNode objects under a fixed root and finds them
 * by case-insensitive name with recursive depth-first walks. Every name search stops at the first
 * match, so duplicate names are accepted, but only the first is reachable by name. Each node
 * carries two VectorialBase values, each an origin plus three axis vectors.
 */
using System;
using BrilaTix;
using BrilaTix.Sites;

namespace BrilaTix.Sites
{
    /// <summary>
    /// A named point with a position and a pan and tilt value for each of the X, Y and Z axes, all
    /// starting at 0.
    /// </summary>
    public class Position
    {
        // Data
        string name;
        double posX;
        double posY;
        double posZ;
        double panX;
        double tiltX;
        double panY;
        double tiltY;
        double panZ;
        double tiltZ;

        public Position()
        {
            name = "";
            posZ = 0;
            posY = 0;
            posX = 0;
            tiltX = 0;
            panX = 0;
            tiltY = 0;
            panY = 0;
            tiltZ = 0;
            panZ = 0;
        }

        // Properties
        public string Name 
        {
            get
            {
                return name;
            }
            set
            {
                // String.Copy throws ArgumentNullException on null, so Name can never be set to
                // null.
                name = String.Copy(value);
            }
        }
        public double X 
        {
            get
            {
                return posX;
            }
            set
            {
                posX = value;
            }
        }
        public double Y 
        {
            get
            {
                return posY;
            }
            set
            {
                posY = value;
            }
        }
        public double Z 
        {
            get
            {
                return posZ;
            }
            set
            {
                posZ = value;
            }
        }
        public double PanX 
        {
            get
            {
                return panX;
            }
            set
            {
                panX = value;
            }
        }
        public double PanY 
        {
            get
            {
                return panY;
            }
            set
            {
                panY = value;
            }
        }
        public double PanZ 
        {
            get
            {
                return panZ;
            }
            set
            {
                panZ = value;
            }
        }
        public double TiltX 
        {
            get
            {
                return tiltX;
            }
            set
            {
                tiltX = value;
            }
        }
        public double TiltY 
        {
            get
            {
                return tiltY;
            }
            set
            {
                tiltY = value;
            }
        }
        public double TiltZ 
        {
            get
            {
                return tiltZ;
            }
            set
            {
                tiltZ = value;
            }
        }
    }

    public class PositionGroup
    {
        // Data
        string name;
        /// <summary>
        /// Holds position names as plain strings, not Position objects, so renaming or removing a
        /// Position in a Site leaves this list unchanged.
        /// </summary>
        System.Collections.ArrayList positionNames;

        public PositionGroup()
        {
            name = "";
            positionNames = new System.Collections.ArrayList();
        }

        // Properties
        public string Name 
        {
            get
            {
                return name;
            }
            set
            {
                name = String.Copy(value);
            }
        }

        [System.Runtime.CompilerServices.IndexerName("PositionName")]
        public string this[int index]
        {
            get
            {
                // An out-of-range index returns an empty string instead of throwing, whereas
                // RemovePosition(int) does not check its index.
                if ((index>=0) && (index<positionNames.Count)) {
                    return positionNames[index] as string;
                } else {
                    return "";
                }
            }
        }

        public int PositionCount
        {
            get
            {
                return positionNames.Count;
            }
        }

        public void AddPosition(string posName)
        {
            positionNames.Add(posName);
        }
        public void RemovePosition(int index)
        {
            positionNames.RemoveAt(index);
        }
        public void RemovePosition(string posName)
        {
            int i;
            for (i=0 ; i<positionNames.Count ; i++) {
                // Removes only the first case-sensitive match; an unknown name is ignored.
                if (String.Compare(positionNames[i] as string, posName)==0) {
                    positionNames.RemoveAt(i);
                    break;
                }
            }
        }
        public void ClearPositions()
        {
            positionNames.Clear();
        }

    }


    /// <summary>
    /// An origin O and three axis vectors X, Y and Z, each given as x, y, z components. A new base
    /// has its origin at zero and unit axes along x, y and z.
    /// </summary>
    public class VectorialBase
    {
        public double O_x, O_y, O_z;
        public double X_x, X_y, X_z;
        public double Y_x, Y_y, Y_z;
        public double Z_x, Z_y, Z_z;

        public VectorialBase()
        {
            X_x = 1;
            Y_y = 1;
            Z_z = 1;
        }
    }

    public class ObjectHierarchyNode
    {
        public string nodeName;
        public string objectName;
        public string sourceFilename;    // May be empty
        public VectorialBase vectorialBase;
        public VectorialBase originalVectorialBase;
        /// <summary>
        /// The constructor leaves this false; AddNode_P and the tree constructor set it to true.
        /// </summary>
        public bool isVisible;
        /// <summary>
        /// Only the root gets a type in this file (1). Nodes added through AddNode keep the default
        /// 0.
        /// </summary>
        public int nodeType;
        public System.Collections.ArrayList childArray;

        public ObjectHierarchyNode()
        {
            nodeName = "";
            objectName = "";
            sourceFilename = "";
            vectorialBase = new VectorialBase();
            originalVectorialBase = new VectorialBase();
            childArray = new System.Collections.ArrayList();
        }
    }

    public class ObjectHierarchyTree
    {
        ObjectHierarchyNode root;

        /// <summary>
        /// Preorder walk: the current node is tested first, then each child subtree in order. The
        /// new child goes under the first node whose nodeName equals father, ignoring case, and
        /// uses objectName as both its node name and object name. Returns false when no node
        /// matches, and AddNode drops that result silently.
        /// </summary>
        private bool AddNode_P(ObjectHierarchyNode scan, string father, string objectName)
        {
            if (scan!=null) {
                if (System.String.Compare(scan.nodeName, father, true)==0) {
                    ObjectHierarchyNode child = new ObjectHierarchyNode();
                    child.nodeName = objectName;
                    child.objectName = objectName;
                    child.isVisible = true;

                    scan.childArray.Add(child);

                    return true;
                }
                int i;
                for (i=0 ; i<scan.childArray.Count ; i++) {
                    ObjectHierarchyNode child = scan.childArray[i] as ObjectHierarchyNode;
                    if (AddNode_P(child, father, objectName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only children, never scan itself, so the root can't be deleted. Each node's
        /// direct children are checked before any deeper level, and removing a node takes its whole
        /// subtree with it.
        /// </summary>
        private bool DeleteNode_P(ObjectHierarchyNode scan, string objectName)
        {
            if (scan!=null) {
                int i;

                for (i=0 ; i<scan.childArray.Count ; i++) {
                    if (System.String.Compare((scan.childArray[i] as ObjectHierarchyNode).nodeName, objectName, true)==0) {
                        scan.childArray.RemoveAt(i);
                        return true;
                    }
                }

                for (i=0 ; i<scan.childArray.Count ; i++) {
                    ObjectHierarchyNode child = scan.childArray[i] as ObjectHierarchyNode;
                    if (DeleteNode_P(child, objectName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Preorder, case-insensitive search, so the name root returns the root itself. Returns
        /// null when nothing matches.
        /// </summary>
        private ObjectHierarchyNode GetNode_P(ObjectHierarchyNode scan, string objectName)
        {
            if (scan!=null) {
                if (System.String.Compare(scan.nodeName, objectName, true)==0) {
                    return scan;
                }

                int i;
                for (i=0 ; i<scan.childArray.Count ; i++) {
                    ObjectHierarchyNode newNode = GetNode_P(scan.childArray[i] as ObjectHierarchyNode, objectName);
                    if (newNode!=null) {
                        return newNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the node holding a direct child with the given name. Asking for the root, which
        /// no node holds, returns null.
        /// </summary>
        private ObjectHierarchyNode GetFatherNode_P(ObjectHierarchyNode scan, string objectName)
        {
            if (scan!=null) {
                int i;

                for (i=0 ; i<scan.childArray.Count ; i++) {
                    if (System.String.Compare((scan.childArray[i] as ObjectHierarchyNode).nodeName, objectName, true)==0) {
                        return scan;
                    }
                }

                for (i=0 ; i<scan.childArray.Count ; i++) {
                    ObjectHierarchyNode newNode = GetFatherNode_P(scan.childArray[i] as ObjectHierarchyNode, objectName);
                    if (newNode!=null) {
                        return newNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Counts scan and all its descendants. For example, a root with two children, one of which
        /// has a child of its own, gives 1 + 1 + (1 + 1) = 4.
        /// </summary>
        private int GetNodeCount_P(ObjectHierarchyNode scan)
        {
            if (scan!=null) {
                int nodeCount = 0;

                for (int i=0 ; i<scan.childArray.Count ; i++) {
                    nodeCount += GetNodeCount_P(scan.childArray[i] as ObjectHierarchyNode);
                }

                return nodeCount+1;
            }

            return 0;
        }

        /// <summary>
        /// Appends nodes to the caller's list in preorder, each node before its children.
        /// </summary>
        private void GetHierarchyList_P(ObjectHierarchyNode scan, System.Collections.ArrayList list)
        {
            if (scan != null) {
                list.Add(scan);
                for (int i=0 ; i<scan.childArray.Count ; i++) {
                    GetHierarchyList_P(scan.childArray[i] as ObjectHierarchyNode, list);
                }
            }
        }

        public ObjectHierarchyTree()
        {
            // The root always exists and is named root, so AddNode("root", name) adds a top-level
            // object and GetNodeCount is always at least 1.
            root = new ObjectHierarchyNode();
            root.nodeName = "root";
            root.nodeType = 1;     // Root
            root.objectName = "";
            root.isVisible = true;
        }

        public void AddNode(string father, string objectName)
        {
            AddNode_P(root, father, objectName);
        }

        public void DeleteNode(string objectName)
        {
            DeleteNode_P(root, objectName);
        }

        public ObjectHierarchyNode GetNode(string objectName)
        {
            return GetNode_P(root, objectName);
        }

        public ObjectHierarchyNode GetFatherNode(string objectName)
        {
            return GetFatherNode_P(root, objectName);
        }

        public ObjectHierarchyNode GetRoot()
        {
            return root;
        }

        public System.Collections.ArrayList GetHierarchyList()
        {
            System.Collections.ArrayList array = new System.Collections.ArrayList();

            GetHierarchyList_P(root, array);
            return array;
        }

        public int GetNodeCount()
        {
            return GetNodeCount_P(root);
        }
    }


    /// <summary>
    /// Plain data holder with public fields. The constructor creates only the lists and the tree,
    /// so numeric fields start at 0 and string fields at null.
    /// </summary>
    public class Site
    {
        // Data
        public string Name;
        public string StageFilename;
        public double PositionX;
        public double PositionY;
        public double PositionZ;
        public double DimensionX;
        public double DimensionY;
        public double DimensionZ;
        public double StageSize;
        public double SquareSize;
        public double StagePanAngle;
        public double StageTiltAngle;
        public string SkyFilename;
        public string TerrainFilename;
        public int TerrainUTile;
        public int TerrainVTile;
        public System.Collections.ArrayList PositionArray;
        public System.Collections.ArrayList GroupArray;

        public ObjectHierarchyTree HierarchyTree;

        public Site()
        {
            PositionArray = new System.Collections.ArrayList();
            GroupArray = new System.Collections.ArrayList();
            HierarchyTree = new ObjectHierarchyTree();
        }

        // Access
        public Position get_Position(string str)
        {
            // Case-sensitive, first match; returns null when no position has the name.
            // get_Position(int), by contrast, throws on a bad index.
            int i;

            for (i=0 ; i<PositionArray.Count ; i++) {
                if (String.Compare((PositionArray[i] as Position).Name, str)==0) {
                    return PositionArray[i] as Position;
                }
            }
            return null;
        }
        public Position get_Position(int index)
        {
            return PositionArray[index] as Position;
        }
        /// <summary>
        /// Both group indexers share the IndexerName Group, as C# requires for overloaded indexers.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Group")]
        public PositionGroup this[string str]
        {
            get
            {
                int i;
                for (i=0 ; i<GroupArray.Count ; i++) {
                    if (String.Compare((GroupArray[i] as PositionGroup).Name, str)==0) {
                        return GroupArray[i] as PositionGroup;
                    }
                }
                return null;
            }
        }
        [System.Runtime.CompilerServices.IndexerName("Group")]
        public PositionGroup this[int index]
        {
            get
            {
                return GroupArray[index] as PositionGroup;
            }
        }
        public int PositionCount
        {
            get
            {
                return PositionArray.Count;
            }
        }
        public int GroupCount
        {
            get
            {
                return GroupArray.Count;
            }
        }
        /// <summary>
        /// There is no duplicate check; a second position with the same name can be reached only by
        /// index.
        /// </summary>
        public void AddPosition(string str)
        {
            Position pos = new Position();
            // Assignment goes through Position.Name, which uses String.Copy, so a null name throws
            // before anything is added.
            pos.Name = str;
            PositionArray.Add(pos);
        }
        public void RemovePosition(int index)
        {
            PositionArray.RemoveAt(index);
        }
        public void RemovePosition(string str)
        {
            int i;
            for (i=0 ; i<PositionArray.Count ; i++) {
                if (String.Compare((PositionArray[i] as Position).Name, str)==0) {
                    PositionArray.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Clears positions only; groups keep listing the old names.
        /// </summary>
        public void ClearPositions()
        {
            PositionArray.Clear();
        }
        public void AddGroup(string str)
        {
            PositionGroup group = new PositionGroup();
            // PositionGroup.Name also uses String.Copy, so a null name throws before the group is
            // added.
            group.Name = str;
            GroupArray.Add(group);
        }
        public void RemoveGroup(int index)
        {
            GroupArray.RemoveAt(index);
        }
        public void RemoveGroup(string str)
        {
            int i;
            for (i=0 ; i<GroupArray.Count ; i++) {
                if (String.Compare((GroupArray[i] as PositionGroup).Name, str)==0) {
                    GroupArray.RemoveAt(i);
                    break;
                }
            }
        }
        public void ClearGroups()
        {
            GroupArray.Clear();
        }

        /// <summary>
        /// Returns the same instance held in the public HierarchyTree field, so changes made
        /// through either one are shared.
        /// </summary>
        public ObjectHierarchyTree GetHierarchyTree()
        {
            return HierarchyTree;
        }
    }
}
