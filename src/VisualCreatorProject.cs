/*
 * Loads and saves a VisualCreator project as XML: project metadata, GUI panel visibility, stage
 * environments with positions, position groups and a hierarchy tree, a timed script of cues with
 * effects and beam transitions, and a layout. Load parses the whole file into an XmlDocument and
 * passes it to ReadGUI, ReadEnvironments, ReadScript and ReadLayout in that order; each one finds
 * its own section by XPath. Save writes the same sections in the same order to one StreamWriter.
 * The GUI, environment and hierarchy parts are hand-built text lines, while the script and layout
 * go through an XmlTextWriter on the writer's underlying stream, so the StreamWriter is flushed
 * before each of those parts. The constructor calls Clear, so the environment, script and layout
 * objects and all string fields are set before any load or save.
 */
namespace BrilaTix.VisualCreator {
	using System;
	using System.Xml;
	using System.Collections;
	using System.IO;
	using System.Security;

	/// <summary>
	/// VisualCreatorProject represents a complete project-file of the VisualCreator-application
	/// </summary>
	public class VisualCreatorProject {

		/// <summary>
		/// Stage environments read from the Environments section; Load adds models to this existing
		/// collection rather than creating a new one, so only Clear empties it.
		/// </summary>
		private VisualModelCollection		environment;
		/// <summary>
		/// Cue list of the project; Load and Clear each replace this object, so a reference
		/// obtained earlier from Script no longer reflects the project after either call.
		/// </summary>
		private VisualScript				script;
		private string						libraryFilename;
		private string						effectManagerFilename;
		private string						musicFilename;
		private string						name;
		private string						author;
		private string						description;
		/// <summary>
		/// The three visibility flags default to true in Clear and keep their current values when a
		/// loaded file has no GUI element.
		/// </summary>
		private bool						waveformIsVisible;
		private bool						storyboardIsVisible;
		private bool						cuesPanelIsVisible;
		/// <summary>
		/// Layout state, filled by ReadLayout from the Layout section and serialized by
		/// WriteLayout; Clear replaces it with a new instance.
		/// </summary>
		private VisualLayout				layout;
		/// <summary>
		/// Creates a new VisualCreatorProject
		/// </summary>
		public VisualCreatorProject() {
			// Clear sets every field, so the getters never return null for the collections or
			// strings right after construction.
			Clear();
		}

		/// <summary>
		/// Returns the attribute text, or the empty string when the node is null or lacks the
		/// attribute, so callers never see null; numeric parsers further on receive "" for any
		/// missing attribute.
		/// </summary>
		private string GetAttributeValue(System.Xml.XmlNode node, string attributeName) {
			if (node != null) {
				// The indexer is looked up twice: once to test for a missing attribute, then again
				// to read its value.
				if (node.Attributes[attributeName] != null) {
					return node.Attributes[attributeName].Value;
				}
			}
			// System.Convert.ToInt32 throws FormatException on this empty string, so integer
			// attributes read that way must be present in the file.
			return "";
		}

		/// <summary>
		/// Writes one Transition element with the type name and initial value, followed by one
		/// TransitionValue child per stored value. The id is the value's index, which ReadScript
		/// uses to put each value back into the same slot.
		/// </summary>
		private void WriteXMLTransition(XmlTextWriter xmlWriter, string transitionType, VisualScriptCueBeamTransition transition, bool isFloatValue) {
			string			tmp;
			int				i;
			// A freshly constructed NumberFormatInfo carries culture-independent defaults, so
			// floats are written with "." as the decimal separator whatever the machine culture
			// is, and General.ToFloat reads them back.
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.CurrencyDecimalSeparator = ".";

			// The flag has to match the stored value type; color and brightness hold integer
			// values and every other transition holds floats, so the cast fails if the flag is
			// wrong.
			if(!isFloatValue) {
				tmp = ((VisualScriptCueBeamTransitionIntValue)transition.InitialValue).Value.ToString();
			} else {
				tmp = ((VisualScriptCueBeamTransitionFloatValue)transition.InitialValue).Value.ToString(nfi);
			}
			
			xmlWriter.WriteStartElement("Transition");
			xmlWriter.WriteAttributeString("type", transitionType);
			xmlWriter.WriteAttributeString("initialValue", tmp);

			for (i=0;i < transition.ValueCount;i++) {
				if(!isFloatValue) {
					tmp = ((VisualScriptCueBeamTransitionIntValue)transition[i]).Value.ToString();
				} else {
					tmp = ((VisualScriptCueBeamTransitionFloatValue)transition[i]).Value.ToString(nfi);
				}

				xmlWriter.WriteStartElement("TransitionValue");
				xmlWriter.WriteAttributeString("id", i.ToString());
				xmlWriter.WriteAttributeString("value", tmp);
				xmlWriter.WriteAttributeString("time",transition[i].Time.ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Produces the same Transition and TransitionValue shape as the XmlTextWriter overload,
		/// but as indented text lines on the StreamWriter, flushing after each line.
		/// </summary>
		private void WriteXMLTransition(StreamWriter writer, string transitionType, VisualScriptCueBeamTransition transition, bool isFloatValue) {
			string			tmp;
			int				i;
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.CurrencyDecimalSeparator = ".";

			if(!isFloatValue) {
				tmp = ((VisualScriptCueBeamTransitionIntValue)transition.InitialValue).Value.ToString();
			} else {
				tmp = ((VisualScriptCueBeamTransitionFloatValue)transition.InitialValue).Value.ToString(nfi);
			}
			
			// The type name and values are placed into the markup without escaping.
			writer.WriteLine("            <Transition type=\"" + transitionType + "\" initialValue=\"" + tmp + "\">");
			writer.Flush();
	
			for (i=0;i < transition.ValueCount;i++) {
				if(!isFloatValue) {
					tmp = ((VisualScriptCueBeamTransitionIntValue)transition[i]).Value.ToString();
				} else {
					tmp = ((VisualScriptCueBeamTransitionFloatValue)transition[i]).Value.ToString(nfi);
				}
				tmp = "               <TransitionValue id=\"" + i.ToString() + "\" value=\"" + tmp + 
					"\" time=\"" + transition[i].Time.ToString() + "\"/>";
				writer.WriteLine(tmp);
				writer.Flush();
			}
			writer.WriteLine("            </Transition>");
			writer.Flush();
		}

		/// <summary>
		/// A value counts as visible only when it is exactly "true" or "1"; the comparison is
		/// case-sensitive, so "True", "yes" or a missing attribute all give false.
		/// </summary>
		private void ReadGUI(XmlDocument document) {
			XmlNode				xmlScan;

			// If the GUI element is absent, none of the three flags is touched.
			xmlScan = document.SelectSingleNode("/ZENTARELCreatorProject/GUI");
			if (xmlScan != null) {
				string		visible;

				visible = GetAttributeValue(xmlScan, "WaveformIsVisible");
				if(!visible.Equals("true") && !visible.Equals("1")) {
					waveformIsVisible = false;
				} else {
					waveformIsVisible = true;
				}

				visible = GetAttributeValue(xmlScan, "StoryboardIsVisible");
				if(!visible.Equals("true") && !visible.Equals("1")) {
					storyboardIsVisible = false;
				} else {
					storyboardIsVisible = true;
				}

				visible = GetAttributeValue(xmlScan, "CuesPanelIsVisible");
				if(!visible.Equals("true") && !visible.Equals("1")) {
					cuesPanelIsVisible = false;
				} else {
					cuesPanelIsVisible = true;
				}
			}
		}

		/// <summary>
		/// Builds one VisualModel per Environment element, each with its positions, position groups
		/// and hierarchy tree, and adds it to the environment collection.
		/// </summary>
		private void ReadEnvironments(XmlDocument document) {
			XmlNodeList			xmlList;
			XmlNodeList			xmlList2;
			XmlNode				xmlScan;
			XmlNode				xmlScan2;
			VisualModel			model;
			VisualModelPosition	position;
			VisualModelGroup	group;
			int					i, j, k;

			xmlList = document.SelectNodes("/ZENTARELCreatorProject/Environments/Environment");
			for (k=0;k < xmlList.Count;k++) {
				xmlScan = xmlList[k];
				model = environment.AddModel(GetAttributeValue(xmlScan, "name"));
				model.StageFilename = GetAttributeValue(xmlScan, "stageFilename");
				model.SkyFilename = GetAttributeValue(xmlScan, "skyFilename");
				model.TerrainFilename = GetAttributeValue(xmlScan, "terrainFilename");
				// A missing or small stage size is replaced by a default of 100. Example:
				// stageSize "0.5" parses to 0.5, which is below 1, so 100 is stored.
				model.StageSize = General.ToFloat(GetAttributeValue(xmlScan, "stageSize"));
				if (model.StageSize < 1.0F) model.StageSize = 100.0F;
				// The tile counts are parsed with Convert.ToInt32, so a missing attribute throws;
				// values of 0 or below become 1.
				model.TileU = System.Convert.ToInt32(GetAttributeValue(xmlScan, "tileU"));
				if (model.TileU < 1) model.TileU = 1;
				model.TileV = System.Convert.ToInt32(GetAttributeValue(xmlScan, "tileV"));
				if (model.TileV < 1) model.TileV = 1;
				// Each Position holds a location (x, y, z) and three axis vectors (Xx..Zz); any
				// missing component is passed to General.ToFloat as the empty string.
				xmlList2 = xmlScan.SelectNodes("Position");
				for(j=0;j < xmlList2.Count;j++) {
					xmlScan2 = xmlList2[j];
					position = new VisualModelPosition();
					position.Name = GetAttributeValue(xmlScan2, "name");
					position.X = General.ToFloat(GetAttributeValue(xmlScan2, "x"));
					position.Y = General.ToFloat(GetAttributeValue(xmlScan2, "y"));
					position.Z = General.ToFloat(GetAttributeValue(xmlScan2, "z"));
					position.X_x = General.ToFloat(GetAttributeValue(xmlScan2, "Xx"));
					position.X_y = General.ToFloat(GetAttributeValue(xmlScan2, "Xy"));
					position.X_z = General.ToFloat(GetAttributeValue(xmlScan2, "Xz"));
					position.Y_x = General.ToFloat(GetAttributeValue(xmlScan2, "Yx"));
					position.Y_y = General.ToFloat(GetAttributeValue(xmlScan2, "Yy"));
					position.Y_z = General.ToFloat(GetAttributeValue(xmlScan2, "Yz"));
					position.Z_x = General.ToFloat(GetAttributeValue(xmlScan2, "Zx"));
					position.Z_y = General.ToFloat(GetAttributeValue(xmlScan2, "Zy"));
					position.Z_z = General.ToFloat(GetAttributeValue(xmlScan2, "Zz"));
					model.PositionCollection.AddPosition(position);
				}
				xmlList2 = xmlScan.SelectNodes("PositionGroup");
				for(j=0;j < xmlList2.Count;j++) {
					xmlScan2 = xmlList2[j];
					group = new VisualModelGroup();
					group.Name = GetAttributeValue(xmlScan2, "name");
					// Only the entity names are stored in the group; they are not resolved against
					// the positions here.
					XmlNodeList	xmlList3 = xmlScan2.SelectNodes("Entity");
					for (i=0;i < xmlList3.Count;i++) {
						XmlNode	xmlScan3 = xmlList3[i];
						group.AddEntityName(GetAttributeValue(xmlScan3, "name"));
					}
					model.PositionGroupCollection.AddGroup(group);
				}
				// xmlScan is reused for the HierarchyTree child, which is safe because it is
				// reassigned at the top of the next loop iteration.
				xmlScan = xmlScan.SelectSingleNode("HierarchyTree");
				if (xmlScan != null) {
					// This relies on the first child being the root HierarchyNode. That holds for
					// files written by WriteEnvironments, because XmlDocument does not keep
					// indentation whitespace by default, but a comment placed there would come
					// first instead.
					ReadHierarchyTree(xmlScan.ChildNodes[0],model.HierarchyTree.Root);
				}
			}
		}

		/// <summary>
		/// Builds the script cue by cue. Each Cue element's time creates a cue through InsertCue,
		/// and then its beams, effects, camera attributes and extra attributes are read into it.
		/// </summary>
		private void ReadScript(XmlDocument document) {
			XmlNode					xmlScan;

			xmlScan = document.SelectSingleNode("/ZENTARELCreatorProject/Script");
			if (xmlScan != null) {
				XmlNodeList					xmlCues;
				XmlNodeList					xmlList;
				XmlNode						xmlScanCues;
				XmlNode						xmlScanBeams;
				XmlNodeList					xmlScanBeamsList;
				XmlNode						xmlScanEffects;
				XmlNodeList					xmlEffectAttrs;
				XmlNodeList					xmlScanEffectsList;
				XmlNode						xmlScanEffectAttr;
				
				xmlCues = xmlScan.SelectNodes("Cue");
				for (int c=0;c < xmlCues.Count;c++) {
					int						t;

					xmlScan = xmlCues[c];
					// Cue time is mandatory; an empty or non-numeric value throws before any cue
					// is inserted.
					t = System.Convert.ToInt32(GetAttributeValue(xmlScan, "time"));
					VisualScriptCue						cue = script.InsertCue(t);
					xmlScanCues = xmlScan;
					xmlScanBeamsList = xmlScanCues.SelectNodes("Beam");
					if (xmlScanBeamsList != null) {
						for (int b=0;b < xmlScanBeamsList.Count;b++) {
							VisualScriptCueBeamTransition		transition;
							bool								isFloatValue;
							string								transName;

							xmlScanBeams = xmlScanBeamsList[b];
							if (xmlScanBeams != null) {

								VisualScriptCueBeam				beam = new VisualScriptCueBeam();

								beam.Duration = General.ToInt32(GetAttributeValue(xmlScanBeams, "duration"));
								beam.RepeatCount = General.ToInt32(GetAttributeValue(xmlScanBeams, "repeatCount"));
								beam.PositionName = GetAttributeValue(xmlScanBeams, "positionName");

								XmlNodeList		xmlList2 = xmlScanBeams.SelectNodes("Transition");
								for(int j=0;j < xmlList2.Count;j++) {
									transition = null;
									// Transitions default to float; only color and brightness
									// switch to integer values, matching the flags WriteScript
									// passes.
									isFloatValue = true;
									XmlNode	xmlScanT = xmlList2[j];
									transName = GetAttributeValue(xmlScanT, "type");
									if (transName.Equals("z")) {
										transition = beam.ZAngleTransition;
									}
									if (transName.Equals("y")) {
										transition = beam.YAngleTransition;
									}
									if (transName.Equals("x")) {
										transition = beam.XAngleTransition;
									}
									if (transName.Equals("color")) {
										transition = beam.ColorTransition;
										isFloatValue = false;
									}
									if (transName.Equals("startDiameter")) {
										transition = beam.StartDiameterTransition;
									}
									if (transName.Equals("finalDiameter")) {
										transition = beam.FinalDiameterTransition;
									}
									if (transName.Equals("length")) {
										transition = beam.LengthTransition;
									}
									if (transName.Equals("brightness")) {
										transition = beam.BrightnessTransition;
										isFloatValue = false;
									}
									// An unrecognised type name leaves transition null, so that
									// element and its values are silently skipped.
									if (transition != null) {
										if (!isFloatValue) transition.InitialValue = new VisualScriptCueBeamTransitionIntValue(General.ToInt32(GetAttributeValue(xmlScanT,"initialValue")),0); else transition.InitialValue = new VisualScriptCueBeamTransitionFloatValue(General.ToFloat(GetAttributeValue(xmlScanT,"initialValue")),0);
										XmlNodeList	xmlListTrans = xmlScanT.SelectNodes("TransitionValue");
										// The first pass appends one zero placeholder per
										// TransitionValue, so the id-indexed writes in the second
										// pass can arrive in any order.
										for (int i=0;i < xmlListTrans.Count;i++) {
											if (!isFloatValue) transition.AddValue(new VisualScriptCueBeamTransitionIntValue(0,0)); else transition.AddValue(new VisualScriptCueBeamTransitionFloatValue(0,0));
										}
										// Each value is placed by its id attribute, not its
										// position. Example: three children with ids 2, 0, 1 fill
										// slots 2, 0 and 1. A duplicate id overwrites the earlier
										// value and leaves one slot at its (0,0) placeholder, and
										// an id outside 0..count-1 reaches the transition indexer
										// out of range.
										for (int i=0;i < xmlListTrans.Count;i++) {
											XmlNode	xmlScanTransition = xmlListTrans[i];
											int id = General.ToInt32(GetAttributeValue(xmlScanTransition, "id"));
											if (!isFloatValue) {
												((VisualScriptCueBeamTransitionIntValue)transition[id]).Value = General.ToInt32(GetAttributeValue(xmlScanTransition, "value"));
												((VisualScriptCueBeamTransitionIntValue)transition[id]).Time = (General.ToInt32(GetAttributeValue(xmlScanTransition, "time")));
											} else {
												((VisualScriptCueBeamTransitionFloatValue)transition[id]).Value = General.ToFloat(GetAttributeValue(xmlScanTransition, "value"));
												((VisualScriptCueBeamTransitionFloatValue)transition[id]).Time = (General.ToInt32(GetAttributeValue(xmlScanTransition, "time")));
											}
										}
									}
								}
								// The beam is added even if none of its transitions matched a
								// known type.
								cue.Beams.Add(beam);
							}
						}
					}
					xmlList = xmlScanCues.SelectNodes("Effect");
					for (int e=0;e < xmlList.Count;e++) {
						VisualScriptCueEffect				effect;

						effect = new VisualScriptCueEffect();
						xmlScanEffects = xmlList[e];
						// Caliber, duration and height are parsed with Convert.ToInt32, so each
						// must be present and numeric.
						effect.Caliber = System.Convert.ToInt32(GetAttributeValue(xmlScanEffects, "caliber"));
						effect.Duration = System.Convert.ToInt32(GetAttributeValue(xmlScanEffects, "duration"));
						effect.EffectName = GetAttributeValue(xmlScanEffects, "effectName");
						effect.Height = System.Convert.ToInt32(GetAttributeValue(xmlScanEffects, "height"));
						effect.PositionName = GetAttributeValue(xmlScanEffects, "positionName");
						effect.ColorString = GetAttributeValue(xmlScanEffects, "colorString");
						effect.EffectDescription = GetAttributeValue(xmlScanEffects, "effectDescription");
						effect.EffectRef = GetAttributeValue(xmlScanEffects, "effectRef");
						xmlScanEffectsList = xmlScanEffects.SelectNodes("Angles");
						for (int i=0;i < xmlScanEffectsList.Count;i++) {
							XmlNode		xmlScanAngles;
							int ti, pa;

							xmlScanAngles = xmlScanEffectsList[i];
							// Pan is read first and passed first to AddAngles, the same order in
							// which WriteScript writes the attributes.
							pa = System.Convert.ToInt32(GetAttributeValue(xmlScanAngles, "pan"));
							ti = System.Convert.ToInt32(GetAttributeValue(xmlScanAngles, "tilt"));
							effect.AddAngles(pa,ti);
						}
						// Additional fields
						xmlEffectAttrs = xmlScanEffects.SelectNodes("ZENTARELEffectAttr");
						// Every attribute of every ZENTARELEffectAttr element becomes a key in
						// AdditionalFields; if two elements share an attribute name, the later one
						// wins.
						for (int i=0;i < xmlEffectAttrs.Count;i++) {
							xmlScanEffectAttr = xmlEffectAttrs[i];
							for (int j=0;j < xmlScanEffectAttr.Attributes.Count;j++) {
								string name = xmlScanEffectAttr.Attributes[j].Name;
								string value = xmlScanEffectAttr.Attributes[j].Value;
								effect.AdditionalFields[name] = value;
							}
						}
						cue.Effects.Add(effect);
					}
					// Camera and scene attributes are read from the cue node after its children,
					// so their order in the file does not matter.
					cue.ModelName = GetAttributeValue(xmlScan, "modelName");
					cue.CameraX = General.ToFloat(GetAttributeValue(xmlScan, "cameraX"));
					cue.CameraY = General.ToFloat(GetAttributeValue(xmlScan, "cameraY"));
					cue.CameraZ = General.ToFloat(GetAttributeValue(xmlScan, "cameraZ"));
					cue.CameraRX = General.ToFloat(GetAttributeValue(xmlScan, "cameraRX"));
					cue.CameraRY = General.ToFloat(GetAttributeValue(xmlScan, "cameraRY"));
					cue.CameraRZ = General.ToFloat(GetAttributeValue(xmlScan, "cameraRZ"));
					cue.CameraTransitionTime = System.Convert.ToInt32(GetAttributeValue(xmlScan, "cameraTransitionTime"));
					// Only the integer 1 sets the flag; 0 or any other number clears it, and an
					// empty or non-numeric value throws.
					cue.CameraSet = (System.Convert.ToInt32(GetAttributeValue(xmlScan, "cameraSet")) == 1);
					cue.NewScene = (System.Convert.ToInt32(GetAttributeValue(xmlScan, "newScene")) == 1);
					cue.NewSceneName = GetAttributeValue(xmlScan, "newSceneName");
					// Additional fields
					XmlNodeList xmlCueAttrs = xmlScan.SelectNodes("ZENTARELCueAttr");
					// Extra cue attributes are copied into AdditionalFields the same way as the
					// effect ones, with later duplicates overwriting earlier ones.
					for (int i=0;i < xmlCueAttrs.Count;i++) {
						XmlNode xmlScanAttr = xmlCueAttrs[i];
						for (int j=0;j < xmlScanAttr.Attributes.Count;j++) {
							string name = xmlScanAttr.Attributes[j].Name;
							string value = xmlScanAttr.Attributes[j].Value;
							cue.AdditionalFields[name] = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills treeScan from one HierarchyNode element, then creates a node for each
		/// HierarchyNode child, attaches it and recurses, so the whole subtree is rebuilt
		/// depth-first.
		/// </summary>
		private void ReadHierarchyTree(XmlNode xmlScan, VisualModelHierarchyNode treeScan) {
			XmlNodeList			xmlList;
			string				tmp1, tmp2, tmp3, tmp4;
			// Each base attribute is a ";"-separated triple as written by WriteHierarchyTree.
			string[]				arrWhiteSpace = new string[] { ";" };
			string[]				partBaseOrigin;
			string[]				partBaseX;
			string[]				partBaseY;
			string[]				partBaseZ;

			tmp1 = GetAttributeValue(xmlScan, "baseOrigin");
			tmp2 = GetAttributeValue(xmlScan, "baseX");
			tmp3 = GetAttributeValue(xmlScan, "baseY");
			tmp4 = GetAttributeValue(xmlScan, "baseZ");

			// RemoveEmptyEntries drops empty pieces, so "1;;2;3" still yields 1, 2, 3. A missing
			// attribute or fewer than three pieces makes the index access below throw
			// IndexOutOfRangeException.
			partBaseOrigin = tmp1.Split(arrWhiteSpace,StringSplitOptions.RemoveEmptyEntries);
			treeScan.BaseOrigin.X = General.ToFloat(partBaseOrigin[0]);
			treeScan.BaseOrigin.Y = General.ToFloat(partBaseOrigin[1]);  
			treeScan.BaseOrigin.Z = General.ToFloat(partBaseOrigin[2]);
			partBaseX = tmp2.Split(arrWhiteSpace,StringSplitOptions.RemoveEmptyEntries);
			treeScan.BaseX.X = General.ToFloat(partBaseX[0]);
			treeScan.BaseX.Y = General.ToFloat(partBaseX[1]);  
			treeScan.BaseX.Z = General.ToFloat(partBaseX[2]);
			partBaseY = tmp3.Split(arrWhiteSpace,StringSplitOptions.RemoveEmptyEntries);  
			treeScan.BaseY.X = General.ToFloat(partBaseY[0]);
			treeScan.BaseY.Y = General.ToFloat(partBaseY[1]);  
			treeScan.BaseY.Z = General.ToFloat(partBaseY[2]);
			partBaseZ = tmp4.Split(arrWhiteSpace,StringSplitOptions.RemoveEmptyEntries);  
			treeScan.BaseZ.X = General.ToFloat(partBaseZ[0]);
			treeScan.BaseZ.Y = General.ToFloat(partBaseZ[1]);  
			treeScan.BaseZ.Z = General.ToFloat(partBaseZ[2]);
			treeScan.Name = GetAttributeValue(xmlScan, "name");
			treeScan.ObjectFilename = GetAttributeValue(xmlScan, "objectFilename");
			// Only the exact text "object" selects Object; "container", a missing attribute or any
			// other value gives Container.
			if (GetAttributeValue(xmlScan, "type").Equals("object")) {
				treeScan.Type = VisualModelHierarchyNodeType.Object;
			} else {
				treeScan.Type = VisualModelHierarchyNodeType.Container;
			}
			string visible = GetAttributeValue(xmlScan, "visible");
			if(!visible.Equals("true") && !visible.Equals("1")) {
				treeScan.IsVisible = false;
			} else {
				treeScan.IsVisible = true;
			}
			xmlList = xmlScan.SelectNodes("HierarchyNode");
			for(int j=0;j < xmlList.Count;j++) {
				VisualModelHierarchyNode newScan = new VisualModelHierarchyNode();
				// The child is attached before it is filled, so it is already part of the tree
				// while the recursive call runs.
				treeScan.ChildNodes.Add(newScan);
				ReadHierarchyTree(xmlList[j],newScan);
			}
		}

		private void ReadLayout(XmlDocument document) {
			XmlNode			xmlScan;

			xmlScan = document.SelectSingleNode("/ZENTARELCreatorProject/Layout");
			// The as-cast gives null if the node is not an element; SelectSingleNode on an element
			// path normally returns one.
			if (xmlScan != null) {
				layout.LoadFromXML(xmlScan as XmlElement);
			}
		}

		/// <summary>
		/// Writes the flags as "true" or "false", both of which ReadGUI accepts.
		/// </summary>
		private void WriteGUI(StreamWriter writer) {
			string tmp, tmp2, tmp3;

			if (cuesPanelIsVisible) tmp3 = "true"; else tmp3 = "false";
			if (storyboardIsVisible) tmp2 = "true"; else tmp2 = "false";
			if (waveformIsVisible) tmp = "true"; else tmp = "false";
			writer.WriteLine("   <GUI WaveformIsVisible=\"" + tmp  + 
				"\" StoryboardIsVisible=\"" + tmp2 +
				"\" CuesPanelIsVisible=\"" + tmp3 +  "\"/>");
		}

		/// <summary>
		/// Writes each model as an Environment element using the attribute names ReadEnvironments
		/// reads. Names are passed through SecurityElement.Escape so that quotes, ampersands and
		/// angle brackets do not break the attribute markup.
		/// </summary>
		private void WriteEnvironments(StreamWriter writer) {
			writer.WriteLine("   <Environments>");

			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.CurrencyDecimalSeparator = ".";

			for(int i=0;i < environment.ModelCount;i++) {
				VisualModel		model = environment[i];

				writer.WriteLine("      <Environment name=\"" + SecurityElement.Escape(model.Name) + "\" stageFilename=\"" + 
					SecurityElement.Escape(model.StageFilename) + "\" skyFilename=\"" + SecurityElement.Escape(model.SkyFilename) + 
					"\" terrainFilename=\"" + SecurityElement.Escape(model.TerrainFilename) + 
					"\" stageSize=\"" + model.StageSize.ToString(nfi) + 
					"\" tileU=\"" + model.TileU.ToString() + 
					"\" tileV=\"" + model.TileV.ToString() + "\">");

				for (int j=0;j < model.PositionCollection.PositionCount;j++) {
					VisualModelPosition		pos = model.PositionCollection[j];

						writer.WriteLine("         <Position name=\"" + SecurityElement.Escape(pos.Name) + 
							"\" x=\"" + pos.X.ToString(nfi) + "\" y=\"" + pos.Y.ToString(nfi) + "\" z=\"" + pos.Z.ToString(nfi) + 
							"\" Xx=\"" + pos.X_x.ToString(nfi) + "\" Xy=\"" + pos.X_y.ToString(nfi) + "\" Xz=\"" + pos.X_z.ToString(nfi) + 
							"\" Yx=\"" + pos.Y_x.ToString(nfi) + "\" Yy=\"" + pos.Y_y.ToString(nfi) + "\" Yz=\"" + pos.Y_z.ToString(nfi) + 
							"\" Zx=\"" + pos.Z_x.ToString(nfi) + "\" Zy=\"" + pos.Z_y.ToString(nfi) + "\" Zz=\"" + pos.Z_z.ToString(nfi) + "\"/>");
				}

				for(int j=0;j < model.PositionGroupCollection.GroupCount;j++) {
					VisualModelGroup		group = model.PositionGroupCollection[j];

					writer.WriteLine("         <PositionGroup name=\"" + SecurityElement.Escape(group.Name) + "\">");
					for(int k=0;k < group.EntityCount;k++) {
						writer.WriteLine("            <Entity name=\"" + SecurityElement.Escape(group[k]) + "\"/>");
					}
					writer.WriteLine("         </PositionGroup>");
				}
				writer.WriteLine("         <HierarchyTree>");
				// The root node starts at 12 spaces of indentation, three deeper than the
				// HierarchyTree line above it.
				WriteHierarchyTree(writer,model.HierarchyTree.Root,12);
				writer.WriteLine("         </HierarchyTree>");
				writer.WriteLine("      </Environment>");
			}

			writer.WriteLine("   </Environments>");
		}

		/// <summary>
		/// Serializes the script through an XmlTextWriter on the StreamWriter's base stream. The
		/// Flush first pushes all buffered text to the stream; without it the script would be
		/// written before the earlier sections.
		/// </summary>
		private void WriteScript(StreamWriter writer) {

			writer.Flush();

			XmlTextWriter xmlWriter = new XmlTextWriter(writer.BaseStream,System.Text.Encoding.ASCII);
			xmlWriter.Formatting = Formatting.Indented;

			xmlWriter.WriteStartElement("Script");
	        // Writing every cue with its attributes first, then its extra attributes, effects and
	        // beams, matches ReadScript, which selects children by name and so does not depend on
	        // their order.
	        for (int t=0;t < script.CueCount;t++) {
				VisualScriptCue cue = script[t];

				xmlWriter.WriteStartElement("Cue");
				xmlWriter.WriteAttributeString("time", cue.Time.ToString());

				xmlWriter.WriteAttributeString("modelName", cue.ModelName);

				System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
				nfi.CurrencyDecimalSeparator = ".";

				xmlWriter.WriteAttributeString("cameraX", cue.CameraX.ToString(nfi));
				xmlWriter.WriteAttributeString("cameraY", cue.CameraY.ToString(nfi));
				xmlWriter.WriteAttributeString("cameraZ", cue.CameraZ.ToString(nfi));

				xmlWriter.WriteAttributeString("cameraRX", cue.CameraRX.ToString(nfi));
				xmlWriter.WriteAttributeString("cameraRY", cue.CameraRY.ToString(nfi));
				xmlWriter.WriteAttributeString("cameraRZ", cue.CameraRZ.ToString(nfi));
				xmlWriter.WriteAttributeString("cameraTransitionTime", cue.CameraTransitionTime.ToString());
				string tmp;
				if (cue.CameraSet) tmp = "1"; else tmp = "0";
				xmlWriter.WriteAttributeString("cameraSet", tmp);
				if (cue.NewScene) tmp = "1"; else tmp = "0";
				xmlWriter.WriteAttributeString("newScene", tmp);
				xmlWriter.WriteAttributeString("newSceneName", cue.NewSceneName);

				// Additional fields
				xmlWriter.WriteStartElement("ZENTARELCueAttr");
				IDictionaryEnumerator			enumerator;
			
				enumerator = cue.AdditionalFields.GetEnumerator();
				while(enumerator.MoveNext()){
					DictionaryEntry			entry = (DictionaryEntry)enumerator.Current;
					// Entries whose value is null are skipped. Keys must be valid attribute names,
					// and a value that is not a string is written as null by the as-cast.
					if (entry.Value != null) xmlWriter.WriteAttributeString(entry.Key as string, entry.
						Value as string);
				}
				xmlWriter.WriteEndElement();

				for (int i=0;i < cue.Effects.Count;i++) {
					VisualScriptCueEffect effect;

            		effect = cue.Effects[i];
					xmlWriter.WriteStartElement("Effect");
					xmlWriter.WriteAttributeString("caliber", effect.Caliber.ToString());
					xmlWriter.WriteAttributeString("duration", effect.Duration.ToString());
					xmlWriter.WriteAttributeString("effectName", effect.EffectName);
					xmlWriter.WriteAttributeString("height", effect.Height.ToString());
					xmlWriter.WriteAttributeString("positionName", effect.PositionName);
					xmlWriter.WriteAttributeString("colorString", effect.ColorString);
					xmlWriter.WriteAttributeString("effectDescription", effect.EffectDescription);
					xmlWriter.WriteAttributeString("effectRef", effect.EffectRef);

					for (int j=0;j < effect.AngleCount;j++) {
						xmlWriter.WriteStartElement("Angles");
						xmlWriter.WriteAttributeString("pan", effect[j].Pan.ToString());
						xmlWriter.WriteAttributeString("tilt", effect[j].Tilt.ToString());
						xmlWriter.WriteEndElement();
					}
					// Additional fields
					xmlWriter.WriteStartElement("ZENTARELEffectAttr");
					IDictionaryEnumerator			e;
		
					e = effect.AdditionalFields.GetEnumerator();
					while(e.MoveNext()){
						DictionaryEntry			entry = (DictionaryEntry)e.Current;
						if (entry.Value != null) xmlWriter.WriteAttributeString(entry.Key as string, entry.Value as string);
					}
					// The first WriteEndElement closes ZENTARELEffectAttr and the second closes
					// Effect.
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}

				for (int i=0;i < cue.Beams.Count;i++) {
					xmlWriter.WriteStartElement("Beam");
					xmlWriter.WriteAttributeString("duration", cue.Beams[i].Duration.ToString());
					xmlWriter.WriteAttributeString("repeatCount", cue.Beams[i].RepeatCount.ToString());
					xmlWriter.WriteAttributeString("positionName", cue.Beams[i].PositionName);

					// All eight transitions are always written, in a fixed order, with color and
					// brightness marked as integer, which matches the type mapping in ReadScript.
					WriteXMLTransition(xmlWriter,"z",cue.Beams[i].ZAngleTransition,true);
					WriteXMLTransition(xmlWriter,"y",cue.Beams[i].YAngleTransition,true);
					WriteXMLTransition(xmlWriter,"x",cue.Beams[i].XAngleTransition,true);
					WriteXMLTransition(xmlWriter,"color",cue.Beams[i].ColorTransition,false);
					WriteXMLTransition(xmlWriter,"startDiameter",cue.Beams[i].StartDiameterTransition,true);
					WriteXMLTransition(xmlWriter,"finalDiameter",cue.Beams[i].FinalDiameterTransition,true);
					WriteXMLTransition(xmlWriter,"length",cue.Beams[i].LengthTransition,true);
					WriteXMLTransition(xmlWriter,"brightness",cue.Beams[i].BrightnessTransition,false);

					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			// The XmlTextWriter is flushed rather than closed, which leaves the shared stream open
			// for WriteLayout and the closing root tag that Save writes next.
			xmlWriter.Flush();
			writer.WriteLine();
		}

		/// <summary>
		/// Writes one HierarchyNode and its subtree, indenting by whiteSpaces and adding three
		/// spaces per level. Example: the root at 12 spaces, its children at 15, grandchildren at
		/// 18.
		/// </summary>
		private void WriteHierarchyTree(StreamWriter writer, VisualModelHierarchyNode treeScan, int whiteSpaces) {
			string				white = "";
			string				vis;

			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.CurrencyDecimalSeparator = ".";

			if (whiteSpaces > 0) {
				for (int i=whiteSpaces;i > 0;i--) white = white + " ";
			}
			if (treeScan.IsVisible) vis = "true"; else vis = "false";
			// Container is written as "container" and anything else as "object"; ReadHierarchyTree
			// maps "object" back to Object and everything else to Container, so the type survives
			// a save and load.
			writer.WriteLine(white + "<HierarchyNode" + " name=\"" + SecurityElement.Escape(treeScan.Name) 
				+ "\"" + " type=\"" + ((treeScan.Type == VisualModelHierarchyNodeType.Container) ? "container" : "object") 
				+ "\"" + " objectFilename=\"" + SecurityElement.Escape(treeScan.ObjectFilename) + "\""
				+ " baseOrigin=\"" + treeScan.BaseOrigin.X.ToString(nfi) + ";" + treeScan.BaseOrigin.Y.ToString(nfi) + ";" + treeScan.BaseOrigin.Z.ToString(nfi)
				+ "\" baseX=\"" + treeScan.BaseX.X.ToString(nfi) + ";" + treeScan.BaseX.Y.ToString(nfi) + ";" + treeScan.BaseX.Z.ToString(nfi)
				+ "\" baseY=\"" + treeScan.BaseY.X.ToString(nfi) + ";" + treeScan.BaseY.Y.ToString(nfi) + ";" + treeScan.BaseY.Z.ToString(nfi)
				+ "\" baseZ=\"" + treeScan.BaseZ.X.ToString(nfi) + ";" + treeScan.BaseZ.Y.ToString(nfi) + ";" + treeScan.BaseZ.Z.ToString(nfi)
				+ "\" visible=\"" + vis + "\">");
			for (int i=0;i < treeScan.ChildNodes.Count;i++) {
				WriteHierarchyTree(writer,treeScan.ChildNodes[i],whiteSpaces + 3);
			}
			writer.WriteLine(white + "</HierarchyNode>");
		}

		/// <summary>
		/// Like WriteScript, this flushes the text writer and then writes the layout element
		/// straight to the base stream. The new XmlDocument only serves as the owner document for
		/// the element that SaveToXML builds.
		/// </summary>
		private void WriteLayout(StreamWriter writer) {
			writer.Flush();
			XmlDocument doc = new XmlDocument();
			XmlTextWriter xmlWriter = new XmlTextWriter(writer.BaseStream,System.Text.Encoding.ASCII);
			xmlWriter.Formatting = Formatting.Indented;
			XmlElement xmlScan = layout.SaveToXML(doc);
			xmlScan.WriteTo(xmlWriter);
			xmlWriter.Flush();
			writer.WriteLine();
		}

		/// <summary>
		/// True if the waveform in the gui shell should be visible
		/// </summary>
		public bool WaveformIsVisible {
			get {
				return waveformIsVisible;
			}
			set {
				waveformIsVisible = value;
			}
		}

		/// <summary>
		/// True if the storyboard in the gui shell should be visible
		/// </summary>
		public bool StoryboardIsVisible {
			get {
				return storyboardIsVisible;
			}
			set {
				storyboardIsVisible = value;
			}
		}
		
		/// <summary>
		/// True if the cues panel in the gui shell should be visible
		/// </summary>
		public bool CuesPanelIsVisible {
			get {
				return cuesPanelIsVisible;
			}
			set {
				cuesPanelIsVisible = value;
			}
		}

		/// <summary>
		/// Holds a collection with all stage environments.
		/// </summary>
		public VisualModelCollection Environment{
			get{
				return environment;
			}
		}

		/// <summary>
		/// Holds the Chronometries of this current project
		/// </summary>
		public VisualScript Script{
			get{
				return script;
			}
		}

		/// <summary>
		/// Holds the effects library filename of this current project.
		/// </summary>
		public string LibraryFilename{
			get{
				return libraryFilename;
			}
			set{
				libraryFilename = value;
			}
		}

		/// <summary>
		/// Holds the path to the effect manager DLL
		/// </summary>
		public string EffectManagerFilename{
			get{
				return effectManagerFilename;
			}
			set{
				effectManagerFilename = value;
			}
		}

		/// <summary>
		/// Holds the path to the Music-file
		/// </summary>
		public string MusicFilename{
			get{
				return musicFilename;
			}
			set{
				musicFilename = value;
			}
		}

		/// <summary>
		/// Contains the name of the project; by default this will be the filename of the project.
		/// </summary>
		public string Name{
			get{
				return name;
			}
			set{
				name = value;
			}
		}

		/// <summary>
		/// Contains the name of the author of the custom script.
		/// </summary>
		public string Author{
			get{
				return author;
			}
			set{
				author = value;
			}
		}

		/// <summary>
		/// Contains a description of the chronometries
		/// </summary>
		public string Description{
			get{
				return description;
			}
			set{
				description = value;
			}
		}


		/// <summary>
		/// Loads a project-file
		/// </summary>
		/// <param name="filename">the filename</param>
		public void Load(string filename) {
			XmlDocument			doc = new XmlDocument();

			// With no resolver, the document does not fetch external DTDs or entities referenced
			// by the file.
			doc.XmlResolver = null;
			doc.Load(filename);
			script = new VisualScript();
            XmlNode rootNode = doc.SelectSingleNode("/ZENTARELCreatorProject");
			XmlNode						xmlScan;

            if (rootNode != null) {
				name = GetAttributeValue(rootNode, "name");
				author = GetAttributeValue(rootNode, "author");
				description = GetAttributeValue(rootNode, "description");
				XmlNode		node = doc.SelectSingleNode("/ZENTARELCreatorProject/EffectsLibrary");
				libraryFilename = GetAttributeValue(node, "filename");
				xmlScan = doc.SelectSingleNode("/ZENTARELCreatorProject/EffectsManager");
				effectManagerFilename = GetAttributeValue(xmlScan, "filename");
				// rootNode is reused here for the Music element; it is not read again as the root.
				rootNode = doc.SelectSingleNode("/ZENTARELCreatorProject/Music");
				musicFilename = GetAttributeValue(rootNode, "filename");
				// Order matters only for shared state: ReadEnvironments adds to the existing
				// collection and ReadScript fills the script created just above.
				ReadGUI(doc);
				ReadEnvironments(doc);
				ReadScript(doc);
				ReadLayout(doc);
			}
		}

		/// <summary>
		/// Saves the project-file
		/// </summary>
		/// <param name="filename">the filename</param>
		public void Save(string filename) {
			StreamWriter			writer = new StreamWriter(filename);

			// Null metadata strings would reach SecurityElement.Escape; Clear and Load always set
			// them to strings.
			writer.WriteLine("<ZENTARELCreatorProject name=\"" + SecurityElement.Escape(name) + "\" author=\"" + SecurityElement.Escape(author) + "\" description=\"" + SecurityElement.Escape(description) + "\">");
			writer.WriteLine("   <EffectsLibrary filename=\"" + SecurityElement.Escape(libraryFilename) + "\"/>");
			writer.WriteLine("   <EffectsManager filename=\"" + SecurityElement.Escape(effectManagerFilename) + "\"/>");
			writer.WriteLine("   <Music filename=\"" + SecurityElement.Escape(musicFilename) + "\"/>");			
			WriteGUI(writer);
			WriteEnvironments(writer);
			// WriteScript and WriteLayout each flush this writer before writing to its base
			// stream, so their output appears between the environments and the closing tag.
			WriteScript(writer);
			WriteLayout(writer);
			writer.WriteLine("</ZENTARELCreatorProject>");
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Returns the Layout.
		/// </summary>
		public VisualLayout Layout {
			get {
				return layout;
			}
		}

		/// <summary>
		/// Clears all the information in the class
		/// </summary>
		public void Clear() {
			environment = new VisualModelCollection();
			script = new VisualScript();
			layout = new VisualLayout();
			libraryFilename = "";
			effectManagerFilename = "";
			musicFilename = "";
			name = "";
			author = "";
			description = "";
			waveformIsVisible = true;
			storyboardIsVisible = true;
			cuesPanelIsVisible = true;
            // A new project starts with one cue at time 0, marked as a new scene called "New
            // Scene", so the script is never empty after Clear.
            VisualScriptCue cue = script.InsertCue(0);
            cue.NewScene = true;
            cue.NewSceneName = "New Scene";
		}
	}
}
