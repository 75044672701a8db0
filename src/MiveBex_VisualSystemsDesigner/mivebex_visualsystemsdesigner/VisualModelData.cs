/*
 * These classes hold the data behind a visual design session: named models with stage settings,
 * named positions and groups of names, an object hierarchy tree, and the window and toolbar layout
 * of the editor. Every collection wraps a private List and finds entries by linear search on their
 * Name. Clone methods build independent copies, and Copy methods clear the target and then fill it
 * with clones. VisualModel converts its hierarchy to and from a site's object tree reached through
 * a raw pointer. The layout classes read and write themselves as XML attributes, and VisualLayout
 * reads and writes whole files.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using MiveBex_Fireworks.Positions;
using MiveBex_Fireworks.Common;

namespace BrilaTix.VisualCreator
{
    /// <summary>
    /// Ordered list of VisualModelPosition entries that can be reached by index or by name; the
    /// IndexerName attribute makes other .NET languages see the indexer as "Positions" rather than
    /// "Item".
    /// </summary>
    public class VisualModelPositionCollection
    {
        #region "Fields"

        /// <summary>
        /// Created in the constructor and never replaced, so it is never null; insertion order is
        /// kept and used by the index-based members.
        /// </summary>
        private List<VisualModelPosition> positions;

        #endregion

        #region "Methods"

        public VisualModelPositionCollection()
        {
            positions = new List<VisualModelPosition>();
        }

        public int PositionCount
        {
            get
            {
                return positions.Count;
            }
        }

        // Indexers

        [IndexerName("Positions")]
        public VisualModelPosition this[string name]
        {
            get
            {
                // Names are compared with case-sensitive ordinal string equality; the first match
                // wins, and null is returned when nothing matches, so callers must check before
                // use.
                for (int cnt = 0; cnt < positions.Count; cnt++)
                {
                    if (positions[cnt].Name.Equals(name))
                    {
                        return (positions[cnt]);
                    }
                }

                return (null);
            }
        }

        /// <summary>
        /// Passes straight to List indexing, so an index outside 0 to PositionCount-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [IndexerName("Positions")]
        public VisualModelPosition this[int idx]
        {
            get
            {
                return(positions[idx]);
            }
        }

        /// <summary>
        /// Stores the given instance itself and does not check names, so two positions can share a
        /// name; name lookup and RemovePosition then only ever reach the earlier one.
        /// </summary>
        public void AddPosition(VisualModelPosition pos)
        {
            positions.Add(pos);
        }

        /// <summary>
        /// Creates an empty position, names it, appends it and returns it so the caller can fill in
        /// the rest of its fields.
        /// </summary>
        public VisualModelPosition AddPosition(string name)
        {
            VisualModelPosition pos = new VisualModelPosition();

            pos.Name = name;
            positions.Add(pos);
            return (pos);
        }

        public void RemovePositionAt(int idx)
        {
            positions.RemoveAt(idx);
        }

        public void RemovePosition(string name)
        {
             // Only the first position with a matching name is removed; if none matches, nothing
             // changes and no error is raised.
             for (int cnt = 0; cnt < positions.Count; cnt++)
            {
                if (positions[cnt].Name.Equals(name))
                {
                    positions.RemoveAt(cnt);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds a new collection holding the ClonePosition result of each entry in the same
        /// order, so adding to or removing from either collection does not affect the other.
        /// </summary>
        public VisualModelPositionCollection ClonePositionCollection()
        {
            VisualModelPositionCollection coll = new VisualModelPositionCollection();
            VisualModelPosition pos;

            for ( int cnt = 0; cnt < positions.Count; cnt++)
            {
                pos = positions[cnt].ClonePosition();
                coll.positions.Add(pos);
            }

            return (coll);
        }

        /// <summary>
        /// Clears this list first, then appends the ClonePosition result of each source entry, so
        /// afterwards this collection mirrors the source in content and order.
        /// </summary>
        public void CopyPositionCollection(VisualModelPositionCollection collection)
        {
            positions.Clear();

            for (int cnt = 0; cnt < collection.positions.Count; cnt++)
            {
                VisualModelPosition pos = collection.positions[cnt];
                positions.Add(pos.ClonePosition());
            }
        }

        #endregion
    }

    /// <summary>
    /// Named group that stores entity names as plain strings rather than object references, so
    /// renaming or removing an entity elsewhere does not update the group.
    /// </summary>
    public class VisualModelGroup
    {
        // Constructors
        public VisualModelGroup()
        {
            // The name field stays null until Name is set; the group collection's name lookups
            // call Equals on it.
            entityNames = new List<string>();
        }

        public string Name
        {
            get
            {
                return (name);
            }

            set
            {
                name = value;
            }
        }

        // Indexers

        [IndexerName("EntityNames")]
        public string this[int idx]
        {
            get
            {
                return (entityNames[idx]);
            }
        }

        public int EntityCount
        {
            get
            {
                return (entityNames.Count);
            }
        }

        /// <summary>
        /// Duplicates are allowed; adding "A" twice gives EntityCount 2.
        /// </summary>
        public void AddEntityName(string str)
        {
            entityNames.Add(str);
        }

        public void RemoveEntityName(string str)
        {
             // Removes only the first equal string, so after adding "A" twice one call leaves one
             // "A"; an unknown name is ignored.
             for (int cnt = 0; cnt < entityNames.Count; cnt++)
            {
                if (entityNames[cnt].Equals(str))
                {
                    entityNames.RemoveAt(cnt);
                    break;
                }
            }
        }

        public void Clear()
        {
            entityNames.Clear();
        }

        /// <summary>
        /// Copies the name and each entity string into a new list, so the clone shares no list with
        /// this group and later edits to either stay separate.
        /// </summary>
        public VisualModelGroup CloneGroup()
        {
            VisualModelGroup group = new VisualModelGroup();

            group.name = name;

            for (int cnt = 0; cnt < entityNames.Count; cnt++)
            {
                group.entityNames.Add( entityNames[cnt] );
            }

            return (group);
        }

        // Fields
        private string name;
        private List<string> entityNames;
    }

    /// <summary>
    /// Ordered list of VisualModelGroup entries, reached by index or by name, with the same lookup,
    /// removal and cloning rules as the position collection.
    /// </summary>
    public class VisualModelGroupCollection
    {
        public VisualModelGroupCollection()
        {
            groups = new List<VisualModelGroup>();
        }

        public int GroupCount
        {
            get
            {
                return (groups.Count);
            }
        }

        // Indexers

        [IndexerName("Groups")]
        public VisualModelGroup this[string name]
        {
            get
            {
                // Linear search with case-sensitive equality; the first group with the name is
                // returned, or null when none matches.
                for (int cnt = 0; cnt < groups.Count; cnt++)
                {
                    if (groups[cnt].Name.Equals(name))
                    {
                        return (groups[cnt]);
                    }
                }

                return (null);
            }
        }

        [IndexerName("Groups")]
        public VisualModelGroup this[int idx]
        {
            get
            {
                return (groups[idx]);
            }
        }

        public void AddGroup(VisualModelGroup grp)
        {
            groups.Add(grp);
        }

        /// <summary>
        /// Creates a group with an empty entity list, appends it and returns it so the caller can
        /// add entity names.
        /// </summary>
        public VisualModelGroup AddGroup(string name)
        {
            VisualModelGroup grp = new VisualModelGroup();

            grp.Name = name;
            groups.Add(grp);
            return (grp);
        }

        public void RemoveGroupAt(int idx)
        {
            groups.RemoveAt(idx);
        }

        public void RemoveGroup(string name)
        {
            // Removes at most one group, the first whose name matches; no match leaves the list
            // unchanged.
            for (int cnt = 0; cnt < groups.Count; cnt++)
            {
                if (groups[cnt].Name.Equals(name))
                {
                    groups.RemoveAt(cnt);
                    break;
                }
            }
        }

        /// <summary>
        /// Each group goes through CloneGroup, so the new collection holds its own groups and
        /// entity lists in the same order.
        /// </summary>
        public VisualModelGroupCollection CloneGroupCollection()
        {
            VisualModelGroupCollection coll = new VisualModelGroupCollection();

            for ( int cnt = 0; cnt < groups.Count; cnt++)
            {
                VisualModelGroup group = groups[cnt].CloneGroup();
                coll.groups.Add(group);
            }

            return (coll);
        }

        /// <summary>
        /// The target is cleared before filling, so any groups it held before the call are dropped
        /// rather than merged.
        /// </summary>
        public void CopyGroupCollection(VisualModelGroupCollection collection)
        {
            groups.Clear();

            for (int cnt = 0; cnt < collection.groups.Count; cnt++)
            {
                VisualModelGroup grp = collection.groups[cnt];
                groups.Add(grp.CloneGroup());
            }
        }

        // Fields
        private List<VisualModelGroup> groups;
    }

    public partial class VisualModel
    {
        // Constructors
        public VisualModel()
        {
            // The constructor only creates the three containers; the string settings stay null and
            // TileU, TileV and StageSize stay 0 until set. VisualModelCollection.AddModel(string)
            // fills in empty strings, tiles of 1 and a size of 100.
            positions = new VisualModelPositionCollection();
            positionGroups = new VisualModelGroupCollection();
            hierarchyTree = new VisualModelHierarchyTree();
        }

        // Properties
        public string Name
        {
            get
            {
                return (name);
            }

            set
            {
                name = value;
            }
        }

        public string StageFilename
        {
            get
            {
                return (stageFilename);
            }

            set
            {
                stageFilename = value;
            }
        }

        public string SkyFilename
        {
            get
            {
                return (skyFilename);
            }

            set
            {
                skyFilename = value;
            }
        }

        public string TerrainFilename
        {
            get
            {
                return (terrainFilename);
            }

            set
            {
                terrainFilename = value;
            }
        }

        public int TileU
        {
            get
            {
                return (tileU);
            }

            set
            {
                tileU = value;
            }
        }

        public int TileV
        {
            get
            {
                return (tileV);
            }

            set
            {
                tileV = value;
            }
        }

        public float StageSize
        {
            get
            {
                return (stageSize);
            }

            set
            {
                stageSize = value;
            }
        }

        /// <summary>
        /// Returns the model's own collection rather than a copy, so changes made through it change
        /// the model directly.
        /// </summary>
        public VisualModelPositionCollection PositionCollection
        {
            get
            {
                return (positions);
            }
        }

        public VisualModelGroupCollection PositionGroupCollection
        {
            get
            {
                return (positionGroups);
            }
        }

        public VisualModelHierarchyTree HierarchyTree
        {
            get
            {
                return( hierarchyTree );
            }
        }

        // Methods
        public unsafe void ConvertVisualTreeToSiteTree(void* site)
        {
            // The void pointer is cast to Site* and passed to SiteInterop.FromPointer, which must
            // be given a pointer to a Site; the whole visual tree below the root then replaces the
            // site's tree.
            ConvertVisualTreeToSiteTree_P( SiteInterop.FromPointer((Site*)site), hierarchyTree.Root );
        }

        public unsafe void ConvertSiteTreeToVisualTree(void* site, String basePath)
        {
            // Rebuilds the visual tree from the site's tree; basePath is put in front of every
            // non-empty source filename read from the site.
            ConvertSiteTreeToVisualTree_P( SiteInterop.FromPointer((Site*)site), hierarchyTree.Root, basePath );
        }

        /// <summary>
        /// Copies the scalar settings directly, clones positions and groups through their own clone
        /// methods, and rebuilds the hierarchy node by node into the root of the new model's tree.
        /// </summary>
        public VisualModel CloneModel()
        {
            VisualModel model = new VisualModel();

            model.name = name;
            model.stageFilename = stageFilename;
            model.skyFilename = skyFilename;
            model.terrainFilename = terrainFilename;
            model.tileU = tileU;
            model.tileV = tileV;
            model.stageSize = stageSize;
            model.positions = positions.ClonePositionCollection();
            model.positionGroups = positionGroups.CloneGroupCollection();
            // The new model's constructor has already created its tree, so CloneHierarchyNode only
            // fills the existing root and adds new children below it.
            CloneHierarchyNode(hierarchyTree.Root, model.hierarchyTree.Root);

            return (model);
        }

        /// <summary>
        /// Recursive deep copy: each vector is rebuilt through the VisualVector copy constructor so
        /// no vector instance is shared, and children are created and attached before they are
        /// filled, which keeps their order.
        /// </summary>
        private void CloneHierarchyNode(VisualModelHierarchyNode source, VisualModelHierarchyNode dest)
        {
            dest.Name = source.Name;
            dest.ObjectFilename = source.ObjectFilename;
            dest.BaseOrigin = new VisualVector(source.BaseOrigin);
            dest.BaseX = new VisualVector(source.BaseX);
            dest.BaseY = new VisualVector(source.BaseY);
            dest.BaseZ = new VisualVector(source.BaseZ);
            dest.Type = source.Type;
            dest.IsVisible = source.IsVisible;

            // Recursion depth equals the depth of the tree, so one call is made per node in the
            // source subtree.
            for (int cnt = 0; cnt < source.ChildNodes.Count; cnt++)
            {
                VisualModelHierarchyNode child = new VisualModelHierarchyNode();
                dest.ChildNodes.Add(child);
                CloneHierarchyNode(source.ChildNodes[cnt], child);
            }
        }

        /// <summary>
        /// The site root's children are cleared first so that the conversion replaces the existing
        /// site tree rather than adding to it. The visual root itself is not copied, only its
        /// descendants.
        /// </summary>
        private void ConvertVisualTreeToSiteTree_P(BrilaTix.Sites.Site site, VisualModelHierarchyNode node)
        {
            BrilaTix.Sites.ObjectHierarchyNode root = site.HierarchyTree.GetRoot();

            root.childArray.Clear();
            ConvertVisualNodeToSiteNode(node, root);
        }

        /// <summary>
        /// Depth-first walk that creates one site node for each visual child and attaches it in
        /// order before recursing into it.
        /// </summary>
        private void ConvertVisualNodeToSiteNode(VisualModelHierarchyNode source, BrilaTix.Sites.ObjectHierarchyNode dest)
        {
            for (int cnt = 0; cnt < source.ChildNodes.Count; cnt++)
            {
                VisualModelHierarchyNode child = source.ChildNodes[cnt];
                BrilaTix.Sites.ObjectHierarchyNode siteNode = new BrilaTix.Sites.ObjectHierarchyNode();

                // The node name and object name both take the visual node's Name.
                siteNode.nodeName = child.Name;
                siteNode.objectName = child.Name;
                // Only the result of General.GetFilename on the stored filename is written;
                // ConvertSiteNodeToVisualNode later puts basePath back in front of it.
                siteNode.sourceFilename = General.GetFilename(child.ObjectFilename);
                // Both the current and the original vectorial base are set from the same node
                // values, so right after conversion they are equal.
                SetVectorialBase(siteNode.vectorialBase, child);
                SetVectorialBase(siteNode.originalVectorialBase, child);
                siteNode.isVisible = child.IsVisible;
                // Container becomes nodeType 2 and every other type becomes 0; reading back turns
                // 0 into Object and any nonzero value into Container, so Object survives a round
                // trip only as 0.
                siteNode.nodeType = (child.Type == VisualModelHierarchyNodeType.Container) ? 2 : 0;

                dest.childArray.Add(siteNode);
                ConvertVisualNodeToSiteNode(child, siteNode);
            }
        }

        /// <summary>
        /// Copies origin and the X, Y and Z axis vectors component by component into the site's
        /// named fields; vb is modified in place and must not be null.
        /// </summary>
        private void SetVectorialBase(BrilaTix.Sites.VectorialBase vb, VisualModelHierarchyNode node)
        {
            vb.O_x = node.BaseOrigin.X;
            vb.O_y = node.BaseOrigin.Y;
            vb.O_z = node.BaseOrigin.Z;
            vb.X_x = node.BaseX.X;
            vb.X_y = node.BaseX.Y;
            vb.X_z = node.BaseX.Z;
            vb.Y_x = node.BaseY.X;
            vb.Y_y = node.BaseY.Y;
            vb.Y_z = node.BaseY.Z;
            vb.Z_x = node.BaseZ.X;
            vb.Z_y = node.BaseZ.Y;
            vb.Z_z = node.BaseZ.Z;
        }

        /// <summary>
        /// The visual node's existing children are removed first, so the site tree replaces them
        /// instead of being merged with them.
        /// </summary>
        private void ConvertSiteTreeToVisualTree_P(BrilaTix.Sites.Site site, VisualModelHierarchyNode node, String basePath)
        {
            node.ChildNodes.Clear();
            ConvertSiteNodeToVisualNode(site.HierarchyTree.GetRoot(), node, basePath);
        }

        /// <summary>
        /// Depth-first walk of the site tree that creates one visual node for each site child in
        /// order, then recurses into it with the same basePath.
        /// </summary>
        private void ConvertSiteNodeToVisualNode(BrilaTix.Sites.ObjectHierarchyNode source, VisualModelHierarchyNode dest, String basePath)
        {
            for (int cnt = 0; cnt < source.childArray.Count; cnt++)
            {
                // Each entry of childArray is treated as an ObjectHierarchyNode through an
                // as-cast.
                BrilaTix.Sites.ObjectHierarchyNode child = source.childArray[cnt] as BrilaTix.Sites.ObjectHierarchyNode;
                BrilaTix.Sites.VectorialBase vb = child.vectorialBase;
                VisualModelHierarchyNode node = new VisualModelHierarchyNode();

                node.Name = child.nodeName;
                // The filename is a plain concatenation with no separator added, so basePath
                // "models/" and "a.obj" give "models/a.obj". With an empty sourceFilename,
                // ObjectFilename is left as the new node set it.
                if (child.sourceFilename.Length > 0)
                {
                    node.ObjectFilename = basePath + child.sourceFilename;
                }
                node.Type = (child.nodeType == 0) ? VisualModelHierarchyNodeType.Object : VisualModelHierarchyNodeType.Container;
                // Each component is cast to float when the VisualVector is built; the site's
                // originalVectorialBase is not read.
                node.BaseOrigin = new VisualVector((float)vb.O_x, (float)vb.O_y, (float)vb.O_z);
                node.BaseX = new VisualVector((float)vb.X_x, (float)vb.X_y, (float)vb.X_z);
                node.BaseY = new VisualVector((float)vb.Y_x, (float)vb.Y_y, (float)vb.Y_z);
                node.BaseZ = new VisualVector((float)vb.Z_x, (float)vb.Z_y, (float)vb.Z_z);
                node.IsVisible = child.isVisible;

                dest.ChildNodes.Add(node);
                ConvertSiteNodeToVisualNode(child, node, basePath);
            }
        }

        // Fields
        private string name;

        private string stageFilename;
        private string skyFilename;
        private string terrainFilename;
        private int tileU;
        private int tileV;
        private float stageSize;

        // Positions
        private VisualModelPositionCollection positions;
        private VisualModelGroupCollection positionGroups;

        // Hierarchy Tree
        private VisualModelHierarchyTree hierarchyTree;
    }

    public partial class VisualModelCollection
    {
        /// <summary>
        /// Holds VisualModel objects in insertion order; lookups by name return the first match.
        /// </summary>
        public VisualModelCollection()
        {
            models = new List<VisualModel>();
        }

        public void AddModel(VisualModel model)
        {
            models.Add(model);
        }

        /// <summary>
        /// Fills in the defaults that the VisualModel constructor leaves unset: empty filenames, a
        /// 1 by 1 tile count and a stage size of 100.
        /// </summary>
        public VisualModel AddModel(string name)
        {
            VisualModel model = new VisualModel();

            model.Name = name;
            model.SkyFilename = "";
            model.TerrainFilename = "";
            model.TileU = 1;
            model.TileV = 1;
            model.StageFilename = "";
            model.StageSize = 100.0f;

            models.Add(model);
            return (model);
        }

        public void RemoveModelAt(int idx)
        {
            models.RemoveAt(idx);
        }

        /// <summary>
        /// Returns the position of the first model whose name matches exactly, or -1 when none
        /// does, so callers can tell that a name is missing without catching an exception.
        /// </summary>
        public int GetModelIndex(string name)
        {
            for (int cnt = 0; cnt < models.Count; cnt++)
            {
                if (models[cnt].Name.Equals(name))
                {
                    return (cnt);
                }
            }

            return (-1);
        }

        public void Clear()
        {
            models.Clear();
        }

        /// <summary>
        /// Collects every model's name and hands off to the overload that takes names, so this
        /// exports the whole collection in order.
        /// </summary>
        public void ExportModels(string filename)
        {
            string[] names = new string[models.Count];

            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                names[cnt] = models[cnt].Name;
            }
            ExportModels(filename, names);
        }

        /// <summary>
        /// Builds a new project, adds a clone of each named model to its environment and saves the
        /// project to filename.
        /// </summary>
        public void ExportModels(string filename, string[] names)
        {
            VisualCreatorProject project = new VisualCreatorProject();

            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                // Names without a matching model give null and are skipped without error. If two
                // models share a name, the lookup always returns the first, so that model is added
                // once for each time the name appears.
                VisualModel model = this[names[cnt]];

                if (model != null)
                {
                    // Clones are added so that the project does not share model objects with this
                    // collection.
                    project.Environment.AddModel(model.CloneModel());
                }
            }
            project.Save(filename);
        }

        public int ModelCount
        {
            get
            {
                return (models.Count);
            }
        }

        // Indexers

        [IndexerName("Models")]
        public VisualModel this[string name]
        {
            get
            {
                for (int cnt = 0; cnt < models.Count; cnt++)
                {
                    if (models[cnt].Name.Equals(name))
                    {
                        return (models[cnt]);
                    }
                }

                return (null);
            }
        }

        [IndexerName("Models")]
        public VisualModel this[int idx]
        {
            get
            {
                return (models[idx]);
            }
        }

        /// <summary>
        /// Returns baseName if it is free; otherwise it tries "baseName 1", "baseName 2" and so on.
        /// With "Model" and "Model 1" taken, the loop ends on "Model 2".
        /// </summary>
        public string GetUniqueModelName(string baseName)
        {
            string lookupName = baseName;
            int idx = 0;

            if (this[baseName] != null)
            {
                do
                {
                    idx++;
                    // A space separates the base from the counter, which starts at 1; each try
                    // repeats a linear name search, so cost grows with both collision count and
                    // collection size.
                    lookupName = baseName + " " + idx;
                } while (this[lookupName] != null);
            }

            return (lookupName);
        }

        /// <summary>
        /// Clones each model with CloneModel, so the copy shares no positions, groups or hierarchy
        /// nodes with this collection.
        /// </summary>
        public VisualModelCollection CloneModelCollection()
        {
            VisualModelCollection coll = new VisualModelCollection();

            for (int cnt = 0; cnt < models.Count; cnt++)
            {
                coll.models.Add(models[cnt].CloneModel());
            }
            return (coll);
        }

        /// <summary>
        /// Clears this collection and then fills it with clones of the source models, replacing its
        /// previous models.
        /// </summary>
        public void CopyModelCollection(VisualModelCollection collection)
        {
            models.Clear();

            for (int cnt = 0; cnt < collection.models.Count; cnt++)
            {
                models.Add( collection.models[cnt].CloneModel() );
            }
        }

        private List<VisualModel> models;
    };

    /// <summary>
    /// Toolbar placement record that goes to and from one XML element with integer attributes.
    /// </summary>
    public class VisualToolbarLayout
    {
        public VisualToolbarLayout(string _name)
        {
            height = 0;
            width = 0;
            y = 0;
            x = 0;
            // visible is not set here, so a new toolbar starts hidden (0) until Visible is set or
            // a "visible" attribute is read.
            dockPosition = VisualToolbarDockPosition.None;
            name = _name;
        }

        public string Name
        {
            get
            {
                return (name);
            }

            set
            {
                name = value;
            }
        }

        public int X
        {
            get
            {
                return (x);
            }

            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return (y);
            }

            set
            {
                y = value;
            }
        }

        public int Width
        {
            get
            {
                return (width);
            }

            set
            {
                width = value;
            }
        }

        public int Height
        {
            get
            {
                return (height);
            }

            set
            {
                height = value;
            }
        }

        /// <summary>
        /// Stored as an int so that only 0 and 1 are kept; the getter treats any nonzero value as
        /// visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (visible != 0);
            }

            set
            {
                visible = value ? 1 : 0;
            }
        }

        public VisualToolbarDockPosition DockPosition
        {
            get
            {
                return (dockPosition);
            }

            set
            {
                dockPosition = value;
            }
        }

        /// <summary>
        /// Each attribute is optional; a missing one keeps the current field value, which for a
        /// layout built by VisualLayout.LoadFromXML is an empty name and zeros.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement node)
        {
            System.Xml.XmlAttribute attr = node.Attributes["name"];
            if (attr != null)
            {
                name = attr.Value;
            }

            attr = node.Attributes["x"];
            if(attr != null)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
                // on values outside the Int32 range, and either stops the load part way through.
                x = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["y"];
            if(attr != null)
            {
                y = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["width"];
            if(attr != null)
            {
                width = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["height"];
            if(attr != null)
            {
                height = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["visible"];
            if(attr != null)
            {
                // Only the value 1 makes the toolbar visible; "0", "2" or "-1" all read as hidden.
                visible = (Convert.ToInt32(attr.Value) == 1) ? 1 : 0;
            }
            attr = node.Attributes["dockPosition"];
            if (attr != null)
            {
                // The integer is cast straight to the enum, matching SaveToXML, which writes the
                // enum's underlying integer value.
                dockPosition = (VisualToolbarDockPosition)(Convert.ToInt32(attr.Value));
            }

        } //end LoadFromXML

        /// <summary>
        /// Creates a "Toolbar" element with the same attribute names LoadFromXML reads; the element
        /// is not attached, and the caller must append it to the document.
        /// </summary>
        public System.Xml.XmlElement SaveToXML(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement node = doc.CreateElement("Toolbar");

            System.Xml.XmlAttribute attr = doc.CreateAttribute("name");
            attr.Value = name;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("x");
            attr.Value = x.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("y");
            attr.Value = y.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("width");
            attr.Value = width.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("height");
            attr.Value = height.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("visible");
            // Written as "1" or "0" so that LoadFromXML, which treats only 1 as visible, reads
            // back the same state.
            attr.Value = visible != 0 ? "1" : "0";
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("dockPosition");
            attr.Value = ((int)dockPosition).ToString();
            node.Attributes.Append(attr);

            return node;
        }//end SaveToXML
        private string name;
        private int x;
        private int y;
        private int width;
        private int height;
        private int visible;
        private VisualToolbarDockPosition dockPosition;
    }

    /// <summary>
    /// Editor window placement record with the same XML round trip as the toolbar layout, plus a
    /// maximized flag instead of a dock position.
    /// </summary>
    public class VisualWindowLayout
    {
        /// <summary>
        /// maximized is not set here and so starts false.
        /// </summary>
        public VisualWindowLayout(string _name)
        {
            height = 0;
            width = 0;
            y = 0;
            x = 0;
            visible = false;
            name = _name;
        }

        public string Name
        {
            get
            {
                return (name);
            }

            set
            {
                name = value;
            }
        }

        public int X
        {
            get
            {
                return (x);
            }

            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return (y);
            }

            set
            {
                y = value;
            }
        }

        public int Width
        {
            get
            {
                return (width);
            }

            set
            {
                width = value;
            }
        }

        public int Height
        {
            get
            {
                return (height);
            }

            set
            {
                height = value;
            }
        }

        public bool Visible
        {
            get
            {
                return (visible);
            }

            set
            {
                visible = value;
            }
        }

        public bool Maximized
        {
            get
            {
                return (maximized);
            }

            set
            {
                maximized = value;
            }
        }

        /// <summary>
        /// Missing attributes leave the current values; numeric text goes through Convert.ToInt32,
        /// so malformed text throws.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement node)
        {
            System.Xml.XmlAttribute attr = node.Attributes["name"];
            if (attr != null)
            {
                name = attr.Value;
            }

            attr = node.Attributes["x"];
            if (attr != null)
            {
                x = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["y"];
            if (attr != null)
            {
                y = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["width"];
            if (attr != null)
            {
                width = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["height"];
            if (attr != null)
            {
                height = Convert.ToInt32(attr.Value);
            }
            attr = node.Attributes["visible"];
            if (attr != null)
            {
                // visible and maximized are true only for the value 1; any other integer gives
                // false.
                visible = Convert.ToInt32(attr.Value) == 1;
            }
            attr = node.Attributes["maximized"];
            if (attr != null)
            {
                maximized = Convert.ToInt32(attr.Value) == 1;
            }

        }//end LoadFromXML

        /// <summary>
        /// Produces a detached "Window" element whose attributes match those read by LoadFromXML.
        /// </summary>
        public System.Xml.XmlElement SaveToXML(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement node = doc.CreateElement("Window");

            System.Xml.XmlAttribute attr = doc.CreateAttribute("name");
            attr.Value = name;
            node.Attributes.Append(attr);
            attr = doc.CreateAttribute("x");
            attr.Value = x.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("y");
            attr.Value = y.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("width");
            attr.Value = width.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("height");
            attr.Value = height.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("visible");
            attr.Value = visible ? "1" : "0";
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("maximized");
            attr.Value = maximized ? "1" : "0";
            node.Attributes.Append(attr);

            return node;
        }//end SaveToXML

        private string name;
        private int x;
        private int y;
        private int width;
        private int height;
        private bool visible;
        private bool maximized;

    }

    /// <summary>
    /// Holds the editor's window and toolbar layouts, seeded with fixed defaults and replaced as a
    /// whole when loaded from XML.
    /// </summary>
    public class VisualLayout
    {
        public VisualLayout()
        {
            windowLayouts = new List<VisualWindowLayout>();
            toolbarLayouts = new List<VisualToolbarLayout>();
            // These default entries exist only until LoadFromXML runs; that method clears both
            // lists, so a layout file that lacks one of these names leaves it absent and name
            // lookups for it return null.
            windowLayouts.Add(new VisualWindowLayout("cueEffectWindowLayout"));
            windowLayouts.Add(new VisualWindowLayout("effectsWindowLayout"));
            windowLayouts.Add(new VisualWindowLayout("modelListWindowLayout"));
            windowLayouts.Add(new VisualWindowLayout("mainWindowLayout"));

            toolbarLayouts.Add(new VisualToolbarLayout("mediaControlsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("windowControlsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("generalToolsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("cameraToolsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("positionToolsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("sceneCutToolsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("modelToolsToolbarLayout"));
            toolbarLayouts.Add(new VisualToolbarLayout("mainMenuToolbarLayout"));
        }

        /// <summary>
        /// Returns the first window layout whose name matches exactly, or null when none does.
        /// </summary>
        [SpecialName]
        public VisualWindowLayout get_WindowLayouts(string name)
        {
            for (int cnt = 0; cnt < windowLayouts.Count; cnt++)
            {
                if (windowLayouts[cnt].Name.Equals(name))
                {
                    return (windowLayouts[cnt]);
                }
            }

            return(null);
        }

        [SpecialName]
        public VisualWindowLayout get_WindowLayouts(int index)
        {
            return (windowLayouts[index]);
        }

        public int WindowLayoutCount
        {
            get
            {
                return (windowLayouts.Count);
            }
        }

        /// <summary>
        /// The toolbar indexer is named "ToolbarLayouts" for other .NET languages; the string form
        /// returns the first exact match or null.
        /// </summary>
        [IndexerName("ToolbarLayouts")]
        public VisualToolbarLayout this[string name]
        {
            get
            {
                for (int cnt = 0; cnt < toolbarLayouts.Count; cnt++)
                {
                    if (toolbarLayouts[cnt].Name.Equals(name))
                    {
                        return (toolbarLayouts[cnt]);
                    }
                }

                return (null);
            }
        }

        [IndexerName("ToolbarLayouts")]
        public VisualToolbarLayout this[int index]
        {
            get
            {
                return (toolbarLayouts[index]);
            }
        }

        public int ToolbarLayoutCount
        {
            get
            {
                return (toolbarLayouts.Count);
            }
        }

        /// <summary>
        /// Reads the direct "Toolbar" and "Window" children of the element; the order of elements
        /// in the file becomes the order of the lists.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement node)
        {
            int cnt;
            System.Xml.XmlNodeList toolList = node.SelectNodes("Toolbar");

            // Clearing here discards the constructor's defaults as well, so after loading, the
            // lists hold only what the XML supplied, which may be nothing.
            toolbarLayouts.Clear();
            for (cnt = 0; cnt < toolList.Count; cnt++)
            {
                VisualToolbarLayout layout = new VisualToolbarLayout("");
                // Each layout starts with an empty name and zeros, so attributes missing from the
                // element keep those values.
                layout.LoadFromXML(toolList[cnt] as System.Xml.XmlElement);
                toolbarLayouts.Add(layout);
            }

            System.Xml.XmlNodeList windList = node.SelectNodes("Window");

            windowLayouts.Clear();
            for (cnt = 0; cnt < windList.Count; cnt++)
            {
                VisualWindowLayout layout = new VisualWindowLayout("");
                layout.LoadFromXML(windList[cnt] as System.Xml.XmlElement);
                windowLayouts.Add(layout);
            }
        }

        /// <summary>
        /// Writes all toolbar elements before all window elements under a single "Layout" element,
        /// which LoadFromXML reads back because it selects each kind by name.
        /// </summary>
        public System.Xml.XmlElement SaveToXML(System.Xml.XmlDocument doc)
        {
            int cnt;
            System.Xml.XmlElement node = doc.CreateElement("Layout");

            for (cnt = 0; cnt < toolbarLayouts.Count; cnt++)
            {
                node.AppendChild(toolbarLayouts[cnt].SaveToXML(doc));
            }

            for (cnt = 0; cnt < windowLayouts.Count; cnt++)
            {
                node.AppendChild(windowLayouts[cnt].SaveToXML(doc));
            }
            return node;
        }

        /// <summary>
        /// The root element is passed on whatever its name, and only its "Toolbar" and "Window"
        /// children are read.
        /// </summary>
        public void LoadFromFile(string filename)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, XmlDocument does not fetch external resources such as DTDs or
            // external entities while parsing.
            doc.XmlResolver = null;
            doc.Load(filename);
            LoadFromXML(doc.DocumentElement);
        }

        /// <summary>
        /// Builds a new document whose only content is the "Layout" element and saves it,
        /// overwriting any existing file at that path.
        /// </summary>
        public void SaveToFile(string filename)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = SaveToXML(doc);
            // The element from SaveToXML is detached, so it must be appended as the root before
            // Save writes anything.
            doc.AppendChild(node);
            doc.Save(filename);
        }

        private List<VisualWindowLayout> windowLayouts;
        private List<VisualToolbarLayout> toolbarLayouts;
    };
}
