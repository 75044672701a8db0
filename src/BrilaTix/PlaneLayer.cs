/*
 * Describes a flat plane of particles placed by a pan/tilt origin, a distance and a width and
 * height, and hit-tests those particles against a pointer. Particle x and y are stored in
 * plane-relative units and are multiplied by width and height only when testing, so resizing the
 * plane moves every particle with it. CheckDot and GetDotIndex share one test: the first reports
 * whether any particle matches, the second which one.
 */
using System;
using System.Collections.Generic;

namespace BrilaTix
{
    public class PlaneLayer : Layer
    {
        public List<LayerParticle> particles;
        public float planeOriginPan;
        public float planeOriginTilt;
        public float planeDistance;
        public float planeSizeWidth;
        public float planeSizeHeight;

        public PlaneLayer(int _ID)
            : base(_ID)
        {
            type = (int)COMPONENT_KIND.PLANE;
            particles = new List<LayerParticle>();
            planeOriginTilt = 0;
            planeOriginPan = 0;
            planeDistance = 50;
            planeSizeWidth = 50;
            planeSizeHeight = 50;
            layerColor = 0xFFFFFF;
            // particles must already exist at this point, because ResetLayer clears it.
            ResetLayer();
        }

        public PlaneLayer()
        {
            type = (int)COMPONENT_KIND.PLANE;
            particles = new List<LayerParticle>();
            planeOriginTilt = 0;
            planeOriginPan = 0;
            planeDistance = 50;
            planeSizeWidth = 50;
            planeSizeHeight = 50;
            layerColor = 0xFFFFFF;
            ResetLayer();
        }


        public override void CopyLayer(Layer source)
        {
            // Builds a new list of cloned particles, so later edits to this layer never change the
            // source's particles.
            particles = new List<LayerParticle>();

            for (var i = 0; i < ((PlaneLayer)source).particles.Count; i++)
            {
                particles.Add(((PlaneLayer)source).particles[i].Clone());
            }
            planeOriginPan = ((PlaneLayer)source).planeOriginPan;
            planeOriginTilt = ((PlaneLayer)source).planeOriginTilt;
            planeDistance = ((PlaneLayer)source).planeDistance;
            planeSizeWidth = ((PlaneLayer)source).planeSizeWidth;
            planeSizeHeight = ((PlaneLayer)source).planeSizeHeight;
        }

        public override void ResetLayer()
        {
            name = "Plane";
            particles.Clear();
            planeOriginPan = 0;
            planeOriginTilt = 0;
            planeDistance = 50;
            planeSizeWidth = 50;
            planeSizeHeight = 50;
            layerColor = 0xFFFFFF;
        }

        /// <summary>
        /// mx and my are plane-relative like particle coordinates, and mz is ignored. A hit is a
        /// distance below half of particle size plus radius. With width and height 50, a particle
        /// at (0.5, 0.5) of size 2 sits at (25, 25), and a pointer at (0.52, 0.5) sits at (26, 25),
        /// a distance of 1. That hits for radius 1 (limit 1.5) but not for radius 0 (limit 1).
        /// </summary>
        public override bool CheckDot(float mx, float my, float mz, float radius)
        {
            mx = planeSizeWidth * mx;
            my = planeSizeHeight * my;

            for (var i = 0; i < particles.Count; i++)
            {
                float x, y;
                x = particles[i].x * planeSizeWidth;
                y = particles[i].y * planeSizeHeight;

                double dx = x - mx;
                double dy = y - my;
                float dist = (float)Math.Sqrt(dy * dy + dx * dx);

                if (dist < ((double)particles[i].size + radius) * 0.5)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same test as CheckDot and returns the index of the first matching particle in
        /// list order, or -1 when none matches, including when the list is empty.
        /// </summary>
        public override int GetDotIndex(float mx, float my, float mz, float radius)
        {
            mx = planeSizeWidth * mx;
            my = planeSizeHeight * my;

            for (var i = 0; i < particles.Count; i++)
            {
                float x, y;
                x = particles[i].x * planeSizeWidth;
                y = particles[i].y * planeSizeHeight;

                double dx = x - mx;
                double dy = y - my;
                float dist = (float)Math.Sqrt(dy * dy + dx * dx);

                if (dist < ((double)particles[i].size + radius) * 0.5)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
