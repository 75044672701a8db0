/*
 * Tests the visual show editor model: projects, layouts, the cue script, cue effects and beams,
 * and model collections with their positions, groups and hierarchy trees. The file tests write to
 * a random temporary file, reload it into a fresh object, compare the fields, and then delete the
 * file. The copy and clone tests change one side after copying to prove nothing is shared. The
 * last test converts a model's hierarchy into a native site through SiteInterop and back again, so
 * it needs unsafe code.
 */
using System.IO;
using BrilaTix.Sites;
using BrilaTix.VisualCreator;
using MiveBex_Fireworks.Common;
using Xunit;

namespace BrilaTix.Tests
{
    public class VisualCreatorTests
    {
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>
        /// Every float transition starts at 1.5 at time 0, and only the Z angle gets a further
        /// value, 45.25 at 300. The colour goes from 0xFF8000 to 0x00FF00 at 700, and brightness
        /// starts at 80 with no further value. BeamVisualStringRoundTrip checks these exact
        /// numbers.
        /// </summary>
        static VisualScriptCueBeam NewBeam()
        {
            VisualScriptCueBeam beam = new VisualScriptCueBeam();
            beam.Duration = 1500;
            beam.RepeatCount = 2;
            beam.PositionName = "P1";
            VisualScriptCueBeamTransition[] floats = { beam.ZAngleTransition, beam.YAngleTransition, beam.XAngleTransition,
                beam.StartDiameterTransition, beam.FinalDiameterTransition, beam.LengthTransition };
            foreach (VisualScriptCueBeamTransition t in floats)
                t.InitialValue = new VisualScriptCueBeamTransitionFloatValue(1.5f, 0);
            beam.ZAngleTransition.AddValue(new VisualScriptCueBeamTransitionFloatValue(45.25f, 300));
            beam.ColorTransition.InitialValue = new VisualScriptCueBeamTransitionIntValue(0xFF8000, 0);
            beam.ColorTransition.AddValue(new VisualScriptCueBeamTransitionIntValue(0x00FF00, 700));
            beam.BrightnessTransition.InitialValue = new VisualScriptCueBeamTransitionIntValue(80, 0);
            return beam;
        }

        /// <summary>
        /// The model has position P1 at X 12.5 and group "Front" holding P1. Its hierarchy has a
        /// container "Towers" under the root and, beneath it, an invisible object "Tower" with
        /// origin (1, 2, 3) and X axis (0, 0, -1).
        /// </summary>
        static VisualModel NewModel(VisualModelCollection models, string name)
        {
            VisualModel model = models.AddModel(name);
            model.StageFilename = "stage.3ds";
            model.PositionCollection.AddPosition("P1").X = 12.5f;
            model.PositionGroupCollection.AddGroup("Front").AddEntityName("P1");
            model.HierarchyTree.AddNode("root", "Towers", VisualModelHierarchyNodeType.Container);
            VisualModelHierarchyNode tower = model.HierarchyTree.AddNode("Towers", "Tower", VisualModelHierarchyNodeType.Object);
            tower.ObjectFilename = "C:\\models\\tower.3ds";
            tower.BaseOrigin = new VisualVector(1, 2, 3);
            tower.BaseX = new VisualVector(0, 0, -1);
            tower.IsVisible = false;
            return model;
        }

        [Fact]
        public void ProjectSaveThenLoadKeepsEverything()
        {
            VisualCreatorProject project = new VisualCreatorProject();
            // The name and file names contain quotes, ampersands and angle brackets, which must
            // survive saving and loading unchanged.
            project.Name = "Show \"Fire & Ice\" <live>";
            project.MusicFilename = "rock & roll.wav";
            project.WaveformIsVisible = false;
            project.CuesPanelIsVisible = false;
            NewModel(project.Environment, "Harbour").StageFilename = "stage & pier.3ds";

            // A new project's script already holds one cue marked as a new scene, so after this
            // insert the loaded script has 2 cues.
            VisualScriptCue cue = project.Script.InsertCue(500);
            cue.ModelName = "Harbour";
            cue.CameraX = 2.5f;
            cue.CameraSet = true;
            cue.SetAdditionalFieldValue("cueNote", "opening");
            VisualScriptCueEffect effect = new VisualScriptCueEffect();
            effect.EffectName = "Peony";
            effect.Caliber = 100;
            effect.PositionName = "P1";
            effect.AddAngles(10, 80);
            effect.AddAngles(-10, 70);
            effect.SetAdditionalFieldValue("rack", "A3");
            cue.Effects.Add(effect);
            cue.Beams.Add(NewBeam());
            project.Layout["mainMenuToolbarLayout"].X = 42;
            project.Layout.get_WindowLayouts("mainWindowLayout").Maximized = true;

            string file = TempFile();
            project.Save(file);
            VisualCreatorProject loaded = new VisualCreatorProject();
            loaded.Load(file);
            File.Delete(file);

            Assert.Equal("Show \"Fire & Ice\" <live>", loaded.Name);
            Assert.Equal("rock & roll.wav", loaded.MusicFilename);
            Assert.False(loaded.WaveformIsVisible);
            // StoryboardIsVisible was never changed, so it must load back at its default, true.
            Assert.True(loaded.StoryboardIsVisible);
            Assert.False(loaded.CuesPanelIsVisible);

            VisualModel model = loaded.Environment["Harbour"];
            Assert.Equal("stage & pier.3ds", model.StageFilename);
            Assert.Equal(12.5f, model.PositionCollection["P1"].X);
            Assert.Equal("P1", model.PositionGroupCollection["Front"][0]);
            // SearchNode is given "tower" in lower case and still finds the node named "Tower".
            VisualModelHierarchyNode tower = model.HierarchyTree.SearchNode("tower");
            Assert.Equal(VisualModelHierarchyNodeType.Object, tower.Type);
            Assert.Equal(VisualModelHierarchyNodeType.Container, model.HierarchyTree.SearchNode("Towers").Type);
            Assert.Equal(3f, tower.BaseOrigin.Z);
            Assert.Equal(-1f, tower.BaseX.Z);
            Assert.False(tower.IsVisible);

            Assert.Equal(2, loaded.Script.CueCount);
            VisualScriptCue read = loaded.Script.GetCueByTime(500);
            Assert.Equal("Harbour", read.ModelName);
            Assert.Equal(2.5f, read.CameraX);
            Assert.True(read.CameraSet);
            Assert.Equal("opening", read.GetAdditionalFieldValue("cueNote"));
            Assert.True(loaded.Script[0].NewScene);
            Assert.Equal("Peony", read.Effects[0].EffectName);
            Assert.Equal(2, read.Effects[0].AngleCount);
            Assert.Equal(-10, read.Effects[0][1].Pan);
            Assert.Equal(70, read.Effects[0][1].Tilt);
            Assert.Equal("A3", read.Effects[0].GetAdditionalFieldValue("rack"));
            // Beams are compared through their exported text, which covers every transition value
            // at once.
            Assert.Equal(cue.Beams[0].ExportToVisualString(), read.Beams[0].ExportToVisualString());
            Assert.Equal("P1", read.Beams[0].PositionName);
            Assert.Equal(42, loaded.Layout["mainMenuToolbarLayout"].X);
            Assert.True(loaded.Layout.get_WindowLayouts("mainWindowLayout").Maximized);

            // Clear empties the environment and resets the script to a single cue named "New
            // Scene".
            loaded.Clear();
            Assert.Equal(0, loaded.Environment.ModelCount);
            Assert.Equal(1, loaded.Script.CueCount);
            Assert.Equal("New Scene", loaded.Script[0].NewSceneName);
        }

        [Fact]
        public void LayoutFileRoundTripAndLookups()
        {
            VisualLayout layout = new VisualLayout();
            layout["cameraToolsToolbarLayout"].Visible = true;
            layout["cameraToolsToolbarLayout"].Width = 320;
            layout.get_WindowLayouts("effectsWindowLayout").Height = 200;
            string file = TempFile();
            layout.SaveToFile(file);

            VisualLayout loaded = new VisualLayout();
            loaded.LoadFromFile(file);
            File.Delete(file);

            // A loaded layout always has 8 toolbar and 4 window entries. Entries never set keep
            // defaults such as not visible and dock position None.
            Assert.Equal(8, loaded.ToolbarLayoutCount);
            Assert.Equal(4, loaded.WindowLayoutCount);
            Assert.True(loaded["cameraToolsToolbarLayout"].Visible);
            Assert.Equal(320, loaded["cameraToolsToolbarLayout"].Width);
            Assert.Equal(VisualToolbarDockPosition.None, loaded["cameraToolsToolbarLayout"].DockPosition);
            Assert.False(loaded["modelToolsToolbarLayout"].Visible);
            Assert.Equal(200, loaded.get_WindowLayouts("effectsWindowLayout").Height);
            // Unknown toolbar or window names return null rather than a new entry.
            Assert.Null(loaded["noSuchToolbar"]);
            Assert.Null(loaded.get_WindowLayouts("noSuchWindow"));
        }

        [Fact]
        public void ScriptKeepsCuesInTimeOrderOneCueATime()
        {
            VisualScript script = new VisualScript();
            // A bare VisualScript starts with no cues. Inserting at a time that already has a cue
            // returns that existing cue, so the second InsertCue(900) gives back late.
            VisualScriptCue late = script.InsertCue(900);
            script.InsertCue(100);
            script.InsertCue(500);
            Assert.Same(late, script.InsertCue(900));
            VisualScriptCue duplicate = new VisualScriptCue();
            duplicate.Time = 500;
            // Inserting a cue object whose time is already taken keeps the cue already there, and
            // the list stays sorted as 50, 100, 500, 900.
            script.InsertCue(duplicate);
            VisualScriptCue first = new VisualScriptCue();
            first.Time = 50;
            script.InsertCue(first);

            Assert.Equal(new[] { 50, 100, 500, 900 }, new[] { script[0].Time, script[1].Time, script[2].Time, script[3].Time });
            Assert.NotSame(duplicate, script.GetCueByTime(500));
            Assert.Equal(3, script.GetCueIndexByTime(900));
            Assert.Equal(-1, script.GetCueIndexByTime(901));
            Assert.Null(script.GetCueByTime(901));

            // Removing by index drops the cue at 50, and removing by reference drops the one at
            // 900, leaving 2 of the 4.
            script.RemoveCue(0);
            script.RemoveCue(late);
            Assert.Equal(2, script.CueCount);
            Assert.Equal(-1, new VisualScript().GetCueIndexByTime(0));
        }

        [Fact]
        public void ScriptAndCueCopiesAreDeep()
        {
            VisualScript script = new VisualScript();
            VisualScriptCue cue = script.InsertCue(100);
            cue.Effects.Add(new VisualScriptCueEffect());
            cue.Effects[0].EffectName = "Comet";
            cue.Beams.Add(NewBeam());
            cue.SetAdditionalFieldValue("k", "v");

            VisualScript clone = script.CloneScript();
            clone[0].Effects[0].EffectName = "Changed";
            clone[0].SetAdditionalFieldValue("k", "changed");
            Assert.Equal("Comet", script[0].Effects[0].EffectName);
            Assert.Equal("v", cue.GetAdditionalFieldValue("k"));
            Assert.Equal(100, clone[0].Time);
            Assert.Equal(cue.Beams[0].ExportToVisualString(), clone[0].Beams[0].ExportToVisualString());

            VisualScript copy = new VisualScript();
            copy.InsertCue(7);
            // CopyScript replaces the target's own cue at 7 rather than merging, and it copies cue
            // objects instead of sharing them.
            copy.CopyScript(script);
            Assert.Equal(1, copy.CueCount);
            Assert.NotSame(cue, copy[0]);

            VisualScriptCue target = new VisualScriptCue();
            target.Time = 300;
            target.Effects.Add(new VisualScriptCueEffect());
            // CopyProperties takes effects and additional fields from the source but keeps the
            // target's time of 300. The target's earlier effect is replaced, not kept beside the
            // copied one.
            target.CopyProperties(cue);
            Assert.Equal(300, target.Time);
            Assert.Single(target.Effects);
            Assert.Equal("Comet", target.Effects[0].EffectName);
            Assert.Equal("v", target.GetAdditionalFieldValue("k"));
            Assert.Equal("", target.GetAdditionalFieldValue("missing"));
        }

        [Fact]
        public void BeamVisualStringRoundTrip()
        {
            VisualScriptCueBeam beam = NewBeam();
            string text = beam.ExportToVisualString();

            // The text opens with duration 1500 and repeat 2, then the Z block: initial 1.5, one
            // further value, 45.25 at 300. The colour block holds FF8000 and one value, 00FF00 at
            // 700, and the brightness block ends with 80 and zero values.
            Assert.StartsWith("beam(1500*2*Z1.5*1*45.25*300*", text);
            Assert.Contains("*CFF8000*1*00FF00*700*", text);
            Assert.EndsWith("B80*0)", text);

            VisualScriptCueBeam read = new VisualScriptCueBeam();
            read.ImportFromVisualString(text);
            Assert.Equal(text, read.ExportToVisualString());
            Assert.Equal(0xFF8000, ((VisualScriptCueBeamTransitionIntValue)read.ColorTransition.InitialValue).Value);
            Assert.Equal(700, read.ColorTransition[0].Time);

            VisualScriptCueBeam clone = beam.CloneBeam();
            Assert.Equal("P1", clone.PositionName);
            // Clearing the clone's Z values leaves the original's single value, so CloneBeam
            // copies the transitions.
            clone.ZAngleTransition.ClearValues();
            Assert.Equal(1, beam.ZAngleTransition.ValueCount);

            clone.CopyProperties(beam);
            Assert.Equal(text, clone.ExportToVisualString());

            // Importing text that is not a beam entry leaves the beam unchanged.
            clone.ImportFromVisualString("other(1*2)");
            Assert.Equal(text, clone.ExportToVisualString());
        }

        [Fact]
        public void CueEffectAnglesFieldsAndCopies()
        {
            VisualScriptCueEffect effect = new VisualScriptCueEffect();
            effect.EffectName = "Crossette";
            effect.EffectDescription = "Gold crossette";
            effect.EffectRef = "CR-75";
            effect.AddAngles(0, 90);
            effect.AddAngles(30, 60);
            // RemoveAngles(0) drops the first pair, so the pair (30, 60) moves to index 0. A fresh
            // angle pair defaults to tilt 90.
            effect.RemoveAngles(0);
            effect.SetAdditionalFieldValue("rack", "B1");

            Assert.Equal(1, effect.AngleCount);
            Assert.Equal(30, effect[0].Pan);
            Assert.Equal(90, new VisualScriptCueEffectAngles().Tilt);
            Assert.Equal("", effect.GetAdditionalFieldValue("none"));

            // The clone copies the name, description and reference but has its own angles and
            // fields.
            VisualScriptCueEffect clone = effect.CloneCueEffect();
            clone[0].Pan = 99;
            clone.SetAdditionalFieldValue("rack", "C2");
            Assert.Equal(30, effect[0].Pan);
            Assert.Equal("B1", effect.GetAdditionalFieldValue("rack"));
            Assert.Equal("Crossette", clone.EffectName);
            Assert.Equal("Gold crossette", clone.EffectDescription);
            Assert.Equal("CR-75", clone.EffectRef);

            VisualScriptCueEffect target = new VisualScriptCueEffect();
            target.AddAngles(1, 1);
            target.AddAngles(2, 2);
            target.SetAdditionalFieldValue("old", "x");
            // CopyProperties replaces the target's two angle pairs and its "old" field with the
            // source's single pair and "rack" field.
            target.CopyProperties(effect);
            Assert.Equal(1, target.AngleCount);
            Assert.Equal(30, target[0].Pan);
            Assert.Equal("", target.GetAdditionalFieldValue("old"));
            Assert.Equal("B1", target.GetAdditionalFieldValue("rack"));
            Assert.Equal("Gold crossette", target.EffectDescription);
            Assert.Equal("CR-75", target.EffectRef);
        }

        [Fact]
        public void ModelCollectionNamesClonesAndExports()
        {
            VisualModelCollection models = new VisualModelCollection();
            VisualModel harbour = NewModel(models, "Harbour");
            NewModel(models, "Stage");
            models.AddModel("Stage 1");

            // "Stage" and "Stage 1" both exist, so the next unique name for "Stage" is expected to
            // be "Stage 2", while an unused name comes back unchanged. A model added by name alone
            // has stage size 100.
            Assert.Equal(1, models.GetModelIndex("Stage"));
            Assert.Equal(-1, models.GetModelIndex("Park"));
            Assert.Equal("Park", models.GetUniqueModelName("Park"));
            Assert.Equal("Stage 2", models.GetUniqueModelName("Stage"));
            Assert.Equal(100.0f, models["Stage 1"].StageSize);
            // Index 2 is "Stage 1", the third model added.
            models.RemoveModelAt(2);
            Assert.Null(models["Stage 1"]);

            // The cloned model's position, group, node origin and node list are all changed below,
            // and the original's values prove none of them is shared. The file name and visibility
            // carry over.
            VisualModelCollection clone = models.CloneModelCollection();
            VisualModel copy = clone["Harbour"];
            copy.PositionCollection["P1"].X = 99;
            copy.PositionGroupCollection["Front"].AddEntityName("P2");
            copy.HierarchyTree.SearchNode("Tower").BaseOrigin.X = 99;
            copy.HierarchyTree.AddNode("root", "Crane", VisualModelHierarchyNodeType.Object);
            Assert.Equal(12.5f, harbour.PositionCollection["P1"].X);
            Assert.Equal(1, harbour.PositionGroupCollection["Front"].EntityCount);
            Assert.Equal(1f, harbour.HierarchyTree.SearchNode("Tower").BaseOrigin.X);
            Assert.Null(harbour.HierarchyTree.SearchNode("Crane"));
            Assert.Equal("C:\\models\\tower.3ds", copy.HierarchyTree.SearchNode("Tower").ObjectFilename);
            Assert.False(copy.HierarchyTree.SearchNode("Tower").IsVisible);

            VisualModelCollection copied = new VisualModelCollection();
            copied.AddModel("Old");
            // CopyModelCollection drops the target's "Old" model and holds copies of the two
            // source models.
            copied.CopyModelCollection(models);
            Assert.Equal(2, copied.ModelCount);
            Assert.NotSame(harbour, copied["Harbour"]);

            string file = TempFile();
            // The exported file loads as a project. With a name list it holds only "Stage" and its
            // position P1; without a list, both models are written.
            models.ExportModels(file, new[] { "Stage" });
            VisualCreatorProject project = new VisualCreatorProject();
            project.Load(file);
            Assert.Equal(1, project.Environment.ModelCount);
            Assert.Equal("Stage", project.Environment[0].Name);
            Assert.Equal("P1", project.Environment[0].PositionCollection[0].Name);

            models.ExportModels(file);
            project = new VisualCreatorProject();
            project.Load(file);
            File.Delete(file);
            Assert.Equal(2, project.Environment.ModelCount);
        }

        [Fact]
        public void PositionGroupAndTreeRules()
        {
            VisualModelPositionCollection positions = new VisualModelPositionCollection();
            positions.AddPosition("A");
            positions.AddPosition("B").IsSelected = true;
            // The removed position is gone, and the clone keeps IsSelected and can be renamed
            // without renaming the original.
            positions.RemovePosition("A");
            VisualModelPositionCollection clone = positions.ClonePositionCollection();
            clone[0].Name = "C";
            Assert.Null(positions["A"]);
            Assert.True(positions["B"].IsSelected);
            Assert.True(clone["C"].IsSelected);

            VisualModelGroupCollection groups = new VisualModelGroupCollection();
            VisualModelGroup group = groups.AddGroup("G");
            group.AddEntityName("A");
            group.AddEntityName("B");
            group.RemoveEntityName("A");
            VisualModelGroupCollection groupCopy = new VisualModelGroupCollection();
            groupCopy.CopyGroupCollection(groups);
            // Clearing the copied group leaves the original group holding its remaining entity,
            // "B".
            groupCopy["G"].Clear();
            Assert.Equal("B", group[0]);
            Assert.Equal(1, groups["G"].EntityCount);
            groups.RemoveGroup("G");
            Assert.Equal(0, groups.GroupCount);

            VisualModelHierarchyTree tree = new VisualModelHierarchyTree();
            // Parent names match regardless of case, so "ROOT" reaches the root. An unknown parent
            // makes AddNode return null.
            Assert.NotNull(tree.AddNode("ROOT", "Barge", VisualModelHierarchyNodeType.Object));
            Assert.Null(tree.AddNode("Nowhere", "Boat", VisualModelHierarchyNodeType.Object));
            Assert.Same(tree.Root.ChildNodes[0], tree.SearchNode("BARGE"));
        }

        [Fact]
        public unsafe void HierarchyConvertsToSiteAndBack()
        {
            VisualModelCollection models = new VisualModelCollection();
            VisualModel model = NewModel(models, "Harbour");
            Site site = new Site();
            site.HierarchyTree.AddNode("root", "Stale");
            // The pointer gives a native view of the same site, so what the conversion writes
            // through pg_site is read back through site.
            MiveBex_Fireworks.Positions.Site* pg_site = SiteInterop.ToPointer(site);

            // The conversion replaces the site's existing tree, so "Stale" is gone. The container
            // is expected as node type 2 and the object as 0. The source file name keeps only its
            // file part, and the origin's y (2) and the X axis's z (-1) carry over.
            model.ConvertVisualTreeToSiteTree(pg_site);

            Assert.Null(site.HierarchyTree.GetNode("Stale"));
            ObjectHierarchyNode towers = site.HierarchyTree.GetNode("Towers");
            ObjectHierarchyNode tower = site.HierarchyTree.GetNode("Tower");
            Assert.Equal(2, towers.nodeType);
            Assert.Equal(0, tower.nodeType);
            Assert.Same(towers, site.HierarchyTree.GetFatherNode("Tower"));
            Assert.Equal("tower.3ds", tower.sourceFilename);
            Assert.Equal(2.0, tower.vectorialBase.O_y);
            Assert.Equal(-1.0, tower.originalVectorialBase.X_z);
            Assert.False(tower.isVisible);

            VisualModel other = models.AddModel("Other");
            other.HierarchyTree.AddNode("root", "Old", VisualModelHierarchyNodeType.Object);
            // Converting back also replaces the existing tree, so "Old" is gone. The object's file
            // name gets the given directory prefix while the container's stays empty, and BaseY,
            // never set on the model, reads 1 in y.
            other.ConvertSiteTreeToVisualTree(pg_site, "D:\\scenes\\");
            SiteInterop.Delete(pg_site);

            Assert.Null(other.HierarchyTree.SearchNode("Old"));
            VisualModelHierarchyNode back = other.HierarchyTree.SearchNode("Tower");
            Assert.Equal("D:\\scenes\\tower.3ds", back.ObjectFilename);
            Assert.Equal("", other.HierarchyTree.SearchNode("Towers").ObjectFilename);
            Assert.Equal(VisualModelHierarchyNodeType.Object, back.Type);
            Assert.Equal(VisualModelHierarchyNodeType.Container, other.HierarchyTree.SearchNode("Towers").Type);
            Assert.Equal(3f, back.BaseOrigin.Z);
            Assert.Equal(-1f, back.BaseX.Z);
            Assert.Equal(1f, back.BaseY.Y);
            Assert.False(back.IsVisible);
        }
    }
}
