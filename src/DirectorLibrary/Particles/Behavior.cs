/*
 * Models a timed particle behavior as a Behavior holding an ordered list of cues. Each cue carries
 * a time and twelve modifiers, and each modifier stores a mode, a raw 128-byte property block and
 * eight importer strings. Every level has a Duplicate that builds fresh objects down to the
 * property bytes, so copies can be edited independently. GetImporterStrings walks all cues to
 * gather the distinct importer strings in use.
 */
using System;
using System.Collections;


namespace BrilaTix.Particles
{
	#region Behavior Containers

	public class BehaviorModifier
	{	
		/// <summary>
		/// Raw block returned by Module1.@new(128) and read and written byte by byte. It is handed
		/// to Module1.delete in the finalizer, so it lives as long as the object.
		/// </summary>
		public unsafe byte* properties;
		public string[] importerString;
		public int mode;

		unsafe public BehaviorModifier()
		{
			properties = (byte*)Module1.@new(128);
			importerString = new string[8];
			// Clears all 128 property bytes and sets every importer string to empty, so Duplicate
			// can clone the strings without meeting null.
			ResetModifier();
		}

		unsafe ~BehaviorModifier()
		{
			Module1.delete(properties);
		}

		unsafe public BehaviorModifier Duplicate()
		{
			int i;
			BehaviorModifier ret = new BehaviorModifier();
			ret.mode = this.mode;
			for(i = 0; i < 128; i++)
			{
				ret.properties[i] = this.properties[i];
			}
			for (i = 0; i < 8; i++)
			{
				ret.importerString[i] = this.importerString[i].Clone() as string;
			}
			return ret;
		}

		unsafe public void ResetModifier()
		{
			mode = 0;
			for(int i = 0; i < 128; i++)
			{
				properties[i] = 0;
			}
			for (int i = 0; i < 8; i++)
			{
				importerString[i] = "";
			}
		}

		/// <summary>
		/// The layout at pos is a 4-byte length count followed by the UTF-16 characters, two bytes
		/// each; "abc" fills 10 bytes, pos through pos + 9. The string is first built in a
		/// temporary buffer and then copied into properties.
		/// </summary>
		unsafe public void WriteString(int pos, String str)
		{
			int strlen = str.Length;
			byte* buf;
			buf = (byte*)Module1.@new((uint)(strlen * 2 + 4));
			*(int*)buf = strlen;
			for(int i = 0; i < strlen; i++)
			{
				*(char*)(buf + 4 + sizeof(char) * i) = str[i];
			}
			for(int i = 0; i < strlen * 2 + 4; i++)
			{
				properties[pos + i] = *(buf + i);
			}
			Module1.delete(buf);
		}
	}

	public class BehaviorCue
	{
		private int time;

		private BehaviorModifier[] modifiers;

		public BehaviorCue()
		{
			modifiers = new BehaviorModifier[12];
			for(int i = 0; i < 12; i++)
			{
				modifiers[i] = new BehaviorModifier();
			}
		}

		public int Time
		{
			get {return time;}
			set {time = value;}
		}

		[System.Runtime.CompilerServices.IndexerName("Modifiers")]
		public BehaviorModifier this[int index]
		{
			get {return modifiers[index];}
			set {modifiers[index] = value;}
		}

		public BehaviorCue Duplicate()
		{
			BehaviorCue ret = new BehaviorCue();
			ret.time = this.time;
			for(int i = 0; i < 12; i++)
			{
				ret.modifiers[i] = this.modifiers[i].Duplicate();
			}

			return ret;
		}
	}

	public class Behavior
	{
		private String name;
		private ArrayList cues;
		private bool looping;
		private int pathType;

		public Behavior()
		{
			name = "";
			cues = new ArrayList();
		}

		public String Name
		{
			get {return name;}
			set {name = value;}
		}

		public bool Looping
		{
			get {return looping;}
			set {looping = value;}
		}

		public int PathType
		{
			get {return pathType;}
			set {pathType = value;}
		}

		public ArrayList Cues
		{
			get {return cues;}
		}

		/// <summary>
		/// Removes only the first cue whose Time matches, and does nothing when none does.
		/// </summary>
		public void DeleteCueAtTime(int time)
		{
			int size = cues.Count;
			for(int i = 0; i < size; i++)
			{
				if((cues[i] as BehaviorCue).Time == time)
				{
					cues.RemoveAt(i);
					break;
				}
			}
		}

		public BehaviorCue GetCueAtTime(int time)
		{
			int size = cues.Count;
			BehaviorCue cur;
			
			for(int i = 0; i < size; i++)
			{
				cur = cues[i] as BehaviorCue;
				if(cur.Time == time) return cur;
			}
			return null;
		}
	
		/// <summary>
		/// Collects each non-empty importer string from modifiers with a nonzero mode, skipping
		/// repeats and keeping first-seen order. Only modifiers 0 to 9 of each cue are scanned.
		/// </summary>
		public ArrayList GetImporterStrings()
		{
			ArrayList stringList = new ArrayList();
			
			int j;

			for(int i = 0; i < cues.Count; i++)
			{
				BehaviorCue cur = cues[i] as BehaviorCue;
				for(j = 0; j < 10; j++)
				{
					if(cur[j].mode != 0)
					{
						for(int l = 0; l < 8; l++)
						{
							if(cur[j].importerString[l].Length > 0)
							{
								int m;
								for(m = 0; m < stringList.Count; m++)
								{
									if( String.Compare(stringList[m] as string,cur[j].importerString[l]) == 0)
									{
										break;
									}
								}
								if(m == stringList.Count)
								{
									stringList.Add(cur[j].importerString[l]);
								}
							}
						}
					}
				}
			}

			// Entries starting with "[" are then ordered by the integer between "[" and the first
			// "]". They swap only with each other, so other entries keep their slots; for example,
			// "[2]a", "x", "[1]b" becomes "[1]b", "x", "[2]a".
			int b;
			for(b = 0; b < stringList.Count - 1; b++)
			{
				string lowest = stringList[b] as string;
				if(lowest.StartsWith("["))
				{
					int closing = lowest.IndexOf("]");
					int lowestIndex = Convert.ToInt32(lowest.Substring(1, closing - 1));
					for(int c = b + 1; c < stringList.Count; c++)
					{
						string cur = stringList[c] as string;

						if(cur.StartsWith("["))
						{
							closing = cur.IndexOf("]");
							int curIndex = Convert.ToInt32(cur.Substring(1, closing - 1));
							if (curIndex < lowestIndex)
							{
								stringList[b] = cur;
								stringList[c] = lowest;
								lowest = cur;
								lowestIndex = curIndex;
							}
						}

					}
				}
			}
			return stringList;
		}

		public Behavior Duplicate()
		{
			Behavior ret = new Behavior();
			ret.name = String.Copy(this.name);
			ret.looping = this.looping;
			ret.pathType = this.pathType;
			for(int i = 0; i < this.cues.Count; i++)
			{
				ret.cues.Add((this.cues[i] as BehaviorCue).Duplicate());
			}
			return ret;
		}


	}
	#endregion

}
