/*
 * Stores a small triangle mesh: a PolygonContainer owns a list of vertices and a list of
 * three-index polygons, plus a name and a color index. Polygons refer to vertices by their
 * position in the vertex list rather than by object, so the two lists stay linked only through
 * those numbers. Create methods append a new element and return it for the caller to fill in.
 */
using System;
using System.Collections;

namespace BrilaTix.Particles
{
	public class ParticleVertex
	{
		public float X,Y,Z;

		public bool	 ConstrainToAmplitude;
		public int	 Percentual;

		public ParticleVertex()
		{
			X = Y = Z = 0.0f;
			ConstrainToAmplitude = false;
			Percentual = 0;
		}
	}
	
	public class ParticlePolygon
	{
		/// <summary>
		/// Three entries, one per corner, all 0 until set.
		/// </summary>
		private int[] vertexID;

		public ParticlePolygon()
		{
			vertexID = new int[3];
		}

		/// <summary>
		/// Only indexes 0, 1 and 2 are accepted; any other throws ArgumentException on both get and
		/// set.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("VertexID")]
		public int this[int index]
		{
			get 
			{
				if(index < 3 && index >= 0)
				{
					return vertexID[index];
				}
				else throw new ArgumentException("Vertex Index must be between 0 and 2!");
			}
			set 
			{
				if(index < 3 && index >= 0)
				{
					vertexID[index] = value;
				}
				else throw new ArgumentException("Vertex Index must be between 0 and 2!");
			}
		}
	}

	public class PolygonContainer
	{

		private String		name;
		private ArrayList	vertexArray;
		private ArrayList	polygonArray;
		private int			colorIndex;

		public PolygonContainer()
		{
			name = "";
			vertexArray = new ArrayList();
			polygonArray = new ArrayList();
			this.colorIndex = 0;
		}

		public String Name
		{
			get {return name;}
			set {name = value;}
		}

		public int ColorIndex
		{
			get {return colorIndex;}
			set {colorIndex = value;}
		}

		public ParticlePolygon CreatePolygon()
		{
			ParticlePolygon ret = new ParticlePolygon();
			polygonArray.Add(ret);
			return ret;
		}

		public void DeletePolygon(int index)
		{
			if(index >= 0 && index < polygonArray.Count)
			{
				polygonArray.RemoveAt(index);
			}
		}

		public ParticlePolygon GetPolygon(int index)
		{
			if(index >= 0 && index < polygonArray.Count)
			{
				return polygonArray[index] as ParticlePolygon;
			}
			else return null;
		}

		public int GetPolygonCount()
		{
			return polygonArray.Count;
		}

		public ParticleVertex CreateVertex()
		{
			ParticleVertex ret = new ParticleVertex();
			vertexArray.Add(ret);
			return ret;
		}

		/// <summary>
		/// Out-of-range indexes are ignored. Removal shifts every later vertex down one position,
		/// and polygon vertex IDs are left as they were.
		/// </summary>
		public void DeleteVertex(int index)
		{
			if(index >= 0 && index < vertexArray.Count)
			{
				vertexArray.RemoveAt(index);
			}
		}

		public ParticleVertex GetVertex(int index)
		{
			if(index >= 0 && index < vertexArray.Count)
			{
				return vertexArray[index] as ParticleVertex;
			}
			else return null;
		}

		public int GetVertexCount()
		{
			return vertexArray.Count;
		}

		/// <summary>
		/// Vertices are copied before polygons, both in their original order, so each vertex ID in
		/// a copied polygon names the same position it did in the source.
		/// </summary>
		public PolygonContainer Duplicate()
		{
			PolygonContainer ret = new PolygonContainer();
			ret.name = String.Copy(this.name);
			ret.colorIndex = this.colorIndex;
			int i,n;
				n = this.vertexArray.Count;
				for(i = 0; i < n; i++)
				{
					ParticleVertex vert = (vertexArray[i] as ParticleVertex);
					ParticleVertex copy = ret.CreateVertex();
					copy.X = vert.X;copy.Y = vert.Y;copy.Z = vert.Z;
					copy.ConstrainToAmplitude = vert.ConstrainToAmplitude;
					copy.Percentual = vert.Percentual;
				}
				n = this.polygonArray.Count;
				for(i = 0; i < n; i++)
				{
					ParticlePolygon poly = (polygonArray[i] as ParticlePolygon);
					ParticlePolygon copy = ret.CreatePolygon();
					copy[0] = poly[0];
					copy[1] = poly[1];
					copy[2] = poly[2];
				}
			return ret;
		}
	}
}
