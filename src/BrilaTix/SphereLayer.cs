/*
 * Models particles placed on a sphere. LayerParticle holds one particle's position, size, colors
 * and timing, and SphereLayer keeps a list of them with a Distribution whose opening sets the
 * sphere's scale. Coordinates are stored relative to that scale and are multiplied by opening when
 * hit-testing, so changing opening moves every particle. GetDots caches positions on its first
 * call and keeps returning that cache until ResetDots or CopyLayer discards it, so code that edits
 * particles must call ResetDots before reading dots again.
 */
namespace BrilaTix
{
    using System;
    using System.Collections.Generic;

    public class LayerParticle
    {
        public String particleName;
        public float x, y, z;
        public int colorIndex;
        /// <summary>
        /// Clone copies exactly 16 entries, so this array must keep at least 16 slots.
        /// </summary>
        public int[] colors;
        public int tailLength;
        public float size;
        public int duration = 1000;

        public LayerParticle()
        {
            z = 0;
            y = 0;
            x = 0;
            colorIndex = 0;
            tailLength = 0;
            size = 2;
            duration = 1000;
            particleName = "";
            colors = new int[16];
        }

        /// <summary>
        /// Returns an independent copy: the colors array is newly allocated and filled element by
        /// element, so changing the clone's colors leaves this particle untouched.
        /// </summary>
        public LayerParticle Clone()
        {
            LayerParticle lp = new LayerParticle();
            lp.particleName = particleName;
            lp.x = x;
            lp.y = y;
            lp.z = z;
            lp.colorIndex = colorIndex;
            lp.tailLength = tailLength;
            lp.size = size;
            lp.duration = duration;

            for (var i = 0; i < 16; i++)
            {
                lp.colors[i] = colors[i];
            }


            return lp;
        }

    }

    public class SphereLayer : Layer
    {
        /// <summary>
        /// Cache filled by GetDots; null means it will be rebuilt from particles on the next call.
        /// </summary>
        private List<StarLayerDot> precomputedDots = null;
        public Distribution distribution;
        public List<LayerParticle> particles;

        public SphereLayer(int _ID)
            : base(_ID)
        {
            type = (int)COMPONENT_KIND.FREEHAND_STAR;
            particles = new List<LayerParticle>();
            distribution = new Distribution();
            layerColor = 0xFFFFFF;
            precomputedDots = null;
            ResetLayer();
        }

        public SphereLayer()
        {
            type = (int)COMPONENT_KIND.FREEHAND_STAR;
            particles = new List<LayerParticle>();
            distribution = new Distribution();
            layerColor = 0xFFFFFF;
            precomputedDots = null;
            ResetLayer();
        }

        public override void CopyLayer(Layer source)
        {
            particles = new List<LayerParticle>();
            for (var i = 0; i < ((SphereLayer)source).particles.Count; i++)
            {
                particles.Add(((SphereLayer)source).particles[i].Clone());
            }
            // The distribution is cloned rather than shared with the source.
            distribution = ((SphereLayer)source).distribution.Clone();
            layerColor = ((SphereLayer)source).layerColor;
            name = source.name;
            type = source.type;
            precomputedDots = null;
        }

        /// <summary>
        /// Returns the cached list itself, so it reflects particles only as they were when the
        /// cache was built; x, y, z and size are copied without scaling.
        /// </summary>
        public override List<StarLayerDot> GetDots()
        {
            if (precomputedDots == null)
            {
                precomputedDots = new List<StarLayerDot>();
                for (var i = 0; i < particles.Count; i++)
                {
                    var dot = new StarLayerDot();
                    dot.x = particles[i].x;
                    dot.y = particles[i].y;
                    dot.z = particles[i].z;
                    dot.size = particles[i].size;
                    precomputedDots.Add(dot);
                }
            }
            return precomputedDots;
        }

        public override float GetSphereSize()
        {
            return (float)distribution.opening;
        }

        public override int GetDotCount()
        {
            return particles.Count;
        }

        public override void ResetDots()
        {
            precomputedDots = null;
        }

        /// <summary>
        /// Needs particles and distribution to exist, which both constructors ensure by creating
        /// them first. It restores the distribution defaults, with opening 100, and removes all
        /// particles.
        /// </summary>
        public override void ResetLayer()
        {
            name = "Freehand Star";
            distribution.alpha = 0;
            distribution.beta = 90;
            distribution.creationType = (int)CREATION_TYPE.AROUND_CENTER;
            distribution.distributionAccuracy = 100;
            distribution.height = 180;
            distribution.opening = 100;
            distribution.openingVariation = 0;
            distribution.surfaceType = (int)SURFACE_TYPE.CIRCLE;
            distribution.width = 360;

            particles.Clear();
            layerColor = 0xFFFFFF;
        }

        /// <summary>
        /// Scales both the pointer and each particle by opening, then compares their 3D distance
        /// with half of particle size plus radius. With opening 100, a particle at (0.1, 0, 0) of
        /// size 4 lies at (10, 0, 0), and a pointer at (0.12, 0, 0) lies at (12, 0, 0), a distance
        /// of 2. That hits for radius 1 (limit 2.5) but not for radius 0 (limit 2).
        /// </summary>
        public override bool CheckDot(float mx, float my, float mz, float radius)
        {
            double sphereSize = distribution.opening;
            mx = (float)(mx * sphereSize);
            my = (float)(my * sphereSize);
            mz = (float)(mz * sphereSize);
            for (var i = 0; i < particles.Count; i++)
            {
                float x, y, z;
                LayerParticle lp = particles[i];
                sphereSize = distribution.opening;
                x = (float)(lp.x * sphereSize);
                y = (float)(lp.y * sphereSize);
                z = (float)(lp.z * sphereSize);

                double dx = x - mx;
                double dy = y - my;
                double dz = z - mz;
                float dist = (float)Math.Sqrt(dy * dy + dx * dx + dz * dz);

                if (dist < ((double)particles[i].size + radius) * 0.5)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same test as CheckDot and returns the index of the first matching particle in
        /// list order, or -1 if none matches.
        /// </summary>
        public override int GetDotIndex(float mx, float my, float mz, float radius)
        {
            double sphereSize = distribution.opening;
            mx = (float)(mx * sphereSize);
            my = (float)(my * sphereSize);
            mz = (float)(mz * sphereSize);
            for (var i = 0; i < particles.Count; i++)
            {
                float x, y, z;
                LayerParticle lp = particles[i];
                sphereSize = distribution.opening;
                x = (float)(lp.x * sphereSize);
                y = (float)(lp.y * sphereSize);
                z = (float)(lp.z * sphereSize);

                double dx = x - mx;
                double dy = y - my;
                double dz = z - mz;
                float dist = (float)Math.Sqrt(dy * dy + dx * dx + dz * dz);

                if (dist < ((double)particles[i].size + radius) * 0.5)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds each particle to dest1 when the chosen coordinate is zero or positive, and to dest2
        /// otherwise; HORIZONTAL tests y, VERTICAL tests z and DEPTH tests x. The same
        /// LayerParticle objects are added rather than clones, so the destinations share them with
        /// this layer, whose own list is left unchanged. Particles already in the destinations are
        /// kept, and a split type without a case adds nothing.
        /// </summary>
        public void SplitSphereLayer(DISTRIBUTION_SPLIT_TYPE splitType, SphereLayer dest1, SphereLayer dest2 )
        {
            switch( splitType )
            {
                case DISTRIBUTION_SPLIT_TYPE.HORIZONTAL:
                    for (var i = 0; i < particles.Count; i++)
                    {
                        if (particles[i].y >= 0)
                            dest1.particles.Add(particles[i]);
                        else
                            dest2.particles.Add(particles[i]);
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.VERTICAL:
                    for (var i = 0; i < particles.Count; i++)
                    {
                        if (particles[i].z >= 0)
                            dest1.particles.Add(particles[i]);
                        else
                            dest2.particles.Add(particles[i]);
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.DEPTH:
                    for (var i = 0; i < particles.Count; i++)
                    {
                        if (particles[i].x >= 0)
                            dest1.particles.Add(particles[i]);
                        else
                            dest2.particles.Add(particles[i]);
                    }
                    break;
            }
        }
    }
}
