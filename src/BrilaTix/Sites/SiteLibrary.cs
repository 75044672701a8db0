/*
 * Keeps an ordered list of Site objects, each created from a name, alongside four free-text
 * project strings. Sites are reached by list position or by the first site whose Name matches. Two
 * private unsafe helpers convert between a direction vector and pan/tilt angles in degrees,
 * writing their results through pointers.
 */
using System;
using System.Collections;
using BrilaTix;

namespace BrilaTix.Sites
{
	public class SiteLibrary
	{
		private ArrayList siteArray;

		private String	projectName,
						author,
						description,
						password;

		public String ProjectName
		{
			get
			{
				return projectName;
			}
			set
			{
				projectName = value;
			}
		}

		public String Author
		{
			get
			{
				return author;
			}
			set
			{
				author = value;
			}
		}

		public String Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public String Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		public SiteLibrary()
		{
			siteArray = new ArrayList();
		}

		[System.Runtime.CompilerServices.IndexerName("Site")]
		public Site this[String str]
		{
			// Scans the list in order with String.Compare, which is case-sensitive. The first
			// match wins, and null comes back when nothing matches, including on an empty library.
			get
			{
				for (int i = 0; i < siteArray.Count; i++)
				{
					if (String.Compare((siteArray[i] as Site).Name, str) == 0)
					{
						return siteArray[i] as Site;
					}
				}
				return null;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Site")]
		public Site this[int index]
		{
			get
			{
				return siteArray[index] as Site;
			}
		}

		public int SiteCount
		{
			get
			{
				return siteArray.Count;
			}
		}

		/// <summary>
		/// Names are not checked for duplicates, so a later site with a repeated name cannot be
		/// reached through the name indexer.
		/// </summary>
		public void AddSite(String str)
		{
			Site sp = new Site();
			sp.Name = str;
			siteArray.Add(sp);
		}

		public void RemoveSite(int index)
		{
			siteArray.RemoveAt(index);
		}

		public void RemoveSite(String str)
		{
			for (int i = 0; i < siteArray.Count; i++)
			{
				if (String.Compare((siteArray[i] as Site).Name, str) == 0)
				{
					siteArray.RemoveAt(i);
					break;
				}
			}
		}

		public void ClearSites()
		{
			siteArray.Clear();
		}

		/// <summary>
		/// Pan lies in the x–z plane, from 0 to 360 degrees measured from +x toward +z, and the
		/// branch is picked by quadrant. For example, x = -1, z = 1 takes the x &lt; 0, z &gt;= 0
		/// branch and gives 180 - 45 = 135. Tilt is asin(y), so y is read as the vertical part of a
		/// unit vector.
		/// </summary>
		private unsafe void FromCoordToPolar(double x, double y, double z, double* pan, double* tilt)
		{
			// First verification on the location of coords relating the
			// projection direction (Dz, Dx)

			if (x >= 0 && z >= 0)
			{
				if (x != 0)
				{
					*pan = ((float)Math.Atan((float)z / (float)x))
						* 180.0 / (float)Math.PI;
				}
				else
				{
					*pan = 90;
				}
			}
			if (x < 0)
			{
				if (z >= 0)
				{
					*pan = 180 -
						((float)Math.Atan(((float)z) / (float)(-x))) * 180.0 / (float)Math.PI;
				}
				if (z < 0)
				{
					*pan = ((float)Math.Atan(((float)(-z)) / (float)(-x))) * 180.0 / (float)Math.PI + 180;
				}
			}
			if (x >= 0 && z < 0)
			{
				if (x != 0)
				{
					*pan = 360 - ((float)Math.Atan(((float)(-z)) / (float)x)) * 180.0 / (float)Math.PI;
				}
				else
				{
					*pan = 270;
				}
			}
			*tilt = ((float)Math.Asin((float)y)) * 180.0 / (float)Math.PI;

		}

		/// <summary>
		/// Pan is the rotation around the vertical axe
		/// Tilt is the rotation around the x axe
		/// </summary>

		private unsafe void FromPolarToCoord(double pan, double tilt, double* x, double* y, double* z)
		{
			float mod, calc_pan, calc_tilt;
			calc_pan = (float)(pan * (float)Math.PI / 180);
			calc_tilt = (float)(tilt * (float)Math.PI / 180);
			// Pan 90 with tilt 0 gives roughly (0, 0, 1), which FromCoordToPolar maps back to pan
			// 90, tilt 0.
			mod = (float)Math.Cos(calc_tilt);
			*x = (double)(float)Math.Cos(calc_pan) * mod;
			*y = (float)Math.Sin(calc_tilt);
			mod = (float)Math.Cos(calc_tilt);
			*z = (double)(float)Math.Sin(calc_pan) * mod;
		}

	}

}
