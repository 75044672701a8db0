/*
 * Layers are typed by a COMPONENT_KIND code and described angularly by a Distribution.
 * Distribution.GetDots turns pan, tilt and angular spans into dots on the unit sphere, which
 * StarLayer and ShellLayer cache. SplitDistribution divides a layer's dots at zero along one axis.
 * It then refits each destination's distribution to its half by a brute-force search that
 * generates candidate dots through a scratch StarLayer and compares 10-degree grid coverage.
 * CanSplit reports in advance whether both halves would be non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BrilaTix
{
    /// <summary>
    /// One point of a layer's pattern. Dots from Distribution.GetDots lie on the unit sphere, with
    /// y the sine of the elevation, and size is copied from the argument to GetDots.
    /// </summary>
    public class StarLayerDot
    {
        public float x;
        public float y;
        public float z;
        public float size;

        public StarLayerDot()
        {
            x = y = z = size = 0;
        }
    }

    /// <summary>
    /// alpha and beta are pan and tilt in degrees; width and height are the full angular spans in
    /// degrees. GetDots reads only surfaceType, creationType, alpha, beta, width and height, while
    /// Clone copies all nine fields.
    /// </summary>
    public class Distribution
    {
        public int surfaceType;
        public int creationType;
        public double alpha;
        public double beta;
        public double width;
        public double height;
        public double opening;
        public int openingVariation;
        public int distributionAccuracy;

        public Distribution(double pan, double tilt, double surfaceWidth, double surfaceHeight, SURFACE_TYPE _surfaceType, CREATION_TYPE _creationType)
        {
            alpha = pan;
            beta = tilt;
            width = surfaceWidth;
            height = surfaceHeight;
            surfaceType = (int)_surfaceType;
            creationType = (int)_creationType;
        }

        public Distribution()
        {
           
        }

        public Distribution Clone()
        {
            Distribution result = new Distribution();

            result.surfaceType = surfaceType;
            result.creationType = creationType;
            result.alpha = alpha;
            result.beta = beta;
            result.width = width;
            result.height = height;
            result.opening = opening;
            result.openingVariation = openingVariation;
            result.distributionAccuracy = distributionAccuracy;

            return result;
        }

        /// <summary>
        /// Places count dots on a spherical cap around the axis set by pan and tilt; half of width
        /// (and of height for an ellipse) is the cap's angular radius. OUTSIDE spaces dots evenly
        /// round the rim; other creation types fill the cap with a golden-angle spiral. A count of
        /// 0 returns an empty list.
        /// </summary>
        public List<StarLayerDot> GetDots(int count, float size)
        {
            List<StarLayerDot> dots = new List<StarLayerDot>();
            double pan = alpha * Math.PI / 180;
            double tilt = beta * Math.PI / 180;
            double acrossRadius = width * 0.5 * Math.PI / 180;
            double upRadius = height * 0.5 * Math.PI / 180;
            // The golden angle is about 2.39996 rad (137.5 degrees). Turning each dot by this
            // amount keeps the spiral from lining up into spokes.
            double goldenAngle = Math.PI * (3 - Math.Sqrt(5));

            for (int i = 0; i < count; i++)
            {
                double angle, radius, distance;

                if (creationType == (int)CREATION_TYPE.OUTSIDE)
                    angle = 2 * Math.PI * i / count;
                else
                    angle = i * goldenAngle;

                // This is the polar radius of an ellipse with semi-axes acrossRadius and upRadius:
                // angle 0 gives acrossRadius and angle pi/2 gives upRadius. Any other surface type
                // uses acrossRadius alone and ignores height.
                if (surfaceType == (int)SURFACE_TYPE.ELLIPSE)
                    radius = acrossRadius * upRadius / Math.Sqrt(Math.Pow(upRadius * Math.Cos(angle), 2) + Math.Pow(acrossRadius * Math.Sin(angle), 2));
                else
                    radius = acrossRadius;

                // Spiral dots take equal-area steps because 1 - cos(distance) grows linearly with
                // i. With width 360 the radius is pi, so dot i of 4 sits at acos(1 - (i+0.5)/4*2),
                // from about 41 degrees (i = 0) to 139 degrees (i = 3).
                if (creationType == (int)CREATION_TYPE.OUTSIDE)
                    distance = radius;
                else
                    distance = Math.Acos(1 - (i + 0.5) / count * (1 - Math.Cos(radius)));

                double centre = Math.Cos(distance);
                double across = Math.Sin(distance) * Math.Cos(angle);
                double up = Math.Sin(distance) * Math.Sin(angle);

                StarLayerDot dot = new StarLayerDot();
                // Rotates the local frame so that its axis points at (cos pan*cos tilt, sin tilt,
                // sin pan*cos tilt). The three basis vectors are orthonormal, so each dot has
                // length 1 up to rounding. With pan 0 and tilt 90, a dot on the axis lands at y =
                // 1.
                dot.x = (float)(centre * Math.Cos(pan) * Math.Cos(tilt) - across * Math.Sin(pan) - up * Math.Cos(pan) * Math.Sin(tilt));
                dot.y = (float)(centre * Math.Sin(tilt) + up * Math.Cos(tilt));
                dot.z = (float)(centre * Math.Sin(pan) * Math.Cos(tilt) + across * Math.Cos(pan) - up * Math.Sin(pan) * Math.Sin(tilt));
                dot.size = size;
                dots.Add(dot);
            }

            return dots;
        }
    }

    /// <summary>
    /// Base for every layer kind. type holds the COMPONENT_KIND code set by each subclass
    /// constructor, and the split code switches on it. The virtual members are empty defaults;
    /// StarLayer and ShellLayer supply dots and distributions.
    /// </summary>
    public class Layer
    {
        public int ID;
        public string name;
        public int type;
        public ArrayList childrenList;
        public int layerColor;
        public int layerStep;

        /// <summary>
        /// Shared by both constructors. type, layerColor and layerStep stay 0 here until a subclass
        /// sets them.
        /// </summary>
        private void InitLayer(int _ID)
        {
            name = "";
            childrenList = new ArrayList();
            ID = _ID;
        }

        /// <summary>
        /// Fits distribution to a set of unit-sphere dots. The bounding-box centre gives pan and
        /// tilt. Then each surface type from CIRCLE to ELLIPSE, creation type from AROUND_CENTER to
        /// OUTSIDE, width and height is tried with 200 generated dots and scored by the 10-degree
        /// cells it shares with the input. The method needs at least one dot, since dots[0] seeds
        /// the bounds.
        /// </summary>
        private void GetDistributionFromDots(List<StarLayerDot> dots, Distribution distribution)
        {
            StarLayer layer;
            float minX, maxX;
            float minY, maxY;
            float minZ, maxZ;

            minX = maxX = dots[0].x;
            minY = maxY = dots[0].y;
            minZ = maxZ = dots[0].z;

            for (int i = 1; i < dots.Count; i++)
            {
                if (dots[i].x < minX) minX = dots[i].x;
                if (dots[i].y < minY) minY = dots[i].y;
                if (dots[i].z < minZ) minZ = dots[i].z;

                if (dots[i].x > maxX) maxX = dots[i].x;
                if (dots[i].y > maxY) maxY = dots[i].y;
                if (dots[i].z > maxZ) maxZ = dots[i].z;                
            }

            float xC = (float)((maxX + minX) * 0.5);
            float yC = (float)((maxY + minY) * 0.5);
            float zC = (float)((maxZ + minZ) * 0.5);

            // Pan is the direction of the box centre in the x-z plane, matching GetDots, where x
            // follows cos pan and z follows sin pan. The mirrored angle is used instead only if
            // its unit direction lies closer to the centre.
            float center1X = (float)Math.Atan2(zC, xC);
            float center1Y = (float)Math.Cos(center1X);
            float center1Z = (float)Math.Sin(center1X);

            float center2X = -center1X;
            float center2Y = (float)Math.Cos(center2X);
            float center2Z = (float)Math.Sin(center2X);

            float dist1 = (float)Math.Sqrt((center1Z - zC) * (center1Z - zC) + (center1Y - xC) * (center1Y - xC));
            float dist2 = (float)Math.Sqrt((center2Z - zC) * (center2Z - zC) + (center2Y - xC) * (center2Y - xC));

            float panFin;

            if (dist1 < dist2)
                panFin = (float)(center1X * 180.0 / (float)Math.PI);
            else
                panFin = (float)(center2X * 180.0 / (float)Math.PI);

            // Tilt is the elevation of the box centre; since every dot has length 1, yC stays
            // within [-1, 1].
            float tilt = (float)(Math.Asin(yC) * 180 / (float)Math.PI);

            bool[] setBefore = new bool[36 * 36];
            bool[] setAfter  = new bool[36 * 36];

            for (int j = 0; j < setBefore.Length; j++)
            {
                setBefore[j] = false;
            }

            for (int i = 0; i < dots.Count; i++)
            {
                int yaw = (int)(Math.Atan2(dots[i].z, dots[i].x) * 180 / (float)Math.PI);

                int pitch = (int)(Math.Asin(dots[i].y) * 180 / (float)Math.PI);

                // Computes the index into a 36x36 grid of 10-degree bins. Integer division makes
                // pitch/360 and yaw/360 zero, so each term is (360 + angle) % 360, which wraps
                // negative angles. Pitch -45 gives row 31 and yaw 135 gives column 13, so position
                // is 31*36+13 = 1129.
                int position = ((((1 - (pitch / 360)) * 360 + pitch) % 360) / 10) * 36 + ((((1 - (yaw / 360)) * 360 + yaw) % 360) / 10);

                if (position < 0 || position >= setBefore.Length)
                    continue;
                
                setBefore[position] = true;
            }

            int bestWeight = 0;

            int weight;

            int optimalWidth = 15;
            int optimalHeight = 15;

            SURFACE_TYPE optimalSurfType = SURFACE_TYPE.CIRCLE;
            CREATION_TYPE optimalCreType = CREATION_TYPE.AROUND_CENTER;

            // One scratch StarLayer is reused for every candidate. ResetDots before GetDots drops
            // its cached dots; without it, every candidate would be scored with the first
            // candidate's dots.
            layer = new StarLayer();

            for (int surfaceType = (int)SURFACE_TYPE.CIRCLE; surfaceType <= (int)SURFACE_TYPE.ELLIPSE; surfaceType++)
            {
                for (int creationType = (int)CREATION_TYPE.AROUND_CENTER; creationType <= (int)CREATION_TYPE.OUTSIDE; creationType++)
                {
                    // Widths run from 15 to 345 and heights from 15 to 165 in 15-degree steps,
                    // giving 23 x 11 sizes per surface and creation type.
                    for (double width = 15; width < 360; width += 15)
                    {
                        for (double height = 15; height < 180; height += 15)
                        {
                            layer.distribution.surfaceType = surfaceType;
                            layer.distribution.creationType = creationType;
                            layer.distribution.alpha = panFin;
                            layer.distribution.beta = tilt;
                            layer.distribution.distributionAccuracy = 100;
                            layer.distribution.opening = 1;
                            layer.distribution.openingVariation = 0;
                            layer.distribution.width = width;
                            layer.distribution.height = height;
                            layer.particleCount = 200;

                            layer.ResetDots();

                            List<StarLayerDot> candidates = layer.GetDots();

                            for (int j = 0; j < setAfter.Length; j++)
                            {
                                setAfter[j] = false;
                            }

                            for (int i = 0; i < candidates.Count; i++)
                            {
                                int yaw = (int)(Math.Atan2(candidates[i].z, candidates[i].x) * 180 / (float)Math.PI);
                                int pitch = (int)(Math.Asin(candidates[i].y) * 180 / (float)Math.PI);
                                int position = ((((1 - (pitch / 360)) * 360 + pitch) % 360) / 10) * 36 + ((((1 - (yaw / 360)) * 360 + yaw) % 360) / 10);

                                if (position < 0 || position >= setAfter.Length)
                                    continue;

                                setAfter[position] = true;
                            }
                            
                            weight = 0;

                            for (int i = 0; i < setAfter.Length; i++)
                            {
                                // Only shared cells add weight; cells covered by the candidate
                                // alone do not lower it.
                                if (setAfter[i] == true && setBefore[i] == true)
                                    weight++;
                            }

                            // The strict comparison keeps the first best candidate on ties. If no
                            // candidate overlaps, the defaults 15, 15, CIRCLE and AROUND_CENTER
                            // are written.
                            if (weight > bestWeight)
                            {
                                optimalWidth = (int)width;
                                optimalHeight = (int)height;
                                bestWeight = weight;
                                optimalSurfType = (SURFACE_TYPE)surfaceType;
                                optimalCreType = (CREATION_TYPE)creationType;
                            }
                        }
                    }
                }
            }
            
            // Six fields are written in place; the target's opening, openingVariation and
            // distributionAccuracy keep their values.
            distribution.alpha = panFin;
            distribution.beta = tilt;
            distribution.creationType = (int)optimalCreType;
            distribution.height = optimalHeight;
            distribution.surfaceType = (int)optimalSurfType;
            distribution.width = optimalWidth;
         }

        public Layer(int _ID)
        {
            InitLayer(_ID);
        }

        public Layer()
        {
            InitLayer(0);
        }

        public virtual void CopyLayer(Layer source)
        {
            
        }

        public virtual List<StarLayerDot> GetDots()
        {
            return null;
        }

        public virtual float GetSphereSize()
        {
            return 0;
        }

        public virtual int GetDotCount()
        {
            return 0;
        }

        public virtual void ResetDots()
        {

        }

        public virtual void ResetLayer()
        {
            
        }

        /// <summary>
        /// Sends each dot to dest1 if its coordinate is zero or positive, otherwise to dest2
        /// (VERTICAL tests z, HORIZONTAL y, DEPTH x). For z values 0.5, 0 and -0.2, dest1 gets 2
        /// dots and dest2 gets 1. This layer itself is not changed.
        /// </summary>
        public void SplitDistribution(DISTRIBUTION_SPLIT_TYPE splitType, Layer dest1, Layer dest2)
        {
            List<StarLayerDot> dots = GetDots();
            List<StarLayerDot> startDots = new List<StarLayerDot>();
            List<StarLayerDot> endDots = new List<StarLayerDot>();

            switch (splitType)
            { 
                case DISTRIBUTION_SPLIT_TYPE.VERTICAL:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].z >= 0)
                        {
                            startDots.Add(dots[i]);
                        }
                        else
                        {
                            endDots.Add(dots[i]);
                        }
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.HORIZONTAL:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].y >= 0)
                        {
                            startDots.Add(dots[i]);
                        }
                        else
                        {
                            endDots.Add(dots[i]);
                        }
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.DEPTH:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].x >= 0)
                        {
                            startDots.Add(dots[i]);
                        }
                        else
                        {
                            endDots.Add(dots[i]);
                        }
                    }
                    break;
            }

            // For REPEAT layers the dots are partitioned but nothing is written to the
            // destinations.
            if (type != (int)COMPONENT_KIND.REPEAT)
            {
                // GetDistribution returns the destination's live object, which
                // GetDistributionFromDots edits in place. So each destination needs a non-null
                // distribution and a non-empty half, which CanSplit checks.
                GetDistributionFromDots(startDots, dest1.GetDistribution());

                // STAR and SHELL destinations get their counts from their halves; other kinds keep
                // their counts.
                switch (dest1.type)
                {
                    case (int)COMPONENT_KIND.STAR:
                        (dest1 as StarLayer).particleCount = startDots.Count;
                        break;
                    case (int)COMPONENT_KIND.SHELL:
                        (dest1 as ShellLayer).effectCount = startDots.Count;
                        break;
                }

                GetDistributionFromDots(endDots, dest2.GetDistribution());

                switch (dest2.type)
                {
                    case (int)COMPONENT_KIND.STAR:
                        (dest2 as StarLayer).particleCount = endDots.Count;
                        break;
                    case (int)COMPONENT_KIND.SHELL:
                        (dest2 as ShellLayer).effectCount = endDots.Count;
                        break;
                }

                // Clears the caches so the next GetDots builds dots from the refitted distribution
                // and the new count.
                dest1.ResetDots();
                dest2.ResetDots();
            }
        }

        public virtual Distribution GetDistribution()
        {
            return null;
        }

        /// <summary>
        /// Uses the same axis and zero rule as SplitDistribution and returns true only when both
        /// sides get at least one dot. REPEAT layers always give false.
        /// </summary>
        public bool CanSplit(DISTRIBUTION_SPLIT_TYPE splitType)
        {
            if (type == (int)COMPONENT_KIND.REPEAT)
                return false;

            List<StarLayerDot> dots = GetDots();

            int before = 0;
            int after = 0;

            switch (splitType)
            {
                case DISTRIBUTION_SPLIT_TYPE.VERTICAL:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].z >= 0)
                        {
                            before++;
                        }
                        else
                        {
                            after++;
                        }
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.HORIZONTAL:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].y >= 0)
                        {
                            before++;
                        }
                        else
                        {
                            after++;
                        }
                    }
                    break;
                case DISTRIBUTION_SPLIT_TYPE.DEPTH:
                    for (int i = 0; i < dots.Count; i++)
                    {
                        if (dots[i].x >= 0)
                        {
                            before++;
                        }
                        else
                        {
                            after++;
                        }
                    }
                    break;
            }

            if (before > 0 && after > 0)
                return true;

            return false;
        }

        /// <summary>
        /// In the base class, CheckDot reports no hit and GetDotIndex returns -1.
        /// </summary>
        public virtual bool CheckDot(float mx, float my, float mz, float radius)
        {
           
            return false;
        }

        public virtual int GetDotIndex(float mx, float my, float mz, float radius)
        {
            return -1;
        }
    }

    /// <summary>
    /// PatternLayer and StarLayer copy these two values into their own instance instead of sharing
    /// it.
    /// </summary>
    public class SprayCustomParams
    {
        public double sprayAmplitude;
        public double sprayStarSizePercentual;
    }
}
