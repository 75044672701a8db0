using System;
using System.Windows.Forms;
using System.Drawing;

namespace BrilaTix.ParticleEngine
{
    using global::BrilaTix.Particles;
    using MiveBex_Framework.Math;
    using MiveBex_Framework.Collections;
    using MiveBex_Framework.Graphics;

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
        public int count;
        #endregion variables
        //#########################################

        #region private_methods
        private unsafe void AllocateArrays()
        {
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

        public ParticleDescriptor()
        {
            count = 1024;
            AllocateArrays();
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
        
        Color[] colors;
        int testingHeight;
        int testingTailLength;
        int testingDuration;
        #endregion variables
        //#########################################
        public void InitLibrary(ParticleLibrary library, string sprayName,
                                string appearanceName, string meshName, string behaviorName,
                                int behaviorActivationTime, int[] behaviorParams,
                                float meshResizeFactor, bool[] visibleSet
            )
        {
            SetParticleLibrary(library, sprayName, appearanceName, meshName, behaviorName, meshResizeFactor, visibleSet);
            CreateShellLibrary(behaviorName, behaviorActivationTime, behaviorParams);
        }

        public unsafe void ResetParticles()
        {
            Module1.atb(manager);
        }

        public void SetColor(int index, int r, int g, int b)
        {
            Color col = Color.FromArgb(r,g,b);

            colors[index] = col;
        }

        public void SetTestingHeight(int _height)
        {
            testingHeight = _height;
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
            cameraPos->x = cameraPos->x + dx;
            cameraPos->y = cameraPos->y + dy;
            cameraPos->z += dz;
        }

        public unsafe void RotateCamera(float rx, float ry, float rz)
        {
            cameraRot->x = cameraRot->x + rx;
            cameraRot->y = cameraRot->y + ry;
            cameraRot->z += rz;
        }
        //###################################################################
        public void Play()
        {
            if (playerStatus == PARTICLE_EXECUTER_STATUS.PAUSE)
            {
                startFrameTime = GetTimerValue();
            }

            playerStatus = PARTICLE_EXECUTER_STATUS.PLAY;
        }

        public void Pause()
        {
            if (playerStatus == PARTICLE_EXECUTER_STATUS.PLAY)
            {
                playerStatus = PARTICLE_EXECUTER_STATUS.PAUSE;
            }
        }

        public unsafe void Stop()
        {
            playerStatus = PARTICLE_EXECUTER_STATUS.STOP;

            Module1.atb(manager);
        }

        public PARTICLE_EXECUTER_STATUS GetStatus()
        {
            return playerStatus;
        }

        public unsafe Renderer GetRenderer()
        {
            Renderer renderer = new Renderer();
            renderer.AttachRender(render);
            return renderer;
        }

        protected virtual void Dispose(bool disposing)
        {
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
