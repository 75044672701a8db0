// Stand-in for the MiveBex native engine: the fireworks objects (particle library, particle
// engine, shell library, firing site) that BrilaTix reaches through pointers. It keeps what the
// BrilaTix code hands it and answers the code's calls; it simulates and renders nothing.
// Each named object starts with its name.
using IntPtr = System.IntPtr;
using System.Runtime.InteropServices;
using MiveBex_Framework.Collections;

namespace MiveBex_Fireworks.Particles
{
    public unsafe struct ParticleLibrary
    {
        public String name;
        public String description;
        public int smokeParticleID;
        public float smokeParticleResizeFactor;
        public PointerArray sprays;
        public PointerArray behaviors;
        public PointerArray polygonContainers;
        public PointerArray appearanceContainers;
        public PointerArray particles;
    }

    public struct Particle
    {
        public String name;
        public String sprayName;
        public String polygonContainerName;
        public String appearanceContainerName;
        public float polygonContainerResizeFactor;
    }

    public struct Spray
    {
        public String name;
        public PointerArray nodes;
    }

    public struct SprayNode
    {
        public int colorIndex;
        public int customAmplitude;
        public int customSize;
    }

    public struct Behavior
    {
        public String name;
        public PointerArray information;
    }

    public struct BehaviorInformation
    {
        public String name;
        public String value;
    }

    public struct PolygonContainer
    {
        public String name;
        public int color;
        public PointerArray vertices;
        public PointerArray polygons;
    }

    public struct ParticleVertex
    {
        public float x;
        public float y;
        public float z;
        public int percentual;
        public int constrainedToAmplitude;
    }

    public struct ParticlePolygon
    {
        public int v0;
        public int v1;
        public int v2;
    }

    public struct ParticleAppearanceContainer
    {
        public String name;
        public PointerArray appearances;
    }

    public struct ParticleAppearance
    {
        public String name;
        public int bitmapID;
        public float size;
    }
}

namespace MiveBex_Fireworks.Shells
{
    public struct ShellLibrary
    {
        public IntPtr shells;
    }
}

namespace MiveBex_Fireworks.ParticleEngine
{
    public unsafe struct ParticleManager
    {
        public MiveBex_Fireworks.Particles.ParticleLibrary* particleLibrary;
        public MiveBex_Fireworks.Shells.ShellLibrary* shellLibrary;
        public PointerArray particles;
    }
}

namespace MiveBex_Fireworks.Positions
{
    public struct Site
    {
        public IntPtr site;
    }
}

namespace MiveBex_Fireworks.Common
{
    public static unsafe class SiteInterop
    {
        public static MiveBex_Fireworks.Positions.Site* ToPointer(BrilaTix.Sites.Site site)
        {
            MiveBex_Fireworks.Positions.Site* pg_site = (MiveBex_Fireworks.Positions.Site*)Module1.@new((uint)sizeof(MiveBex_Fireworks.Positions.Site));
            pg_site->site = GCHandle.ToIntPtr(GCHandle.Alloc(site));
            return pg_site;
        }

        public static BrilaTix.Sites.Site FromPointer(MiveBex_Fireworks.Positions.Site* pg_site)
        {
            return GCHandle.FromIntPtr(pg_site->site).Target as BrilaTix.Sites.Site;
        }

        public static void Delete(MiveBex_Fireworks.Positions.Site* pg_site)
        {
            GCHandle.FromIntPtr(pg_site->site).Free();
            Module1.delete(pg_site);
        }
    }
}
