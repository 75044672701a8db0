/*
 * Checks the particle side of the library through its managed wrappers and through the native
 * structures behind them. The ParticleManager tests load a particles.xml that sits beside the test
 * binaries. They check lookups by index and by name, and the empty answers for entries that do not
 * exist. The executer test builds a small ParticleLibrary, hands it to InitLibrary, and then reads
 * through raw pointers the native library and the test shell that the engine received, so it must
 * be compiled with unsafe code enabled. The last test steps through the play, pause and stop
 * states.
 */
using System;
using System.IO;
using BrilaTix;
using BrilaTix.ParticleEngine;
using BrilaTix.Particles;
using Xunit;

namespace BrilaTix.Tests
{
    public class ParticleEngineTests
    {
        /// <summary>
        /// The path is resolved against the application base directory, so particles.xml must be
        /// copied to the test output folder.
        /// </summary>
        static string LibraryFile()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "particles.xml");
        }

        [Fact]
        public void ParticleManagerLoadsALibraryFile()
        {
            using (BrilaTix.ParticleManager manager = new BrilaTix.ParticleManager())
            {
                manager.Load(LibraryFile());

                // Particles are looked up by index, colour counts and custom data by particle
                // name, and behavior 0's settings both by key ("Gravity") and by position 1.
                Assert.Equal("Red peony", manager.GetParticleName(0));
                Assert.Equal("Gold willow", manager.GetParticleName(1));
                Assert.Equal("Willow", manager.GetSprayName(1));
                Assert.Equal("Fall", manager.GetBehaviorName(0));
                Assert.Equal(3, manager.GetParticleColorsUsed("Red peony"));
                Assert.Equal(1, manager.GetParticleColorsUsed("Gold willow"));
                Assert.False(manager.HaveParticleCustomData("Red peony"));
                Assert.True(manager.HaveParticleCustomData("Gold willow"));
                Assert.Equal(2, manager.GetBehaviorInformationCount(0));
                Assert.Equal("Drag", manager.GetBehaviorInformationName(0, 1));
                Assert.Equal("9.8", manager.GetBehaviorInformationValue(0, "Gravity"));
                Assert.Equal("0.5", manager.GetBehaviorInformationValue(0, 1));
                Assert.Equal(8, manager.GetParticleSnapshot(0, 8, 4).Width);
            }
        }

        [Fact]
        public void ParticleManagerAnswersEmptyForWhatIsNotThere()
        {
            using (BrilaTix.ParticleManager manager = new BrilaTix.ParticleManager())
            {
                // A missing file must throw FileNotFoundException, and behavior queries made
                // before any successful load answer 0.
                Assert.Throws<FileNotFoundException>(() => manager.Load(LibraryFile() + ".missing"));
                Assert.Equal(0, manager.GetBehaviorInformationCount(0));

                // Loading the same file twice in a row must still leave "Red peony" at index 0.
                manager.Load(LibraryFile());
                manager.Load(LibraryFile());
                Assert.Equal("Red peony", manager.GetParticleName(0));
                // Unknown names, out-of-range indexes and unknown keys answer 0, false or an empty
                // string instead of throwing. Behavior 0 has two entries, so entry index 2 is past
                // the end.
                Assert.Equal(0, manager.GetParticleColorsUsed("Blue"));
                Assert.False(manager.HaveParticleCustomData("Blue"));
                Assert.Equal(0, manager.GetBehaviorInformationCount(1));
                Assert.Equal("", manager.GetBehaviorInformationName(0, 2));
                Assert.Equal("", manager.GetBehaviorInformationValue(0, "Wind"));
                Assert.Equal("", manager.GetBehaviorInformationValue(1, 0));
            }
        }

        /// <summary>
        /// Each spray node's colour index and custom size equal its position (0, 1, 2), so the
        /// executer test can tell which nodes survive the boolean mask passed to InitLibrary.
        /// </summary>
        static ParticleLibrary NewLibrary()
        {
            ParticleLibrary library = new ParticleLibrary();
            library.Name = "Managed";
            Spray spray = library.CreateSpray("Peony");
            for (int i = 0; i < 3; i++)
            {
                SprayDataNode node = new SprayDataNode();
                node.ColorIndex = i;
                node.CustomSize = i;
                spray.NodeList.Nodes.Add(node);
            }
            PolygonContainer mesh = library.CreatePolygonContainer("Cube");
            mesh.CreateVertex().X = 2;
            mesh.CreatePolygon()[1] = 1;
            library.CreateAppearanceContainer("Glow").AddAppearance("Soft", 3, 0.5f);
            library.CreateBehavior("Fall");
            return library;
        }

        [Fact]
        public unsafe void ExecuterHandsTheTestParticleAndShellToTheEngine()
        {
            ParticleExecuter executer = new ParticleExecuter();
            // The last entry of Module1.particleManagers is read as the native engine of the
            // executer just created. The closing assertion checks that Dispose removes this same
            // pointer.
            MiveBex_Fireworks.ParticleEngine.ParticleManager* engine =
                (MiveBex_Fireworks.ParticleEngine.ParticleManager*)(IntPtr)Module1.particleManagers[Module1.particleManagers.Count - 1];
            executer.SetColor(1, 255, 128, 0);
            executer.SetTestingTailLength(5);
            executer.SetTestingDuration(1500);

            // The mask { true, false, true } is expected to drop the middle spray node. The native
            // spray then holds 2 nodes, and the second has custom size 2, which was node 2's size.
            // Behavior "Fall" is attached with activation time 250 and six custom values, the last
            // of which is 6.
            executer.InitLibrary(NewLibrary(), "Peony", "Glow", "Cube", "Fall", 250, new[] { 1, 2, 3, 4, 5, 6 }, 0.5f, new[] { true, false, true });

            MiveBex_Fireworks.Particles.ParticleLibrary* pg_library = engine->particleLibrary;
            Assert.Equal("Managed", General.PGString_To_NETString(&pg_library->name));
            // This reaches the first vertex of the first polygon container, whose X was set to 2
            // in NewLibrary.
            Assert.Equal(2f, ((MiveBex_Fireworks.Particles.ParticleVertex*)((MiveBex_Fireworks.Particles.PolygonContainer*)pg_library->polygonContainers.items[0])->vertices.items[0])->x);
            Assert.Equal(1, pg_library->appearanceContainers.count);
            MiveBex_Fireworks.Particles.Particle* particle = Module1._ParticleLibrary_GetParticle(pg_library, 0);
            Assert.Equal("Peony", General.PGString_To_NETString(&particle->sprayName));
            Assert.Equal("Cube", General.PGString_To_NETString(&particle->polygonContainerName));
            Assert.Equal("Glow", General.PGString_To_NETString(&particle->appearanceContainerName));
            Assert.Equal(0.5f, particle->polygonContainerResizeFactor);
            MiveBex_Fireworks.Particles.Spray* spray = Module1._ParticleLibrary_FindSpray(pg_library, &particle->sprayName);
            Assert.Equal(2, spray->nodes.count);
            Assert.Equal(2, ((MiveBex_Fireworks.Particles.SprayNode*)spray->nodes.items[1])->customSize);
            Assert.Equal("Fall", General.PGString_To_NETString(&Module1._ParticleLibrary_GetBehavior(pg_library, 0)->name));

            // The engine's shell library holds the generated test shell. Colour slot 1 carries the
            // 0xFF8000 set through SetColor, while slot 15 keeps 0xFFFFFF.
            Shell shell = Module1._ShellLibrary_Get(engine->shellLibrary).GetShell(0);
            Assert.Equal(200, shell.BaseCaliber);
            Assert.Equal(0xFF8000, shell.GetColorString()[1]);
            Assert.Equal(0xFFFFFF, shell.GetColorString()[15]);
            SphereLayer sphere = shell.GetMainVisibleLayers()[0] as SphereLayer;
            LayerParticle testParticle = sphere.particles[0];
            Assert.Equal(General.PGString_To_NETString(&particle->name), testParticle.particleName);
            Assert.Equal(1f, testParticle.y);
            Assert.Equal(5, testParticle.tailLength);
            Assert.Equal(1500, testParticle.duration);
            Assert.Equal(0xFF8000, testParticle.colors[1]);
            BehaviorLayer behavior = sphere.childrenList[0] as BehaviorLayer;
            Assert.Equal("Fall", behavior.behaviorName);
            Assert.Equal(250, behavior.activationTime);
            Assert.Equal(6, behavior.customValues[5]);

            // After SetTestingHeight(50) the base caliber is expected to be 100 instead of the
            // earlier 200. An empty behavior name leaves no behavior layer under the sphere and no
            // behavior in the native library. An all-true mask keeps all three spray nodes.
            executer.SetTestingHeight(50);
            executer.InitLibrary(NewLibrary(), "Peony", "Glow", "Cube", "", 0, new int[0], 1, new[] { true, true, true });
            shell = Module1._ShellLibrary_Get(engine->shellLibrary).GetShell(0);
            Assert.Equal(100, shell.BaseCaliber);
            Assert.Empty(shell.GetMainVisibleLayers()[0].childrenList);
            Assert.Equal(0, engine->particleLibrary->behaviors.count);
            particle = Module1._ParticleLibrary_GetParticle(engine->particleLibrary, 0);
            Assert.Equal(3, Module1._ParticleLibrary_FindSpray(engine->particleLibrary, &particle->sprayName)->nodes.count);

            // These camera, reset and renderer calls are only checked for finishing without an
            // exception.
            executer.MoveCamera(1, 2, 3);
            executer.RotateCamera(0, 90, 0);
            executer.ResetCamera();
            executer.ResetParticles();
            using (Renderer renderer = executer.GetRenderer())
            {
            }
            ParticleDescriptor descriptor = new ParticleDescriptor(4);
            descriptor.x[3] = 1.5f;
            descriptor.active[3] = true;
            Assert.Equal(1.5f, descriptor.x[3]);

            // The second Dispose must be tolerated, and afterwards the engine pointer must be gone
            // from Module1.particleManagers.
            executer.Dispose();
            executer.Dispose();
            Assert.DoesNotContain((IntPtr)engine, Module1.particleManagers.ToArray());
        }

        [Fact]
        public void ExecuterPlayPauseStop()
        {
            using (ParticleExecuter executer = new ParticleExecuter())
            {
                Assert.Equal(PARTICLE_EXECUTER_STATUS.STOP, executer.GetStatus());
                // Pause while stopped leaves the status at STOP. Only a playing executer moves to
                // PAUSE, and Play resumes from PAUSE.
                executer.Pause();
                Assert.Equal(PARTICLE_EXECUTER_STATUS.STOP, executer.GetStatus());
                executer.Play();
                Assert.Equal(PARTICLE_EXECUTER_STATUS.PLAY, executer.GetStatus());
                executer.Pause();
                Assert.Equal(PARTICLE_EXECUTER_STATUS.PAUSE, executer.GetStatus());
                executer.Play();
                Assert.Equal(PARTICLE_EXECUTER_STATUS.PLAY, executer.GetStatus());
                executer.Stop();
                Assert.Equal(PARTICLE_EXECUTER_STATUS.STOP, executer.GetStatus());
            }
        }
    }
}
