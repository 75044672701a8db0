/*
 * Tests the shell model: the Shell layer tree, each layer kind, dot generation and splitting, and
 * the shell and pattern libraries. The Shell hands out layer IDs in creation order after the root
 * at 0, and several tests depend on those exact numbers. Copy, clone and set operations are
 * checked for depth by changing one side afterwards and reading the other. The dot tests compare
 * generated unit-vector components with angles derived from a distribution's width and height.
 */
using System;
using System.Collections.Generic;
using BrilaTix;
using Xunit;

namespace BrilaTix.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// The array is indexed by layer kind minus one, so kind 1 is StarLayer and kind 10 is
        /// MagnetLayer, matching the type codes NewLayer accepts.
        /// </summary>
        static readonly Type[] layerClasses = { typeof(StarLayer), typeof(ShellLayer), typeof(DelayLayer), typeof(BehaviorLayer),
            typeof(SoundLayer), typeof(RepeatLayer), typeof(PatternLayer), typeof(SphereLayer), typeof(PlaneLayer), typeof(MagnetLayer) };

        [Fact]
        public void NewLayerMakesEachKindUnderItsFather()
        {
            Shell shell = new Shell();
            // A star layer under the root (ID 0) acts as the father of one layer of each kind from
            // 1 to 10.
            int star = shell.NewLayer(0, 1);
            for (int kind = 1; kind <= 10; kind++)
            {
                int id = shell.NewLayer(star, kind);
                Layer layer = shell.GetLayer(id);
                Assert.IsType(layerClasses[kind - 1], layer);
                Assert.Equal(kind, layer.type);
                Assert.Same(shell.GetLayer(star), shell.GetFatherLayer(id));
            }
            Assert.Equal(10, shell.GetLayer(star).childrenList.Count);
            // An unknown father ID makes NewLayer return -1, an unknown ID gives null from
            // GetLayer, and the root has no father.
            Assert.Equal(-1, shell.NewLayer(99, 1));
            Assert.Null(shell.GetLayer(99));
            Assert.Null(shell.GetFatherLayer(0));
        }

        [Fact]
        public void AddLayerCopiesWithFreshIDs()
        {
            Shell shell = new Shell();
            int first = shell.NewLayer(0, 2);
            shell.NewLayer(first, 3);
            // CopyLayer returns a detached copy. Changing the copy's effectCount must leave the
            // original at its default of 30.
            Layer copy = shell.CopyLayer(first);
            (copy as ShellLayer).effectCount = 7;

            // IDs 0 (root), 1 (first) and 2 (its child) are taken, so the inserted copy is
            // expected at 3 and its child renumbered to 4. The stored layer is a different object
            // from the one passed in.
            int added = shell.AddLayer(0, copy);

            Assert.Equal(3, added);
            Layer layer = shell.GetLayer(added);
            Assert.NotSame(copy, layer);
            Assert.Equal(7, (layer as ShellLayer).effectCount);
            Assert.Equal(4, (layer.childrenList[0] as Layer).ID);
            Assert.Equal(30, (shell.GetLayer(first) as ShellLayer).effectCount);
            Assert.Equal(-1, shell.AddLayer(42, copy));
            Assert.Null(shell.CopyLayer(42));

            // A hand-built two-level tree added next is expected at ID 5, with its child at 6,
            // after IDs 0 to 4 are already in use.
            Layer tree = new StarLayer(5);
            tree.childrenList.Add(new StarLayer(1));
            Assert.Equal(5, shell.AddLayer(0, tree));
            Assert.Equal(6, (shell.GetLayer(5).childrenList[0] as Layer).ID);
        }

        [Fact]
        public void DeleteMoveAndSetLayer()
        {
            Shell shell = new Shell();
            int a = shell.NewLayer(0, 1);
            int b = shell.NewLayer(0, 1);
            // a and b are star layers under the root, and c is a delay layer under a.
            int c = shell.NewLayer(a, 3);

            Assert.False(shell.MoveLayer(42, b));
            Assert.False(shell.MoveLayer(c, 42));
            Assert.True(shell.MoveLayer(c, b));
            Assert.Same(shell.GetLayer(b), shell.GetFatherLayer(c));
            Assert.Empty(shell.GetLayer(a).childrenList);
            // A layer can be moved neither under itself nor under its own descendant, and both
            // refusals leave c under b.
            Assert.False(shell.MoveLayer(b, b));
            Assert.False(shell.MoveLayer(b, c));
            Assert.Same(shell.GetLayer(b), shell.GetFatherLayer(c));

            StarLayer source = new StarLayer();
            source.particleCount = 99;
            // GetDots is called first so that a's dots are built before SetLayer. The later count
            // of 99 shows that SetLayer rebuilds them from the new particleCount.
            shell.GetLayer(a).GetDots();
            Assert.True(shell.SetLayer(a, source));
            Assert.Equal(99, (shell.GetLayer(a) as StarLayer).particleCount);
            Assert.Equal(99, shell.GetLayer(a).GetDots().Count);
            // c is a delay layer, so setting it from a StarLayer is refused, and so is an unknown
            // ID.
            Assert.False(shell.SetLayer(c, source));
            Assert.False(shell.SetLayer(42, source));

            // Deleting b also removes its child c, and a second delete of b fails.
            Assert.True(shell.DeleteLayer(b));
            Assert.Null(shell.GetLayer(c));
            Assert.False(shell.DeleteLayer(b));
        }

        [Fact]
        public void CloneAndCopyShellAreDeepForEveryKind()
        {
            Shell shell = new Shell();
            shell.Name = "Peony";
            shell.BaseCaliber = 150;
            shell.SetInformationValue("Maker", "Acme");
            // Adding kinds 1 to 10 in order under the root gives each layer an ID equal to its
            // kind, which the casts below rely on.
            for (int kind = 1; kind <= 10; kind++)
                shell.NewLayer(0, kind);
            (shell.GetLayer(1) as StarLayer).particleName = "Red";
            (shell.GetLayer(1) as StarLayer).distribution.width = 90;
            (shell.GetLayer(2) as ShellLayer).effectName = "Comet";
            (shell.GetLayer(3) as DelayLayer).duration = 250;
            (shell.GetLayer(4) as BehaviorLayer).customValues[5] = 6;
            (shell.GetLayer(5) as SoundLayer).filename = "boom.wav";
            (shell.GetLayer(6) as RepeatLayer).count = 3;
            (shell.GetLayer(7) as PatternLayer).patternName = "Heart";
            (shell.GetLayer(8) as SphereLayer).particles.Add(new LayerParticle());
            (shell.GetLayer(8) as SphereLayer).distribution.opening = 40;
            (shell.GetLayer(9) as PlaneLayer).planeDistance = 75;
            (shell.GetLayer(10) as MagnetLayer).strength = 3;

            // The original's width and sphere particle are changed only after cloning and copying,
            // so reading 90 and 0 in both results proves the distribution and the particles were
            // copied, not shared.
            Shell clone = shell.CloneShell();
            Shell copy = new Shell();
            copy.CopyShell(shell);
            (shell.GetLayer(1) as StarLayer).distribution.width = 45;
            (shell.GetLayer(8) as SphereLayer).particles[0].x = 5;

            foreach (Shell other in new[] { clone, copy })
            {
                Assert.Equal("Peony", other.Name);
                Assert.Equal(150, other.BaseCaliber);
                Assert.Equal("Acme", other.GetInformationValue("Maker"));
                Assert.Equal("Red", (other.GetLayer(1) as StarLayer).particleName);
                Assert.Equal(90, (other.GetLayer(1) as StarLayer).distribution.width);
                Assert.Equal("Comet", (other.GetLayer(2) as ShellLayer).effectName);
                Assert.Equal(250, (other.GetLayer(3) as DelayLayer).duration);
                Assert.Equal(6, (other.GetLayer(4) as BehaviorLayer).customValues[5]);
                Assert.Equal("boom.wav", (other.GetLayer(5) as SoundLayer).filename);
                Assert.Equal(3, (other.GetLayer(6) as RepeatLayer).count);
                Assert.Equal("Heart", (other.GetLayer(7) as PatternLayer).patternName);
                Assert.Equal(0, (other.GetLayer(8) as SphereLayer).particles[0].x);
                // A sphere layer reports its distribution opening, 40 here, as its sphere size.
                Assert.Equal(40, other.GetLayer(8).GetSphereSize());
                Assert.Equal(75, (other.GetLayer(9) as PlaneLayer).planeDistance);
                Assert.Equal(3, (other.GetLayer(10) as MagnetLayer).strength);
                Assert.Equal("Magnet", other.GetLayer(10).name);
            }
            Assert.Equal(4, shell.GetMainVisibleLayers().Count);
            // Of the ten root children, only the star, shell, sphere and plane layers (kinds 1, 2,
            // 8 and 9) count as main visible layers.
            Assert.Equal(new[] { 1, 2, 8, 9 }, shell.GetMainVisibleLayers().ConvertAll(l => l.type).ToArray());
        }

        [Fact]
        public void ResetLayerRestoresDefaults()
        {
            StarLayer star = new StarLayer();
            star.particleCount = 3;
            star.distribution.surfaceType = (int)SURFACE_TYPE.ELLIPSE;
            // ResetLayer restores 30 particles and a circle surface for stars, an empty particle
            // list and AROUND_CENTER creation for spheres, and strength 10 as an attractor for
            // magnets.
            star.ResetLayer();
            Assert.Equal(30, star.particleCount);
            Assert.Equal((int)SURFACE_TYPE.CIRCLE, star.distribution.surfaceType);

            SphereLayer sphere = new SphereLayer();
            sphere.particles.Add(new LayerParticle());
            sphere.ResetLayer();
            Assert.Empty(sphere.particles);
            Assert.Equal((int)CREATION_TYPE.AROUND_CENTER, sphere.distribution.creationType);

            MagnetLayer magnet = new MagnetLayer();
            magnet.strength = 1;
            magnet.ResetLayer();
            Assert.Equal(10, magnet.strength);
            Assert.Equal(MAGNET_TYPE.ATTRACTOR, magnet.magnetType);
        }

        [Fact]
        public void ColoursInformationAndSnapshot()
        {
            Shell shell = new Shell();
            // A new shell's testing colour string holds a single white entry.
            Assert.Equal("FFFFFF", shell.GetTestingColorString());

            shell.SetColorString(new List<int> { 0xFF8000, 0x0000FF, 0x102030 });
            Assert.Equal(new List<int> { 0xFF8000, 0x0000FF, 0x102030 }, shell.GetColorString());
            // The testing colour string joins the colours as six-digit hex separated by dashes.
            // "Color0" holds the decimal of 0x0080FF, which is 0xFF8000 with its red and blue
            // bytes swapped. With three colours there is no "Color3" entry.
            Assert.Equal("FF8000-0000FF-102030", shell.GetTestingColorString());
            Assert.Equal((0x0080FF).ToString(), shell.GetInformationValue("Color0"));
            Assert.Equal("", shell.GetInformationValue("Color3"));

            shell.SetInformationValue("Color0", "255");
            // Setting "Color0" again updates the existing entry at index 0 instead of appending a
            // new one.
            Assert.Equal("Color0", shell.GetInformationName(0));
            Assert.Equal("255", shell.GetInformationValue(0));
            Assert.Equal(16, shell.GetInformationCount());
            Assert.Equal("", shell.GetInformationValue("Unknown"));
            shell.ClearInformationList();
            Assert.Equal(0, shell.GetInformationCount());
            // Once the information list is cleared, the testing colour string is empty too.
            Assert.Equal("", shell.GetTestingColorString());

            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(2, 2))
            {
                shell.SetSnapshot(bmp);
                Assert.Same(bmp, shell.GetSnapshot());
                // The snapshot bitmap is kept by reference, and CloneShell shares the same
                // instance.
                Assert.Same(bmp, shell.CloneShell().GetSnapshot());
            }
        }

        [Fact]
        public void StarAndShellLayersSplitTheirDistribution()
        {
            StarLayer star = new StarLayer();
            Assert.True(star.CanSplit(DISTRIBUTION_SPLIT_TYPE.VERTICAL));
            Assert.True(star.CanSplit(DISTRIBUTION_SPLIT_TYPE.HORIZONTAL));
            Assert.True(star.CanSplit(DISTRIBUTION_SPLIT_TYPE.DEPTH));

            StarLayer upper = new StarLayer();
            StarLayer lower = new StarLayer();
            star.SplitDistribution(DISTRIBUTION_SPLIT_TYPE.HORIZONTAL, upper, lower);

            // A horizontal split shares the default particles between two non-empty halves, with
            // the upper half at the larger beta.
            Assert.Equal(star.particleCount, upper.particleCount + lower.particleCount);
            Assert.True(upper.particleCount > 0 && lower.particleCount > 0);
            Assert.True(upper.distribution.beta > lower.distribution.beta);

            StarLayer tilted = new StarLayer();
            tilted.particleCount = 100;
            // Splitting a 20-wide distribution at alpha 0 vertically must give one half between 0
            // and 20 and the other between -20 and 0, neither wider than the whole.
            tilted.distribution = new Distribution(0, 60, 20, 20, SURFACE_TYPE.CIRCLE, CREATION_TYPE.AROUND_CENTER);
            StarLayer east = new StarLayer();
            StarLayer west = new StarLayer();
            tilted.SplitDistribution(DISTRIBUTION_SPLIT_TYPE.VERTICAL, east, west);
            Assert.InRange(east.distribution.alpha, 0, 20);
            Assert.InRange(west.distribution.alpha, -20, 0);
            Assert.True(east.distribution.width <= 20 && west.distribution.width <= 20);

            ShellLayer shellLayer = new ShellLayer();
            shellLayer.effectCount = 12;
            ShellLayer left = new ShellLayer();
            ShellLayer right = new ShellLayer();
            // Splitting a shell layer divides its effect count of 12 between the two halves.
            shellLayer.SplitDistribution(DISTRIBUTION_SPLIT_TYPE.VERTICAL, left, right);
            Assert.Equal(12, left.effectCount + right.effectCount);
            Assert.All(shellLayer.GetDots(), d => Assert.Equal(1f, d.size));
            // Copying from the left half rebuilds the dots, so their count follows the new
            // effectCount.
            shellLayer.CopyLayer(left);
            Assert.Equal(left.effectCount, shellLayer.GetDots().Count);

            RepeatLayer repeat = new RepeatLayer();
            Assert.False(repeat.CanSplit(DISTRIBUTION_SPLIT_TYPE.HORIZONTAL));
        }

        [Fact]
        public void DotsFollowTheDistribution()
        {
            StarLayer star = new StarLayer();
            List<StarLayerDot> dots = star.GetDots();
            Assert.Equal(30, dots.Count);
            // GetDots builds the list once and returns the same instance until ResetDots rebuilds
            // it. That is why the count only becomes 40 after ResetDots.
            Assert.Same(dots, star.GetDots());
            Assert.All(dots, d => Assert.Equal(7f, d.size));
            star.particleCount = 40;
            star.ResetDots();
            Assert.Equal(40, star.GetDots().Count);

            // With alpha 90, width 60 and OUTSIDE creation, every dot lies on the rim at half the
            // width, 30 degrees from the z axis, within 0.1 degree.
            star.distribution = new Distribution(90, 0, 60, 180, SURFACE_TYPE.CIRCLE, CREATION_TYPE.OUTSIDE);
            star.ResetDots();
            foreach (StarLayerDot d in star.GetDots())
            {
                double angle = Math.Acos(d.z) * 180 / Math.PI;
                Assert.InRange(angle, 29.9, 30.1);
            }

            // With alpha 0 and beta 0 the centre lies along x. AROUND_CENTER keeps every dot
            // within half of width 40, so no more than 20 degrees from that axis.
            star.distribution = new Distribution(0, 0, 40, 100, SURFACE_TYPE.CIRCLE, CREATION_TYPE.AROUND_CENTER);
            star.ResetDots();
            Assert.All(star.GetDots(), d => Assert.True(Math.Acos(d.x) * 180 / Math.PI <= 20.01));

            // For an ellipse of width 40 and height 100, the rim reaches sin 50 degrees in y (half
            // of 100) and sin 20 degrees in z (half of 40), checked to three decimals.
            star.distribution = new Distribution(0, 0, 40, 100, SURFACE_TYPE.ELLIPSE, CREATION_TYPE.OUTSIDE);
            star.ResetDots();
            dots = star.GetDots();
            Assert.Equal(Math.Sin(50 * Math.PI / 180), MaxOf(dots, d => d.y), 3);
            Assert.Equal(Math.Sin(20 * Math.PI / 180), MaxOf(dots, d => d.z), 3);
        }

        static double MaxOf(List<StarLayerDot> dots, Func<StarLayerDot, float> value)
        {
            // The start value lies below -1, the smallest any unit-vector component can be, so the
            // first dot always sets the maximum.
            double max = -2;
            foreach (StarLayerDot d in dots)
                max = Math.Max(max, value(d));
            return max;
        }

        [Fact]
        public void SphereAndPlaneLayersHitAndSplitDots()
        {
            SphereLayer sphere = new SphereLayer();
            LayerParticle top = new LayerParticle();
            top.y = 1;
            top.size = 10;
            LayerParticle side = new LayerParticle();
            side.x = -1;
            side.y = -0.1f;
            sphere.particles.Add(top);
            sphere.particles.Add(side);

            Assert.Equal(2, sphere.GetDots().Count);
            Assert.Equal(-1f, sphere.GetDots()[1].x);
            // A point 0.02 above the top particle hits dot 0. A point on the z axis hits neither
            // particle, so GetDotIndex returns -1.
            Assert.True(sphere.CheckDot(0, 1.02f, 0, 0));
            Assert.Equal(0, sphere.GetDotIndex(0, 1.02f, 0, 0));
            Assert.Equal(1, sphere.GetDotIndex(-1, -0.1f, 0, 1));
            Assert.False(sphere.CheckDot(0, 0, 1, 1));
            Assert.Equal(-1, sphere.GetDotIndex(0, 0, 1, 1));
            Assert.True(sphere.CanSplit(DISTRIBUTION_SPLIT_TYPE.DEPTH));

            SphereLayer up = new SphereLayer();
            SphereLayer down = new SphereLayer();
            // A horizontal split puts the top particle (y 1) in the upper layer and the side
            // particle (y -0.1) in the lower one, sharing the same LayerParticle objects rather
            // than copies.
            sphere.SplitSphereLayer(DISTRIBUTION_SPLIT_TYPE.HORIZONTAL, up, down);
            Assert.Same(top, up.particles[0]);
            Assert.Same(side, down.particles[0]);
            SphereLayer front = new SphereLayer();
            SphereLayer back = new SphereLayer();
            sphere.SplitSphereLayer(DISTRIBUTION_SPLIT_TYPE.DEPTH, front, back);
            Assert.Same(side, back.particles[0]);
            Assert.Single(up.GetDots());
            // CopyLayer from the two-particle sphere rebuilds up's dots from one to two.
            up.CopyLayer(sphere);
            Assert.Equal(2, up.GetDots().Count);

            PlaneLayer plane = new PlaneLayer();
            LayerParticle dot = new LayerParticle();
            dot.x = 0.5f;
            dot.y = 0.5f;
            plane.particles.Add(dot);
            // A point 0.01 from the plane dot is a hit, and one 0.1 away is a miss.
            Assert.True(plane.CheckDot(0.51f, 0.5f, 0, 0));
            Assert.Equal(0, plane.GetDotIndex(0.51f, 0.5f, 0, 0));
            Assert.False(plane.CheckDot(0.6f, 0.5f, 0, 0));
            Assert.Equal(-1, plane.GetDotIndex(0.6f, 0.5f, 0, 0));

            PlaneLayer planeCopy = new PlaneLayer();
            planeCopy.CopyLayer(plane);
            // CopyLayer copies plane particles deeply, so editing the copy leaves the original at
            // 0.5.
            planeCopy.particles[0].x = 0;
            Assert.Equal(0.5f, plane.particles[0].x);
        }

        [Fact]
        public void ShellLibraryFindsSortsAndDeletes()
        {
            ShellLibrary library = new ShellLibrary();
            foreach (string name in new[] { "willow", "Crossette", "brocade" })
            {
                Shell shell = new Shell();
                shell.Name = name;
                library.AddShell(shell);
            }
            // AddShell returns the new index, so the fourth shell lands at 3.
            Assert.Equal(1, library.AddShell(new Shell()) - 2);

            // The ascending sort ignores case: the unnamed shell comes first, then brocade,
            // Crossette and willow. The descending sort reverses this order.
            library.Sort(false);
            Assert.Equal("", library.GetShell(0).Name);
            Assert.Equal("brocade", library.GetShell(1).Name);
            Assert.Equal("willow", library.GetShell(3).Name);
            library.Sort(true);
            Assert.Equal("willow", library.GetShell(0).Name);
            Assert.Equal("Crossette", library.GetShell(1).Name);

            Shell replacement = new Shell();
            replacement.Name = "Palm";
            library.SetShell(0, replacement);
            // SetShell replaces index 0 (willow after the descending sort) and ignores the
            // out-of-range index 9.
            library.SetShell(9, replacement);
            Assert.Same(replacement, library.GetShell("Palm"));
            Assert.Null(library.GetShell("willow"));
            Assert.Null(library.GetShell(9));

            Assert.True(library.DeleteShell("Palm"));
            Assert.False(library.DeleteShell("Palm"));
            // After Palm is removed by name and index 0 is removed, two of the four shells remain.
            // A repeated name or a negative index returns false.
            Assert.True(library.DeleteShell(0));
            Assert.False(library.DeleteShell(-1));
            Assert.Equal(2, library.GetShellCount());
            library.Clear();
            Assert.Equal(0, library.GetShellCount());
        }

        [Fact]
        public void PatternDotsHitTestsAndCopies()
        {
            Pattern pattern = new Pattern();
            pattern.Name = "Heart";
            pattern.BuiltCaliber = 100;
            pattern.AddDot(0, 0, 4, "Red");
            PatternDot dot = new PatternDot();
            dot.x = 10;
            dot.size = 2;
            dot.colors[7] = 0xFF;
            dot.tailLength = 3;
            Assert.Equal(1, pattern.AddDot(dot));
            pattern.SetInformationValue("Author", "Ann");

            // The query point is 3 units from the size-4 dot at the origin. It must count as a hit
            // with the last argument at 1.5 but not at 0.5.
            Assert.True(pattern.CheckDot(3, 0, 1.5f));
            Assert.False(pattern.CheckDot(3, 0, 0.5f));
            Assert.Equal(1, pattern.GetDotFromPosition(10.5f, 0));
            Assert.Equal(-1, pattern.GetDotFromPosition(5, 5));

            Pattern clone = pattern.ClonePattern();
            // The clone's dots are separate objects, so a colour changed on the clone leaves the
            // original at 0xFF. Tail length, information and caliber carry over.
            clone.GetDot(1).colors[7] = 0;
            Assert.Equal(0xFF, pattern.GetDot(1).colors[7]);
            Assert.Equal(3, clone.GetDot(1).tailLength);
            Assert.Equal("Ann", clone.GetInformationValue("Author"));
            Assert.Equal(100, clone.BuiltCaliber);

            // A position that hits nothing deletes nothing. Deleting at (0.5, 0.5) removes the red
            // dot at the origin, so the added dot, which has no particle type, moves to index 0.
            pattern.DeleteDot(5, 5);
            Assert.Equal(2, pattern.GetDotCount());
            pattern.DeleteDot(0.5f, 0.5f);
            Assert.Equal("", pattern.GetDot(0).particleType);
            pattern.DeleteDot(0);
            Assert.Equal(0, pattern.GetDotCount());
        }

        [Fact]
        public void PatternLibraryFindsCopiesAndSets()
        {
            PatternLibrary library = new PatternLibrary();
            library.AddPattern("Ring");
            Pattern heart = new Pattern();
            heart.Name = "Heart";
            heart.BuiltCaliber = 75;
            heart.AddDot(1, 2, 3, "Gold");
            heart.GetDot(0).colors[2] = 9;
            heart.GetDot(0).tailLength = 5;
            heart.SetInformationValue("Author", "Ann");
            library.AddPattern(heart);

            Assert.Equal(1, library.GetPatternIndex("Heart"));
            Assert.Equal(-1, library.GetPatternIndex("Star"));
            // AddPattern with an object stores that same instance.
            Assert.Same(heart, library.GetPattern("Heart"));
            Assert.Null(library.GetPattern("Star"));

            Pattern copy = library.CopyPattern(1);
            Assert.NotSame(heart, copy);
            Assert.Equal(9, copy.GetDot(0).colors[2]);
            Assert.Equal("Ann", copy.GetInformationValue("Author"));
            copy.GetDot(0).colors[2] = 1;
            Assert.Equal(9, heart.GetDot(0).colors[2]);

            // SetPattern copies heart's caliber and dots into index 0, which keeps its name
            // "Ring", and the copied dot is a new object.
            library.SetPattern(0, heart);
            Pattern ring = library.GetPattern("Ring");
            Assert.Equal(1, ring.GetDotCount());
            Assert.Equal(75, ring.BuiltCaliber);
            Assert.Equal("Gold", ring.GetDot(0).particleType);
            Assert.Equal(5, ring.GetDot(0).tailLength);
            Assert.NotSame(heart.GetDot(0), ring.GetDot(0));

            // Deleting "Ring" shifts "Heart" down to index 0.
            library.DeletePattern("Ring");
            Assert.Equal(0, library.GetPatternIndex("Heart"));
            library.DeletePattern(0);
            Assert.Equal(0, library.GetPatternCount());
        }
    }
}
