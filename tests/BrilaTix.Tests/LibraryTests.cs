/*
 * Checks the BrilaTix data model: the effect library with its user information, custom particles
 * and sub-libraries, the site library with positions and groups, the object hierarchy tree, the
 * particle library with its five kinds of part, and the copy, cue and modifier helpers. Each test
 * builds objects in memory, changes them through public calls and asserts lookups both by name and
 * by index, which also pins down the order each collection keeps. Several tests change a copy and
 * then read the source, to show that Clone and Duplicate give independent objects.
 */
using System.Collections;
using BrilaTix;
using BrilaTix.Particles;
using BrilaTix.Sites;
using Xunit;

namespace BrilaTix.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void EffectLibraryInformationParticlesAndClear()
        {
            EffectLibrary library = new EffectLibrary();
            // Setting a key again replaces its value (Bob over Ann), and a deleted key reads as an
            // empty string, not null.
            library.SetUserInformation("Author", "Ann");
            library.SetUserInformation("Author", "Bob");
            library.SetUserInformation("Site", "Pier");
            library.DeleteUserInformation("Site");
            Assert.Equal("Bob", library.GetUserInformation("Author"));
            Assert.Equal("", library.GetUserInformation("Site"));

            CustomParticle mix = new CustomParticle();
            mix.name = "Mix";
            mix.sprays.Add("Peony");
            library.AddCustomParticle(mix);
            // Clone gives the copy its own sprays list: adding Willow to it leaves Mix with its
            // single spray.
            CustomParticle other = mix.Clone();
            other.name = "Other";
            other.sprays.Add("Willow");
            library.AddCustomParticle(other);
            Assert.Single(mix.sprays);
            Assert.Same(other, library["Other"]);
            Assert.Same(mix, library[0]);
            Assert.Null(library["None"]);
            // Removing Mix by name shifts Other to index 0, and removing index 0 then empties the
            // library.
            library.RemoveCustomParticle("Mix");
            Assert.Same(other, library[0]);
            library.RemoveCustomParticle(0);
            Assert.Equal(0, library.CustomParticleCount);

            CustomParticle target = new CustomParticle();
            target.sprays.Add("Old");
            // CopyCustomParticle replaces the target's sprays rather than appending: Old is gone,
            // and the list equals Other's two sprays, Peony inherited from Mix plus Willow.
            target.CopyCustomParticle(other);
            Assert.Equal("Other", target.name);
            Assert.Equal(new[] { "Peony", "Willow" }, target.sprays.ToArray());

            library.ShellLibrary.AddShell(new Shell());
            library.PatternLibrary.AddPattern("Ring");
            // Clear empties the shell and pattern libraries but keeps the user information, so
            // Author still reads Bob.
            library.Clear();
            Assert.Equal(0, library.ShellLibrary.GetShellCount());
            Assert.Equal(0, library.PatternLibrary.GetPatternCount());
            Assert.Equal("Bob", library.GetUserInformation("Author"));
        }

        [Fact]
        public void SitesPositionsAndGroups()
        {
            SiteLibrary sites = new SiteLibrary();
            sites.AddSite("Harbour");
            sites.AddSite("Park");
            sites.RemoveSite("Harbour");
            Assert.Equal(1, sites.SiteCount);
            Assert.Null(sites["Harbour"]);

            Site site = sites["Park"];
            site.AddPosition("P1");
            site.AddPosition("P2");
            // get_Position hands back the stored position, so setting X through it changes the
            // site; after P1 is removed, P2 is at index 0 with X still 4.
            site.get_Position("P2").X = 4;
            site.RemovePosition("P1");
            Assert.Equal(4, site.get_Position(0).X);
            Assert.Null(site.get_Position("P1"));

            site.AddGroup("Front");
            // A group holds position names: site[name] or site[index] gives the group, and
            // group[index] gives a name; an index past the end (5) gives an empty string.
            site["Front"].AddPosition("P2");
            site["Front"].AddPosition("P3");
            site["Front"].RemovePosition("P2");
            Assert.Equal("P3", site[0][0]);
            Assert.Equal("", site[0][5]);
            Assert.Null(site["Back"]);
            site.RemoveGroup("Front");
            Assert.Equal(0, site.GroupCount);
        }

        [Fact]
        public void ObjectHierarchyTreeNodes()
        {
            ObjectHierarchyTree tree = new ObjectHierarchyTree();
            // AddNode takes the parent's name first. The count of 4 is root, Barge, Mortar and
            // Rack: BARGE finds Barge despite case, while Lost, whose parent does not exist, is
            // not added.
            tree.AddNode("root", "Barge");
            tree.AddNode("BARGE", "Mortar");
            tree.AddNode("Barge", "Rack");
            tree.AddNode("Nowhere", "Lost");

            Assert.Equal(4, tree.GetNodeCount());
            Assert.Null(tree.GetNode("Lost"));
            Assert.True(tree.GetNode("mortar").isVisible);
            Assert.Same(tree.GetNode("Barge"), tree.GetFatherNode("Rack"));
            Assert.Null(tree.GetFatherNode("root"));
            // Parents come before their children, and siblings keep insertion order: root, Barge,
            // then Mortar and Rack.
            ArrayList list = tree.GetHierarchyList();
            Assert.Equal(new[] { "root", "Barge", "Mortar", "Rack" },
                new[] { (list[0] as ObjectHierarchyNode).nodeName, (list[1] as ObjectHierarchyNode).nodeName,
                        (list[2] as ObjectHierarchyNode).nodeName, (list[3] as ObjectHierarchyNode).nodeName });

            // Deleting the leaf Mortar takes the count from 4 to 3; deleting Barge also removes
            // its child Rack, leaving only the root.
            tree.DeleteNode("mortar");
            Assert.Equal(3, tree.GetNodeCount());
            tree.DeleteNode("Barge");
            Assert.Equal(1, tree.GetNodeCount());
            Assert.Equal(1, tree.GetRoot().nodeType);
        }

        [Fact]
        public void ParticleLibraryKeepsPartsInNameOrder()
        {
            ParticleLibrary library = new ParticleLibrary();
            library.CreateSpray("Willow");
            library.CreateSpray("Peony");
            Spray added = new Spray();
            added.Name = "Brocade";
            library.AddSpray(added);
            library.CreateBehavior("Fall");
            library.CreateBehavior("Drift");
            library.CreatePolygonContainer("Star");
            library.CreatePolygonContainer("Cube");
            library.CreateAppearanceContainer("Soft");
            library.CreateAppearanceContainer("Glow");
            library.CreateParticle("Red");
            Particle blue = new Particle();
            blue.Name = "Blue";
            library.AddParticle(blue);

            // The test expects created sprays in name order, Peony then Willow, with the added
            // Brocade after them at index 2. Behaviors and both container kinds also come back
            // alphabetically, and the added Blue is at particle index 0, ahead of Red.
            Assert.Equal(new[] { "Peony", "Willow", "Brocade" },
                new[] { library.get_Spray(0).Name, library.get_Spray(1).Name, library.get_Spray(2).Name });
            Assert.Equal("Drift", library.get_Behavior(0).Name);
            Assert.Equal("Cube", library.get_PolygonContainer(0).Name);
            Assert.Equal("Glow", library.get_AppearanceContainer(0).Name);
            Assert.Same(blue, library.get_Particle(0));
            Assert.Same(added, library.get_Spray("Brocade"));
            Assert.Null(library.get_Behavior("None"));

            // Parts can be deleted by name or by index. Deleting behavior index 0 (Drift) leaves
            // Fall first, and deleting appearance index 1 of Glow, Soft removes Soft.
            library.DeleteSpray("Peony");
            library.DeleteBehavior(0);
            library.DeletePolygonContainer("Star");
            library.DeleteAppearanceContainer(1);
            library.DeleteParticle("Red");
            Assert.Equal(2, library.SprayCount);
            Assert.Equal("Fall", library.get_Behavior(0).Name);
            Assert.Equal(1, library.PolygonContainerCount);
            Assert.Equal("Glow", library.get_AppearanceContainer(0).Name);
            Assert.Equal(1, library.ParticleCount);
        }

        [Fact]
        public void ParticleLibraryTilingAndSmoke()
        {
            ParticleLibrary library = new ParticleLibrary();
            // TilingU and TilingV size a grid of factors indexed [u, v] that start at 1.0, and
            // writing [1, 2] changes only that cell. Setting TilingV again, even to the same 3,
            // resets the cell to 1.0.
            library.TilingU = 2;
            library.TilingV = 3;
            Assert.Equal(1.0f, library[1, 2]);
            library[1, 2] = 0.5f;
            Assert.Equal(0.5f, library[1, 2]);
            Assert.Equal(1.0f, library[0, 2]);
            library.TilingV = 3;
            Assert.Equal(1.0f, library[1, 2]);
            Assert.Equal(1.0f, library.SmokeParticleResizeFactor);
        }

        [Fact]
        public void DuplicatesAreIndependent()
        {
            Spray spray = new Spray();
            spray.Name = "Peony";
            SprayDataNode node = new SprayDataNode();
            node.ColorIndex = 2;
            node.Size.Max = 4;
            spray.NodeList.Nodes.Add(node);
            // Duplicate copies nodes deeply: lowering Size.Max on the copy's node leaves the
            // source at 4, while ColorIndex carries over.
            Spray sprayCopy = spray.Duplicate();
            (sprayCopy.NodeList.Nodes[0] as SprayDataNode).Size.Max = 1;
            Assert.Equal(4, node.Size.Max);
            Assert.Equal(2, (sprayCopy.NodeList.Nodes[0] as SprayDataNode).ColorIndex);

            PolygonContainer mesh = new PolygonContainer();
            // CreateVertex and CreatePolygon return the new item so it can be set in place. A
            // polygon has corners 0 to 2, so corner 3 throws ArgumentException, while an unknown
            // vertex index gives null.
            mesh.CreateVertex().X = 3;
            mesh.CreatePolygon()[2] = 1;
            PolygonContainer meshCopy = mesh.Duplicate();
            meshCopy.GetVertex(0).X = 0;
            Assert.Equal(3, mesh.GetVertex(0).X);
            Assert.Equal(1, meshCopy.GetPolygon(0)[2]);
            Assert.Null(mesh.GetVertex(5));
            Assert.Throws<System.ArgumentException>(() => mesh.GetPolygon(0)[3]);

            ParticleAppearanceContainer appearances = new ParticleAppearanceContainer();
            // AddAppearance takes a name, a bitmap ID and a size, and the size reads back as
            // SizePercentual.
            appearances.AddAppearance("Glow", 4, 0.5f);
            ParticleAppearanceContainer appearancesCopy = appearances.Duplicate();
            appearancesCopy.GetAppearance(0).BitmapID = 1;
            Assert.Equal(4, appearances.GetAppearance(0).BitmapID);
            Assert.Equal(0.5f, appearancesCopy.GetAppearance(0).SizePercentual);

            Particle particle = new Particle();
            particle.SprayName = "Peony";
            particle.PolygonContainerResizeFactor = 2;
            Particle particleCopy = particle.Duplicate();
            Assert.Equal("Peony", particleCopy.SprayName);
            Assert.Equal(2, particleCopy.PolygonContainerResizeFactor);

            Behavior behavior = new Behavior();
            behavior.Name = "Fall";
            Assert.Equal("Fall", behavior.Duplicate().Name);
        }

        [Fact]
        public void BehaviorCuesAndImporterStrings()
        {
            Behavior behavior = new Behavior();
            BehaviorCue first = new BehaviorCue();
            first.Time = 100;
            first[0].mode = 1;
            first[0].importerString[0] = "[2]b";
            first[0].importerString[1] = "plain";
            first[1].mode = 1;
            first[1].importerString[0] = "[1]a";
            first[2].importerString[0] = "[0]off";
            first[10].mode = 1;
            first[10].importerString[0] = "[0]beyond";
            BehaviorCue second = new BehaviorCue();
            second.Time = 200;
            second[0].mode = 1;
            second[0].importerString[0] = "[2]b";
            behavior.Cues.Add(first);
            behavior.Cues.Add(second);

            // The expected list holds [2]b only once, though both cues carry it. It leaves out the
            // string of modifier 2, whose mode is never set, and the string of modifier 10, and it
            // comes back in the order shown.
            Assert.Equal(new object[] { "[1]a", "plain", "[2]b" }, behavior.GetImporterStrings().ToArray());
            // A cue is found by its exact Time, and a time with no cue gives null.
            Assert.Same(second, behavior.GetCueAtTime(200));
            Assert.Null(behavior.GetCueAtTime(300));

            // The copy owns its cues and modifiers: editing a string and deleting a cue in it
            // leave the source's string and its two cues unchanged.
            Behavior copy = behavior.Duplicate();
            copy.GetCueAtTime(100)[0].importerString[0] = "changed";
            copy.DeleteCueAtTime(200);
            Assert.Equal("[2]b", first[0].importerString[0]);
            Assert.Equal(2, behavior.Cues.Count);
            Assert.Single(copy.Cues);
        }

        [Fact]
        public unsafe void BehaviorModifierWritesLengthThenCharacters()
        {
            BehaviorModifier modifier = new BehaviorModifier();
            modifier.mode = 3;
            // WriteString stores at the given byte offset a 4-byte int length followed by 2-byte
            // chars. With "Ab" at 4, bytes 4 to 7 hold 2, 'A' sits at 8, 'b' at 10, and byte 12
            // stays 0.
            modifier.WriteString(4, "Ab");

            Assert.Equal(2, *(int*)(modifier.properties + 4));
            Assert.Equal('A', *(char*)(modifier.properties + 8));
            Assert.Equal('b', *(char*)(modifier.properties + 10));
            Assert.Equal(0, modifier.properties[12]);

            // The copy gets its own properties bytes and the mode: zeroing byte 8 in the copy
            // leaves 'A' in the source.
            BehaviorModifier copy = modifier.Duplicate();
            copy.properties[8] = 0;
            Assert.Equal(3, copy.mode);
            Assert.Equal((byte)'A', modifier.properties[8]);

            // ResetModifier clears both the mode and the properties bytes.
            modifier.ResetModifier();
            Assert.Equal(0, modifier.properties[4]);
            Assert.Equal(0, modifier.mode);
        }
    }
}
