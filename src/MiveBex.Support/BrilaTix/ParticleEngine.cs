/*
 * Drives a native particle preview for a single test particle. ParticleDescriptor allocates
 * parallel native arrays holding each particle's position, size, angle, color and active flag.
 * ParticleExecuter owns a native particle manager, a software renderer and two camera vectors.
 * InitLibrary copies a managed ParticleLibrary into a fresh native particle library, builds a
 * one-shell native shell library around the test particle, and hands both libraries to the
 * manager. The color, height, tail length and duration setters only change managed fields, so they
 * take effect at the next InitLibrary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace BrilaTix.ParticleEngine
{
    using global::BrilaTix.Particles;
    using MiveBex_Framework.Math;
    using MiveBex_Framework.Collections;
    using MiveBex_Framework.Graphics;

    /// <summary>
    /// Structure-of-arrays storage: element i of every pointer belongs to particle i, for i from 0
    /// to count - 1. The arrays are freed only by the finalizer.
    /// </summary>
    public class ParticleDescriptor
    {
        //#########################################
        #region variables
        public unsafe float* x;
        public unsafe float* y;
        public unsafe float* z;
        public unsafe float* size;
        public unsafe float* currentAngle;
        public unsafe int* color;
        public unsafe bool* active;
        /// <summary>
        /// Capacity used for every allocation. It must be set before AllocateArrays runs.
        /// </summary>
        public int count;
        #endregion variables
        //#########################################

        #region private_methods
        private unsafe void AllocateArrays()
        {
            // A count of up to 0x3FFFFFFF keeps count * 4 within uint. For example, 1024 requests
            // 4096 bytes. A larger or negative count (a negative value cast to uint is huge)
            // requests uint.MaxValue instead of a wrapped size.
            x = (float*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(float)) : uint.MaxValue);
            y = (float*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(float)) : uint.MaxValue);
            z = (float*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(float)) : uint.MaxValue);
            size = (float*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(float)) : uint.MaxValue);
            currentAngle = (float*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(float)) : uint.MaxValue);
            color = (int*)Module1.@new((uint)count <= 0x3FFFFFFFu ? (uint)(count * sizeof(int)) : uint.MaxValue);
            active = (bool*)Module1.@new((uint)(count * sizeof(bool)));
        }
        #endregion private_methods

        #region constructor
        public ParticleDescriptor(int n)
        {
            count = n;
            AllocateArrays();
        }

        /// <summary>
        /// Default capacity is 1024 particles.
        /// </summary>
        public ParticleDescriptor()
        {
            count = 1024;
            AllocateArrays();
        }

        unsafe ~ParticleDescriptor()
        {
            Module1.delete(x);
            Module1.delete(y);
            Module1.delete(z);
            Module1.delete(size);
            Module1.delete(currentAngle);
            Module1.delete(color);
            Module1.delete(active);
        }
        #endregion constructor
    }

    public partial class ParticleExecuter : IDisposable
    {
        //#########################################
        #region variables
        unsafe MiveBex_Fireworks.ParticleEngine.ParticleManager* manager;
        unsafe MiveBex_Framework.Graphics.SoftwareRender* render;
        unsafe Vector3* cameraPos;
        unsafe Vector3* cameraRot;
        int currentRunningTime;
        int startFrameTime;
        PARTICLE_EXECUTER_STATUS playerStatus;
        unsafe MiveBex_Fireworks.Shells.ShellLibrary* pg_shellLibrary;
        unsafe MiveBex_Fireworks.Particles.ParticleLibrary* pg_particleLibrary;
        float caliber;
        
        /// <summary>
        /// Sixteen color slots, all white by default. SetColor indexes this array, so its index
        /// must be 0 to 15.
        /// </summary>
        Color[] colors;
        int testingHeight;
        int testingTailLength;
        int testingDuration;
        /// <summary>
        /// Shared name that ties the particle added to the native particle library to the
        /// LayerParticle placed in the shell.
        /// </summary>
        const string testParticleName = "TestParticle";
        #endregion variables
        //#########################################
        public unsafe ParticleExecuter()
        {
            // The camera vectors must be allocated before ResetCamera, which writes through these
            // pointers.
            manager = Module1._ParticleManager_New();
            render = (SoftwareRender*)Module1.@new((uint)sizeof(SoftwareRender));
            cameraPos = (Vector3*)Module1.@new((uint)sizeof(Vector3));
            cameraRot = (Vector3*)Module1.@new((uint)sizeof(Vector3));
            ResetCamera();

            colors = new Color[16];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.White;
            }

            // With the default height of 100, SetTestingHeight gives a caliber of 200. The tail
            // length keeps its field default of 0 until it is set.
            playerStatus = PARTICLE_EXECUTER_STATUS.STOP;
            SetTestingHeight(100);
            testingDuration = 1000;
        }

        private int GetTimerValue()
        {
            return Environment.TickCount;
        }

        /// <summary>
        /// Replaces the native particle library with a copy of the given library: header, meshes,
        /// appearances and particles. It then adds the named spray holding only the visible nodes,
        /// the optional behavior, and a test particle that refers to the spray, mesh and
        /// appearance.
        /// </summary>
        private unsafe void SetParticleLibrary(ParticleLibrary library, string sprayName, string appearanceName,
                                               string meshName, string behaviorName, float meshResizeFactor, bool[] visibleSet)
        {
            MiveBex_Framework.Collections.String* pg_string;

            Module1._ParticleLibrary_Delete(pg_particleLibrary);
            pg_particleLibrary = Module1._ParticleLibrary_New();

            library.SaveHeader(pg_particleLibrary);
            library.SaveMeshes(pg_particleLibrary);
            library.SaveAppearances(pg_particleLibrary);
            library.SaveParticles(pg_particleLibrary);

            // Each temporary native string is deleted right after the call that uses it.
            pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(sprayName);
            MiveBex_Fireworks.Particles.Spray* pg_spray = Module1._ParticleLibrary_AddSpray(pg_particleLibrary, pg_string);
            Module1.PGString_Delete(pg_string);

            // If the managed library has no spray with this name, the native spray added above
            // stays without nodes.
            Spray spray = library.get_Spray(sprayName);
            if (spray != null)
            {
                for (int i = 0; i < spray.NodeList.Nodes.Count; i++)
                {
                    // visibleSet must have at least as many entries as the spray has nodes. Hidden
                    // nodes are skipped, so the native node indices close up: hiding node 1 of
                    // three makes managed node 2 native node 1.
                    if (visibleSet[i])
                    {
                        SprayDataNode node = spray.NodeList.Nodes[i] as SprayDataNode;
                        MiveBex_Fireworks.Particles.SprayNode* pg_node = Module1._Spray_AddNode(pg_spray);

                        pg_node->colorIndex = node.ColorIndex;
                        pg_node->customAmplitude = node.CustomAmplitude;
                        pg_node->customSize = node.CustomSize;
                    }
                }
            }

            // An empty behavior name adds no behavior. CreateShellLibrary checks the same
            // condition to decide whether to add a behavior layer.
            if (behaviorName.Length > 0)
            {
                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(behaviorName);
                Module1._ParticleLibrary_AddBehavior(pg_particleLibrary, pg_string);
                Module1.PGString_Delete(pg_string);
            }

            pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(testParticleName);
            MiveBex_Fireworks.Particles.Particle* pg_particle = Module1._ParticleLibrary_AddParticle(pg_particleLibrary, pg_string);
            Module1.PGString_Delete(pg_string);

            // This overload writes straight into the particle's string field, so no temporary is
            // deleted.
            General.NETString_To_PGString(sprayName, &pg_particle->sprayName);
            General.NETString_To_PGString(meshName, &pg_particle->polygonContainerName);
            General.NETString_To_PGString(appearanceName, &pg_particle->appearanceContainerName);
            pg_particle->polygonContainerResizeFactor = meshResizeFactor;

            // From here the manager uses the newly built library.
            manager->particleLibrary = pg_particleLibrary;
        }

        /// <summary>
        /// Builds a one-shell library from the current caliber, colors, tail length and duration,
        /// converts it to a native shell library, and gives that to the manager.
        /// </summary>
        private unsafe void CreateShellLibrary(string behaviorName, int behaviorActivationTime, int[] behaviorParams)
        {
            Shell shell = new Shell();
            shell.BaseCaliber = caliber;

            List<int> colorList = new List<int>();
            for (int i = 0; i < colors.Length; i++)
            {
                // Masking drops the alpha byte, so white (0xFFFFFFFF) becomes 0x00FFFFFF.
                colorList.Add(colors[i].ToArgb() & 0xFFFFFF);
            }
            shell.SetColorString(colorList);

            // The star layer sits under parent 0. It holds one particle named after the test
            // particle created in SetParticleLibrary.
            int sphereID = shell.NewLayer(0, (int)COMPONENT_KIND.FREEHAND_STAR);
            SphereLayer sphereLayer = shell.GetLayer(sphereID) as SphereLayer;

            LayerParticle particle = new LayerParticle();
            particle.particleName = testParticleName;
            particle.y = 1;
            particle.tailLength = testingTailLength;
            particle.duration = testingDuration;
            for (int i = 0; i < colorList.Count; i++)
            {
                particle.colors[i] = colorList[i];
            }
            sphereLayer.particles.Add(particle);

            if (behaviorName.Length > 0)
            {
                // The behavior layer is created as a child of the star layer.
                BehaviorLayer behaviorLayer = shell.GetLayer(shell.NewLayer(sphereID, (int)COMPONENT_KIND.BEHAVIOR)) as BehaviorLayer;

                behaviorLayer.behaviorName = behaviorName;
                behaviorLayer.activationTime = behaviorActivationTime;
                // Copies up to the shorter of the two lengths. For example, 3 parameters fill only
                // the first 3 custom values and the rest keep their defaults.
                for (int i = 0; i < behaviorLayer.customValues.Length && i < behaviorParams.Length; i++)
                {
                    behaviorLayer.customValues[i] = behaviorParams[i];
                }
            }

            ShellLibrary shellLibrary = new ShellLibrary();
            shellLibrary.AddShell(shell);

            // The previous native shell library is deleted before the new one is created from the
            // managed shellLibrary.
            Module1._ShellLibrary_Delete(pg_shellLibrary);
            pg_shellLibrary = Module1._ShellLibrary_New(shellLibrary);
            manager->shellLibrary = pg_shellLibrary;
        }

        /// <summary>
        /// Deletes the manager first and then the libraries it pointed at. The fields are then
        /// nulled so that later calls see null pointers rather than freed ones.
        /// </summary>
        private unsafe void Release()
        {
            Module1._ParticleManager_Delete(manager);
            Module1._ParticleLibrary_Delete(pg_particleLibrary);
            Module1._ShellLibrary_Delete(pg_shellLibrary);
            Module1.delete(render);
            Module1.delete(cameraPos);
            Module1.delete(cameraRot);

            manager = null;
            pg_particleLibrary = null;
            pg_shellLibrary = null;
            render = null;
            cameraPos = null;
            cameraRot = null;
        }

        public void InitLibrary(ParticleLibrary library, string sprayName,
                                string appearanceName, string meshName, string behaviorName,
                                int behaviorActivationTime, int[] behaviorParams,
                                float meshResizeFactor, bool[] visibleSet
            )
        {
            SetParticleLibrary(library, sprayName, appearanceName, meshName, behaviorName, meshResizeFactor, visibleSet);
            // Must follow SetParticleLibrary: the shell refers to the test particle and behavior
            // registered there.
            CreateShellLibrary(behaviorName, behaviorActivationTime, behaviorParams);
        }

        public unsafe void ResetParticles()
        {
            Module1._ParticleManager_ResetParticles(manager);
        }

        public void SetColor(int index, int r, int g, int b)
        {
            Color col = Color.FromArgb(r,g,b);

            // Takes effect only at the next InitLibrary, when CreateShellLibrary reads the array.
            colors[index] = col;
        }

        public void SetTestingHeight(int _height)
        {
            testingHeight = _height;
            // The caliber is twice the height, so 150 gives 300.0f.
            caliber = _height * 2.0f;
        }
        public void SetTestingTailLength(int _len)
        {
            testingTailLength = _len;
        }
        public void SetTestingDuration(int _dur)
        {
            testingDuration = _dur;
        }
        public unsafe void ResetCamera()
        {
            // Default view: 100 units up and 1500 units back along negative z, with no rotation.
            cameraPos->x = 0.0f;
            cameraPos->y = 100.0f;
            cameraPos->z = -1500.0f;

            cameraRot->x = 0.0f;
            cameraRot->y = 0.0f;
            cameraRot->z = 0.0f;
        }
        //###################################################################
        public unsafe void MoveCamera(float dx, float dy, float dz)
        {
            // Moves are relative, so repeated calls accumulate until ResetCamera.
            cameraPos->x += dx;
            cameraPos->y += dy;
            cameraPos->z += dz;
        }

        public unsafe void RotateCamera(float rx, float ry, float rz)
        {
            cameraRot->x += rx;
            cameraRot->y += ry;
            cameraRot->z += rz;
        }
        //###################################################################
        public void Play()
        {
            // Resuming from PAUSE restarts the frame timer at the current tick count. Coming from
            // STOP leaves startFrameTime unchanged.
            if (playerStatus == PARTICLE_EXECUTER_STATUS.PAUSE)
            {
                startFrameTime = GetTimerValue();
            }

            playerStatus = PARTICLE_EXECUTER_STATUS.PLAY;
        }

        public void Pause()
        {
            // Pause has an effect only while playing, so pausing from STOP does nothing.
            if (playerStatus == PARTICLE_EXECUTER_STATUS.PLAY)
            {
                playerStatus = PARTICLE_EXECUTER_STATUS.PAUSE;
            }
        }

        public unsafe void Stop()
        {
            // Stop works from any state and clears all particles in the manager.
            playerStatus = PARTICLE_EXECUTER_STATUS.STOP;

            Module1._ParticleManager_ResetParticles(manager);
        }

        public PARTICLE_EXECUTER_STATUS GetStatus()
        {
            return playerStatus;
        }

        public unsafe Renderer GetRenderer()
        {
            // The returned Renderer shares this object's SoftwareRender pointer without owning it,
            // so it is valid only until this executer is disposed.
            Renderer renderer = new Renderer();
            renderer.AttachRender(render);
            return renderer;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only on an explicit Dispose, not when disposing is false.
            if (disposing)
                Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
