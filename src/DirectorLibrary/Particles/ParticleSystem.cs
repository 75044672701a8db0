/*
 * Supplies IComparer implementations for sorting ArrayLists of sprays, behaviors, appearance
 * containers, particles and polygon containers by Name, using the culture-sensitive,
 * case-sensitive String.Compare.
 */
using System;
using System.Collections;

namespace BrilaTix.Particles
{
	internal class SpraySort : IComparer 
	{
		public virtual int Compare(object x, object y) 
		{
			// Each comparer casts with as, so both items must be of the expected type; a null Name
			// sorts before any other name.
			Spray p = x as Spray;
			Spray q = y as Spray;

			return String.Compare(p.Name,q.Name);
		}
	}

	internal class BehaviorSort : IComparer 
	{
		public virtual int Compare(object x, object y) 
		{
			Behavior p = x as Behavior;
			Behavior q = y as Behavior;

			return String.Compare(p.Name,q.Name);
		}
	}

	internal class AppearanceSort : IComparer 
	{
		public virtual int Compare(object x, object y) 
		{
			ParticleAppearanceContainer p = x as ParticleAppearanceContainer;
			ParticleAppearanceContainer q = y as ParticleAppearanceContainer;

			return String.Compare(p.Name,q.Name);
		}
	}

	internal class ParticleSort : IComparer 
	{
		public virtual int Compare(object x, object y) 
		{
			Particle p = x as Particle;
			Particle q = y as Particle;

			return String.Compare(p.Name,q.Name);
		}
	}

	internal class MeshSort : IComparer 
	{
		public virtual int Compare(object x, object y) 
		{
			PolygonContainer p = x as PolygonContainer;
			PolygonContainer q = y as PolygonContainer;

			return String.Compare(p.Name,q.Name);
		}
	}
}
