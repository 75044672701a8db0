/*
 * Wraps a raw native render pointer in a disposable handle. AttachRender stores the pointer and
 * sets the mapped flag, and Dispose clears both.
 */
using System;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Serialization;

namespace BrilaTix
{
    using global::BrilaTix.Particles;
    using global::BrilaTix.ParticleEngine;

    public partial class Renderer : IDisposable
    {
        #region variables
        /// <summary>
        /// Borrowed pointer: this class never allocates or frees it.
        /// </summary>
        private unsafe void* render;
        private bool mapped;
        #endregion

        #region .ctor
        public unsafe Renderer()
        {
            render = null;
            mapped = false;
        }
        #endregion
        #region methods
        public unsafe void AttachRender(void * ptr)
        {
            render = ptr;
            mapped = true;
        }

        /// <summary>
        /// Only forgets the pointer. The memory behind it stays with whoever allocated it, so
        /// disposing a Renderer leaves that object alive.
        /// </summary>
        private unsafe void Release()
        {
            render = null;
            mapped = false;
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
        #endregion
    }

}
