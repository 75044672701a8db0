/*
 * Describes particles by reference to other named assets: a Particle names its spray, polygon
 * container and appearance container, and scales the polygon container by a float factor. An
 * appearance pairs a bitmap ID with a size factor. A container keeps appearances in order, with
 * index access that returns null or does nothing when the index is out of range. Duplicate on each
 * type returns a new object with copied values.
 */
using System;
using System.Collections;

namespace BrilaTix.Particles
{
	public class ParticleAppearance
	{

		private int bitmapID;
		private float sizePercentual;
		private String name;
		public ParticleAppearance()
		{
			bitmapID = 0;
			// Defaults to 1.0, while a particle's polygon resize factor starts at 0 because its
			// constructor leaves it unset.
			sizePercentual = 1.0f;
			name = "";
		}
		public String Name
		{
			get {return name;}
			set {name = value;}
		}
		public int BitmapID
		{
			get {return bitmapID;}
			set {bitmapID = value;}
		}
		public float SizePercentual
		{
			get {return sizePercentual;}
			set {sizePercentual = value;}
		}

		public ParticleAppearance Duplicate()
		{
			ParticleAppearance ret = new ParticleAppearance();
			ret.bitmapID = this.bitmapID;
			ret.name = this.name;
			ret.sizePercentual = this.sizePercentual;
			return ret;
		}
	}

	public class ParticleAppearanceContainer
	{
		private String name;
		private ArrayList appearances;

		public ParticleAppearanceContainer()
		{
			name = "";
			appearances = new ArrayList();
		}

		public String Name
		{
			get {return name;}
			set {name = value;}
		}

		public void AddAppearance(ParticleAppearance appearance)
		{
			appearances.Add(appearance);
		}

		public void AddAppearance(String appName, int id, float size)
		{
			ParticleAppearance curr = new ParticleAppearance();
			curr.BitmapID = id;
			curr.SizePercentual = size;
			curr.Name = appName;
			appearances.Add(curr);
		}

		/// <summary>
		/// Valid indexes run from 0 to count - 1. Anything else, including any index on an empty
		/// container, gives null instead of throwing.
		/// </summary>
		public ParticleAppearance GetAppearance(int index)
		{
			if(index >= 0 && index < appearances.Count)
			{
				return appearances[index] as ParticleAppearance;
			}
			else return null;
		}

		public int GetAppearanceCount()
		{
			return appearances.Count;
		}

		public void DeleteAppearance(int index)
		{
			if(index >= 0 && index < appearances.Count)
			{
				appearances.RemoveAt(index);
			}
		}

		/// <summary>
		/// Rebuilds each entry through AddAppearance, so the copy holds new ParticleAppearance
		/// objects and editing it leaves the source untouched.
		/// </summary>
		public ParticleAppearanceContainer Duplicate()
		{
			ParticleAppearanceContainer ret = new ParticleAppearanceContainer();
			ret.name = String.Copy(this.name);
			int i,n;
			n = appearances.Count;
			for(i = 0; i < n; i++)
			{
				ParticleAppearance app = appearances[i] as ParticleAppearance;
				ret.AddAppearance(app.Name,app.BitmapID,app.SizePercentual);
			}
			return ret;
		}




	}


	public class Particle
	{
		private String name, sprayName, polygonContainerName, 
			appearanceContainerName;
		private float polygonContainerResizeFactor;

		public Particle()
		{
			// The chained assignment sets all four names to empty, so none is null when Duplicate
			// passes them to String.Copy.
			name			= 
			sprayName		= 
			polygonContainerName = 
			appearanceContainerName = "";
		}

		public String Name
		{
			get {return name;}
			set {name = value;}
		}

		public String SprayName
		{
			get {return sprayName;}
			set {sprayName = value;}
		}

		public String PolygonContainerName
		{
			get {return polygonContainerName;}
			set {polygonContainerName = value;}
		}

		public String AppearanceContainerName
		{
			get {return appearanceContainerName;}
			set {appearanceContainerName = value;}
		}

		public float PolygonContainerResizeFactor
		{
			get {return polygonContainerResizeFactor;}
			set {polygonContainerResizeFactor = value;}
		}
	
		public Particle Duplicate()
		{
			Particle ret = new Particle();
			ret.name = String.Copy(this.name);
			ret.sprayName = String.Copy(this.sprayName);
			ret.polygonContainerName = String.Copy(this.polygonContainerName);
			ret.appearanceContainerName = String.Copy(this.appearanceContainerName);
			ret.polygonContainerResizeFactor = this.polygonContainerResizeFactor;
			return ret;
		}
	}
}
