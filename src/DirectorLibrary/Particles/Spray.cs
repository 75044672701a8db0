/*
 * Describes a spray as a named list of data nodes, each node a flat set of public settings in
 * which ranges are given as min/max pairs. IntervalI and IntervalF hold integer and float pairs
 * that start at zero and impose no order between Min and Max. Duplicate on every type copies down
 * to the intervals, so a duplicated spray shares no mutable object with its source.
 */
using System;
using System.Drawing;
using System.Collections;

namespace BrilaTix.Particles
{
	#region Generic Containers

	public class IntervalI{

		private int min,max;

		public IntervalI()
		{
			min = 0;
			max = 0;
		}

		public int Min
		{
			get {return min;}
			set {min = value;}
		}

		public int Max
		{
			get {return max;}
			set {max = value;}
		}

		/// <summary>
		/// Copies both bounds into a new IntervalI, so later edits to either interval leave the
		/// other unchanged.
		/// </summary>
		public IntervalI Duplicate()
		{
			IntervalI ret = new IntervalI();
			ret.max = this.max;
			ret.min = this.min;
			return ret;
		}
	}

	public class IntervalF{

		private float min,max;

		public IntervalF()
		{
			min = 0.0f;
			max = 0.0f;
		}

		public float Min
		{
			get {return min;}
			set {min = value;}
		}

		public float Max
		{
			get {return max;}
			set {max = value;}
		}

		public IntervalF Duplicate()
		{
			IntervalF ret = new IntervalF();
			ret.max = this.max;
			ret.min = this.min;
			return ret;
		}
	}

	#endregion

	#region Spray Containers

	/// <summary>
	/// Fields are public and written directly. The constructor only allocates the interval objects
	/// so none of them is null, while the ints, floats and Name keep their defaults of zero and
	/// null.
	/// </summary>
	public class SprayDataNode{

		public IntervalI Quantity,
						Duration,
						AlphaRed,
						AlphaGreen,
						AlphaBlue;

		public IntervalF Amplitude,
						Size,
						DeltaAngle;

		public String	Name;

		public int		BitmapID,
						MovementType,
						StartDistanceType,
						ColorIndex,
						CustomAmplitude,
						CustomAmplitudePercentual,
						CustomSize,
						Glittering,
						HaveFather;

		public float	DirectionX,
						DirectionY,
						DirectionZ,
						FinalDistance;
		
		public IntervalF StartDistanceX,
						StartDistanceY,
						StartDistanceZ;

		public SprayDataNode()
		{
			Quantity = new IntervalI();
			Duration = new IntervalI();
			AlphaRed = new IntervalI();
			AlphaGreen = new IntervalI();
			AlphaBlue = new IntervalI();
			Amplitude = new IntervalF();
			Size = new IntervalF();
			DeltaAngle = new IntervalF();
			StartDistanceX = new IntervalF();
			StartDistanceY = new IntervalF();
			StartDistanceZ = new IntervalF();
		}

		/// <summary>
		/// Intervals are copied through their own Duplicate rather than by reference. Name is
		/// copied by reference, which is enough since strings are immutable.
		/// </summary>
		public SprayDataNode Duplicate()
		{
			SprayDataNode ret = new SprayDataNode();
			ret.AlphaBlue = this.AlphaBlue.Duplicate();
			ret.AlphaGreen = this.AlphaGreen.Duplicate();
			ret.AlphaRed = this.AlphaRed.Duplicate();
			ret.Amplitude = this.Amplitude.Duplicate();
			ret.BitmapID = this.BitmapID;
			ret.ColorIndex= this.ColorIndex;
			ret.CustomAmplitude = this.CustomAmplitude;
			ret.CustomAmplitudePercentual = this.CustomAmplitudePercentual;
			ret.CustomSize = this.CustomSize;
			ret.DeltaAngle = this.DeltaAngle.Duplicate();
			ret.DirectionX = this.DirectionX;
			ret.DirectionY = this.DirectionY;
			ret.DirectionZ = this.DirectionZ;
			ret.Duration = this.Duration.Duplicate();
			ret.FinalDistance = this.FinalDistance;
			ret.Glittering = this.Glittering;
			ret.HaveFather = this.HaveFather;
			ret.MovementType = this.MovementType;
			ret.Name =this.Name;
			ret.Quantity = this.Quantity.Duplicate();
			ret.Size = this.Size.Duplicate();
			ret.StartDistanceType = this.StartDistanceType;
			ret.StartDistanceX = this.StartDistanceX.Duplicate();
			ret.StartDistanceY = this.StartDistanceY.Duplicate();
			ret.StartDistanceZ = this.StartDistanceZ.Duplicate();

			return ret;
		}

	}

	public class SprayDataList{

		private ArrayList nodes;

		public SprayDataList()
		{
			nodes = new ArrayList();
		}

		/// <summary>
		/// Returns the live ArrayList, so callers add and remove nodes on it directly;
		/// Spray.Duplicate casts every element to SprayDataNode.
		/// </summary>
		public ArrayList Nodes
		{
			get {return nodes;}
		}
	}

	public class Spray
	{
		private String name;
		private SprayDataList list;

		public Spray()
		{
			name = "";
			list = new SprayDataList();
		}

		public String Name
		{
			get {return name;}
			set {name = value;}
		}

		public SprayDataList NodeList
		{
			get {return list;}
		}

		public Spray Duplicate()
		{
			Spray ret = new Spray();
			ret.name = String.Copy(this.name);
			for(int i = 0; i < this.list.Nodes.Count; i++)
			{
				ret.list.Nodes.Add((this.list.Nodes[i] as SprayDataNode).Duplicate());
			}
			return ret;
		}

	}
	
	#endregion 

	
}
