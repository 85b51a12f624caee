/*
 * Reads an ESI XML document into a small cache of vendor data, groups, devices and referenced file
 * names. Reset must run before Parse, because it creates the result lists and stores the file name
 * and language tag. Parse sends each element and end element through a schema-validating XmlReader
 * to CacheParseEsiTag, which dispatches by tag name to the vendor, group, device, module and icon
 * parsers. These parsers share one ParserState, whose ReaderState tells the icon parser which row
 * an image belongs to. InfoReference entries open a second document and feed its Modules section
 * through the same dispatcher. The static IsEsiFile and IsEsiStream only check for an EtherCATInfo
 * root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

namespace EcEniEngine.Xml.Esi
{
	public class EcEsiCacheFile
	{
		#region ParseStates

		/// <summary>
		/// Progress markers set by the vendor, group, device and module parsers. The End values are
		/// set when the matching end element arrives, and CacheParseIcon reads the current value to
		/// decide which row receives an image.
		/// </summary>
		private enum ReaderState
		{
			EInit,
			EVendorRead,
			EEndVendorRead,
			EGroupRead,
			EEndGroupRead,
			EVendorImgDataRead,
			EDeviceRead,
			EModulesRead,
			EEndModulesRead
		}

		/// <summary>
		/// Shared across one Parse run, including any InfoReference documents it opens.
		/// DeviceIdxCnt counts device elements, and GroupRow and DeviceRow are the rows that later
		/// images attach to.
		/// </summary>
		private class ParserState
		{
			public uint DeviceIdxCnt;
			public ReaderState ReaderState;
			public Group GroupRow;
			public Device DeviceRow;
		}

		#endregion

		/// <summary>
		/// Used to open InfoReference files that are not in InfoReferences, and to release the
		/// streams it opened.
		/// </summary>
		private static IEcDataIo IoManager
		{
			get { return EcEsiFile.GlobalIoManager; }
		}

		private EcEsiEngineApp EsiEngine { get; set; }
		private string Name { get; set; }
		private string LanguageTag { get; set; }
		private IEsiManagerEsiReferenceHandler ReferenceHandler { get; set; }
		private EcEsiSerializationInfo SerInfo { get; set; }
		private EcEsiReferenceList InfoReferences { get; set; }

		public VendorData Vendor { get; private set; }
		public List<Group> Groups { get; private set; }
		public List<Device> Devices { get; private set; }
		public List<string> References { get; private set; }

		private readonly EcSchemaErrorHandler _esiSchemaErrorHandler;

		public EcEsiCacheFile(EcEsiEngineApp esiEngine)
		{
            if (Logger.InternalError.AssertArgument(esiEngine != null, "EcEsiFile: eniEngine is null"))
                throw new ArgumentNullException("esiEngine");
			EsiEngine = esiEngine;
			_esiSchemaErrorHandler = new EcSchemaErrorHandler();
		}

		#region Cache file parsing

		/// <summary>
		/// Called for both the Vendor start element and its end element; on the end element only
		/// the state changes. On the start element it expects Id and then Name as children, which
		/// only Debug.Assert checks, and parses Id as hex.
		/// </summary>
		private void CacheParseVendor(XmlReader xmlReader, ParserState ps)
		{
			ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EVendorRead : ReaderState.EEndVendorRead;
			if (xmlReader.NodeType != XmlNodeType.Element) return;

			// Read before moving, because ReadToDescendant leaves the Vendor element and its
			// attributes; an absent or non-integer value leaves FileVersion unchanged.
			var attr = xmlReader.GetAttribute("FileVersion");
			var res = xmlReader.ReadToDescendant("Id");
			System.Diagnostics.Debug.Assert(res);
			uint i = EcXmlUtility.ParseHexInt(xmlReader.ReadString(), null, null);
			Vendor.Id = i;
			res = xmlReader.ReadToNextSibling("Name");
			System.Diagnostics.Debug.Assert(res);
			Vendor.Name = xmlReader.ReadString();

			if(!string.IsNullOrEmpty(attr))
			{
				int fileVersion;
				if (int.TryParse(attr, out fileVersion))
				{
					Vendor.FileVersion = fileVersion;
				}
			}

		}

		/// <summary>
		/// A Group whose Type id is already known is reused unchanged: its first ParentId,
		/// Description and image stay, but it still becomes GroupRow so the images that follow
		/// attach to it.
		/// </summary>
		private void CacheParseGroup(XmlReader xmlReader, ParserState ps)
		{
			ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EGroupRead : ReaderState.EEndGroupRead;
			if (xmlReader.NodeType != XmlNodeType.Element) return;

			string parentGroup = null;
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.Name.Equals("ParentGroup"))
				{
					parentGroup = xmlReader.Value;
				}
			}
			bool b = xmlReader.ReadToFollowing("Type");
			System.Diagnostics.Debug.Assert(b);
			string groupId = xmlReader.ReadString();
			System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(groupId));
			Group res = Groups.FirstOrDefault(g => g.Id == groupId);
			if (res == null)
			{
				res = new Group
				{
					Id = groupId,
					ParentId = parentGroup
				};
				string name = null;
				// The first Name with an LcId becomes the fallback; a Name whose LcId equals
				// LanguageTag replaces it and ends the search. Names without LcId are ignored, so
				// with none the Description stays null.
				while (xmlReader.ReadToNextSibling("Name"))
				{
					string lcid = xmlReader.GetAttribute("LcId");
					string text = xmlReader.ReadString();
					if (!string.IsNullOrEmpty(lcid))
					{
						if (name == null) name = text;
						if (lcid.Equals(LanguageTag))
						{
							name = text;
							break;
						}
					}
				}
				res.Description = name;
				Groups.Add(res);
			}
			ps.GroupRow = res;
		}

		private void CacheParseModules(XmlReader xmlReader, ParserState ps)
		{
			ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EModulesRead : ReaderState.EEndModulesRead;
		}

		/// <summary>
		/// Handles only start elements at depth 3 (root at depth 0), i.e. Device entries in the
		/// device list. It then reads forward and stops at the first GroupType, or at the end of
		/// the document if there is none. Elements it passes are not dispatched, so only images
		/// after GroupType reach CacheParseIcon, and they attach through DeviceRow.
		/// </summary>
		private void CacheParseDevice(XmlReader xmlReader, ParserState ps)
		{
			if (xmlReader.Depth != 3)
				return;
			if (xmlReader.NodeType != XmlNodeType.Element) return;

			ps.ReaderState = ReaderState.EDeviceRead;
			string attr = null;
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.Name.Equals("Physics"))
				{
					attr = xmlReader.Value;
				}
			}
			var result = new Device
			{
				IdxCnt = ps.DeviceIdxCnt,
				Physics = attr
			};
			string name = null;
			string categoryId = "";
			string url = null;
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType != XmlNodeType.Element) continue;
				string tagName = xmlReader.Name;
				if (tagName.Equals("Sci"))
				{
					// special case for Self-Configuring Device
					result.IsSci = true;
					// ReadSubtree limits the XPath document to the Sci element, so SciName comes
					// from its multilingual Name children.
					var sci = new XPathDocument(xmlReader.ReadSubtree()).CreateNavigator();
					var sciNav = sci.SelectSingleNode("Sci");
					result.SciName = EcXmlUtility.ParseMultiLangText(SerInfo, sciNav, "Name");
				}
				if (tagName.Equals("Type"))
				{
					bool productCodeFound = false;
					while (xmlReader.MoveToNextAttribute())
					{
						if (xmlReader.Name.Equals("ProductCode"))
						{
                            productCodeFound = true;
							result.ProductCode = EcXmlUtility.ParseHexInt(xmlReader.Value);
						}
						if (xmlReader.Name.Equals("RevisionNo"))
						{
							result.RevisionNo = EcXmlUtility.ParseHexInt(xmlReader.Value);
						}
					}
					result.Name = xmlReader.ReadString();

                    // The fallback applies only to names starting with "EL9" under the vendor id
                    // checked here; it builds a product code from the digits after "EL".
                    if (!productCodeFound)
					{
						// Special case for Beckhoff Couplers:
                        //  Without physical layer description, Coupler becomes OfflineOnlyDevice,
                        //  Tag "ProductCode" is missing.
                        // For example: EL9011,EL9013,EL9400,EL9410,EL9412,EL9420,EL9430,EL9435,
                        //  EL9440,EL9450,EL9460,EL9460,EL9480,EL9500,EL9505,EL9508,EL9512,EL9580
                        if (result.Name.StartsWith("EL9") && Vendor.Id == 0x002)
						{
							// wrong esi program data example: 
							// <Name LcId="1031">EL90300050</Name>			// <-- ESC191h/0003050h (EL9030-0050)
							// <Name LcId="1033">EL91000050</Name>			// <-- ESC420h/0003050h (EL9100-0050)
							// <Name LcId="1031">EL95000050</Name>			// <-- ESC500h/0003050h (EL9500-0050)

							string b = result.Name.Substring(2);
							// Worked example: "EL9011" gives "9011", read as decimal 9011, written
							// as hex "2333", so hexPC is "#x23333050". A remainder that is not
							// decimal digits makes Convert.ToUInt32 throw, and the parse ends in
							// the caller's catch.
							uint bi = Convert.ToUInt32(b);
							b = string.Format("{0:X}", bi);
							string hexPC = "#x" + b + "3050";
							result.ProductCode = EcXmlUtility.ParseHexInt(hexPC);

						}
						else
						{
							// device without product code -> no dictionary entry, is the case when device is HIDDEN
							ps.DeviceIdxCnt++;
							return;
						}
					}
					if (result.Name.Equals("EL9011"))
					{
						// special case, not covered by ESI Specification: offline bus terminals
						result.Physics = "K";
					}
				} //< = end of "/EtherCATInfo/Descriptions/Devices/Device/Type"-tag other properites are set here
				if (tagName.Equals("HideType"))
				{
					// hidden device found
					var hiddenDevice = new Device.HideType
					{
						ProductCode = xmlReader.GetAttribute("ProductCode"),
						RevisionNo = xmlReader.GetAttribute("RevisionNo")
					};
                    result.HideTypes.Add(hiddenDevice);
					// Attributes are kept as raw strings; a ProductCode without a RevisionNo only
					// produces a warning.
					if (string.IsNullOrEmpty(hiddenDevice.RevisionNo) && !string.IsNullOrEmpty(hiddenDevice.ProductCode))
						Logger.LogManager.GlobalLogger.LogWarn(System.IO.Path.GetFileName(Name) +
							": ProductCode in HideType without RevisionNo Tag. All slaves in ESI may be hidden.");
				}
				else if (tagName.Equals("SubDevice"))
				{
					var m_subDevice = new Device.SubDevice
					{
						ProductCode = xmlReader.GetAttribute("ProductCode"),
						RevisionNo = xmlReader.GetAttribute("RevisionNo"),
						PreviousDevice = xmlReader.GetAttribute("PreviousDevice"),
						PreviousPortNo = xmlReader.GetAttribute("PreviousPortNo")
					};
                    result.SubDevices.Add(m_subDevice);
				}
				else if (tagName.Equals("Name"))
				{
					// Same choice as for groups, but without a break, so the last Name that
					// matches LanguageTag wins.
					string lcid = xmlReader.GetAttribute("LcId");
					string text = xmlReader.ReadString();
					if (!string.IsNullOrEmpty(lcid))
					{
						if (name == null) name = text;
						if (lcid.Equals(LanguageTag))
						{
							name = text;
						}
					}
				}
				else if (tagName.Equals("URL"))
				{
					string lcid = xmlReader.GetAttribute("LcId");
					string text = xmlReader.ReadString();
					if (!string.IsNullOrEmpty(lcid))
					{
						if (url == null) url = text;
						if (lcid.Equals(LanguageTag))
						{
							url = text;
						}
					}
				}
				else if (tagName.Equals("Info"))
				{
					// Skip jumps over the whole Info subtree. If the next node is GroupType it
					// must be read here, because the loop's next Read would step past it.
					xmlReader.Skip();
					if (xmlReader.Name.Equals("GroupType"))
					{
						categoryId = xmlReader.ReadString();
						break;
					}
				}
				else if (tagName.Equals("GroupType"))
				{
					categoryId = xmlReader.ReadString();
					// GroupType ends the device scan, so the description, URL and group are stored
					// only once it has been seen or the document ends.
					break;
				}
			}
			result.Description = name;
			result.Url = url;
			result.GroupId = categoryId;
			Devices.Add(result);
			ps.DeviceRow = result;
			ps.DeviceIdxCnt++;
		}

		/// <summary>
		/// Returns null when either input is null. For ImageFile16x14 it tries to load the file's
		/// bytes from InfoReferences; every other case goes to EcXmlUtility.ParseImage.
		/// </summary>
		private byte[] ParseImage(string name, string imageData, string imgSearchPath = null)
		{
			if (name == null || imageData == null) // Bug 3861
			{
				return null;
			}
			if (name.Equals("ImageFile16x14") && InfoReferences != null)
			{
				try
				{
					// imgSearchPath is the ESI name, so a key relative to the ESI's directory is
					// tried first and the bare file name second.
					string dir = Path.GetDirectoryName(imgSearchPath);
					string fileName = Path.Combine(dir ?? "", imageData);

					// path has priority over no path
					if (!InfoReferences.ContainsKey(fileName))
					{
						string fileNameWoPath = Path.GetFileName(fileName);
						if(InfoReferences.ContainsKey(fileNameWoPath)) fileName = fileNameWoPath;
					}

					if (InfoReferences.ContainsKey(fileName))
					{
						var br = new MemoryStream();
						Stream stream = InfoReferences[fileName];
						EcXmlUtility.CopyStream(stream, br);
						return br.ToArray();
					}
				}
				catch (Exception)
				{
				}
			}

			// Reached when the name is not ImageFile16x14, no InfoReferences were given, the file
			// is not among them, or reading it threw.
			return EcXmlUtility.ParseImage(SerInfo, name, imageData, Name);
		}

		/// <summary>
		/// Relies on the ReaderState and rows set by the vendor, device and group parsers. An image
		/// element is read only while one of those states is current and, for devices and groups,
		/// only when a row exists.
		/// </summary>
		private void CacheParseIcon(XmlReader xmlReader, ParserState ps)
		{
			if (xmlReader.NodeType != XmlNodeType.Element) return;

			switch (ps.ReaderState)
			{
				case ReaderState.EVendorRead:
					// Leaving EVendorRead means that only the first image element of the vendor is
					// used.
					ps.ReaderState = ReaderState.EVendorImgDataRead;
					string imgName = xmlReader.Name;
					string imgData = xmlReader.ReadElementContentAsString();
					if (imgName.Equals("ImageFile16x14"))
					{
						imgData = EcXmlUtility.FixPlatformPath(imgData);
						CacheHandleEsiReference(imgData);
					}
					// File names are recorded as references before ParseImage tries to load them.
					Vendor.ImageData = ParseImage(imgName, imgData, Name);
					break;
				case ReaderState.EDeviceRead:
					if (ps.DeviceRow != null)
					{
						string imgName1 = xmlReader.Name;
						string imgData1 = xmlReader.ReadElementContentAsString();
						if (imgName1.Equals("ImageFile16x14"))
						{
							imgData1 = EcXmlUtility.FixPlatformPath(imgData1);
							CacheHandleEsiReference(imgData1);
						}
						ps.DeviceRow.ImageData = ParseImage(imgName1, imgData1, Name);
					}
					break;
				case ReaderState.EGroupRead:
					if (ps.GroupRow != null)
					{
						string imgName2 = xmlReader.Name;
						string imgData2 = xmlReader.ReadElementContentAsString();
						if (imgName2.Equals("ImageFile16x14"))
						{
							imgData2 = EcXmlUtility.FixPlatformPath(imgData2);
							CacheHandleEsiReference(imgData2);
						}
						ps.GroupRow.ImageData = ParseImage(imgName2, imgData2, Name);
					}
					break;
			}
		}

		/// <summary>
		/// Empty references are ignored; duplicates are added again and reported again to the
		/// handler.
		/// </summary>
		private void CacheHandleEsiReference(string reference)
		{
			if (string.IsNullOrEmpty(reference)) return;
			if (ReferenceHandler != null)
			{
				ReferenceHandler.OnEsiReferenceFound(Name, reference);
			}
			References.Add(reference);
		}

		/// <summary>
		/// Opens the referenced document and sends its Modules section through CacheParseEsiTag
		/// with the same ParserState. Each schema set is tried in turn until one passes validation.
		/// </summary>
		private void CacheParseInfoReference(ParserState parserState, string reference)
		{
			string esiCurrentXmlSource = Name;
			reference = EcXmlUtility.FixPlatformPath(reference);
			CacheHandleEsiReference(reference);

			// Open and validate external ESI reference
			_esiSchemaErrorHandler.Clear();
			XmlSchemaSet[] schemaSets = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EDefault);
			foreach (XmlSchemaSet xmlSchemaSet in schemaSets)
			{
				var settings = new XmlReaderSettings
				{
					ValidationType = ValidationType.Schema,
					IgnoreWhitespace = true,
					IgnoreComments = true,
					ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings
				};
				settings.Schemas.Add(xmlSchemaSet);
				XmlReader xmlReader = null;
				Stream stream = null;
				bool isFileRead = false;
				// Snapshot taken so that a failed validation attempt can drop the devices it added
				// and restore the counter and row before the next schema set.
				var deviceCount = Devices.Count;
				var deviceIdxCnt = parserState.DeviceIdxCnt;
				var deviceRow = parserState.DeviceRow;
				try
				{
					if (InfoReferences != null && InfoReferences.ContainsKey(reference))
					{
						stream = InfoReferences[reference];
					}
					else
					{
						// Opened through IoManager with the current ESI name as base; isFileRead
						// marks the stream for release in finally.
						stream = IoManager.GetReadRelativeFileStream(reference, esiCurrentXmlSource);
						if (stream == null)
						{
							throw new FileNotFoundException();
						}
						isFileRead = true;
					}
					xmlReader = XmlReader.Create(stream, settings);
					// Only content from Modules onward is dispatched.
					bool res = xmlReader.ReadToDescendant("Modules");
					System.Diagnostics.Debug.Assert(res);

					// Cache external data, read "Modules" section
					while (xmlReader.Read())
					{
						if ((xmlReader.NodeType != XmlNodeType.Element) && (xmlReader.NodeType != XmlNodeType.EndElement))
							continue;
						CacheParseEsiTag(xmlReader, parserState);
					}
				}
				catch (Exception e)
				{
					int line = 0;
					int pos = 0;
					var xmlLineInfo = xmlReader as IXmlLineInfo;
					if (xmlLineInfo != null && xmlLineInfo.HasLineInfo())
					{
						line = xmlLineInfo.LineNumber;
						pos = xmlLineInfo.LinePosition;
					}
					_esiSchemaErrorHandler.Add(line, pos, e);

					// A retry happens only after a schema validation error while schema sets
					// remain; any other exception, or a failure with the last set, is reported.
					if (xmlSchemaSet != schemaSets[schemaSets.Length - 1] && e is XmlSchemaValidationException)
					{
						// next try
						Devices.RemoveRange(deviceCount, Devices.Count - deviceCount);
						parserState.DeviceIdxCnt = deviceIdxCnt;
						parserState.DeviceRow = deviceRow;
						continue;
					}

					// output last error if all fail
					_esiSchemaErrorHandler.Get(out line, out pos, out e);
					if (ReferenceHandler != null)
						ReferenceHandler.OnInvalidEsiReferenceFound(Name, reference, line, pos, e.Message);
					else
					{
						if (EsiEngine != null)
							EsiEngine.Notify(EcEsiEngineCode.EWrnParsingExtModuleFailed, reference, e.Message, line,
								pos);
					}
				}
				finally
				{
					if (xmlReader != null)
						xmlReader.Close();
					if (isFileRead)
						IoManager.ReleaseStream(stream);
				}
				// Reached after success or after a reported failure, so later schema sets are used
				// only after validation errors.
				break;
			}
		}

		/// <summary>
		/// Receives both element and end element nodes; the Vendor, Group and Module parsers use
		/// end elements to set their End states. ReadString on start elements consumes the
		/// element's text.
		/// </summary>
		private void CacheParseEsiTag(XmlReader xmlReader, ParserState parserState)
		{
			switch (xmlReader.Name)
			{
				case "DictionaryFile":
					{
						string file = EcXmlUtility.FixPlatformPath(xmlReader.ReadString());
						CacheHandleEsiReference(file);
						break;
					}

				case "DiagFile":
					{
						string file = EcXmlUtility.FixPlatformPath(xmlReader.ReadString());
						CacheHandleEsiReference(file);
						break;
					}

				case "InfoReference":
					{
						string infoRef = xmlReader.ReadString();
						CacheParseInfoReference(parserState, infoRef);
						break;
					}

				case "EtherCATInfo":
					break;

				case "CoE":
					// Only the EdsFile attribute is taken; the loop stops at the first one.
					while (xmlReader.MoveToNextAttribute())
					{
						if (xmlReader.Name.Equals("EdsFile"))
						{
							string file = EcXmlUtility.FixPlatformPath(xmlReader.Value);
							CacheHandleEsiReference(file);
							break;
						}
					}
					break;

				// Different CacheStates
				case "Vendor":
					CacheParseVendor(xmlReader, parserState);
					break;
				case "Group":
					CacheParseGroup(xmlReader, parserState);
					break;
				case "Device":
					CacheParseDevice(xmlReader, parserState);
					break;
				case "Module":
					CacheParseModules(xmlReader, parserState);
					break;
				case "Image16x14":
				case "ImageData16x14":
				case "ImageFile16x14":
					CacheParseIcon(xmlReader, parserState);
					break;
			}
		}

		#endregion

		/// <summary>
		/// Must run before Parse: it creates new Vendor, Groups, Devices and References objects, so
		/// it also discards results from any earlier parse. Empty names or tags are rejected.
		/// </summary>
		public void Reset(string esiName, string esiLanguageTag, IEsiManagerEsiReferenceHandler esiReferenceHandler, EcEsiReferenceList infoReferences = null)
		{
            if (Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiName),
                "EcEsiFile: esiName is null"))
                throw new ArgumentNullException("esiName");
            if (Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiLanguageTag),
                "EcEsiFile: esiLanguageTag is null"))
                throw new ArgumentNullException("esiLanguageTag");

			Name = esiName;
			LanguageTag = esiLanguageTag;
			ReferenceHandler = esiReferenceHandler;
			InfoReferences = infoReferences;

			Vendor = new VendorData();
			Groups = new List<Group>();
			Devices = new List<Device>();
			References = new List<string>();
			SerInfo = new EcEsiSerializationInfo()
			{
				FileType = EcEsiSerializationInfo.EFileType.EEsi,
				CurrentXmlSource = Name,
				LanguageTag = LanguageTag,
				DeviceConfiguration = EsiEngine.CreateDevice()
			};
		}

		/// <summary>
		/// Runs one validation attempt with schemaSet. When validation fails and last is false,
		/// nextSchema is set so the caller can retry with another set; otherwise the error is
		/// reported to the handler or logged.
		/// </summary>
		public void Parse(XmlSchemaSet schemaSet, Stream stream, bool last, out bool nextSchema)
		{
			nextSchema = false;
            if (Logger.InternalError.AssertArgument(stream != null,
                "Parse: stream is null!")) return;
			XmlReader xmlReader = null;
			var esiParserState = new ParserState()
			{
				ReaderState = ReaderState.EInit
			};
			var settings = new XmlReaderSettings
			{
				ValidationType = ValidationType.Schema,
				ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
				IgnoreWhitespace = true,
				IgnoreComments = true
			};
			if (schemaSet != null)
				settings.Schemas.Add(schemaSet);
			try
			{
				xmlReader = XmlReader.Create(stream, settings);

				while (xmlReader.Read())
				{
					if ((xmlReader.NodeType != XmlNodeType.Element) && (xmlReader.NodeType != XmlNodeType.EndElement))
						continue;
					CacheParseEsiTag(xmlReader, esiParserState);
				}
			}
			catch (Exception e)
			{
				int line = 0;
				int pos = 0;
				var xmlLineInfo = xmlReader as IXmlLineInfo;
				if (xmlLineInfo != null && xmlLineInfo.HasLineInfo())
				{
					line = xmlLineInfo.LineNumber;
					pos = xmlLineInfo.LinePosition;
				}
				_esiSchemaErrorHandler.Add(line, pos, e);

				// Results gathered before the error are not removed here.
				if (!last && e is XmlSchemaValidationException)
				{
					// next try
					nextSchema = true;
					return;
				}

				// output last error if all fail
				_esiSchemaErrorHandler.Get(out line, out pos, out e);
				if (ReferenceHandler != null)
					ReferenceHandler.OnInvalidEsiFound(Name, line, pos, e.Message);
				else
					DraneZa.Logger.LogManager.GlobalLogger.LogException(
						string.Format("EcEsiFile.Parse(Name='{0}', Line={1}, Pos={2})", Name, line, pos), e);
			}
			finally
			{
				if (xmlReader != null)
				   xmlReader.Close();
				// Rewinds so the same stream can be parsed again; this requires a seekable stream.
				stream.Position = 0;
			}
		}
		public static bool IsEsiFile(string file)
		{
			string errmsg;
			int line, pos;
			return IsEsiFile(file, out errmsg, out line, out pos);
		}

        /// <summary>
        /// Any exception while opening or reading the file gives false, with errmsg, line and pos
        /// left at their initial values.
        /// </summary>
        public static bool IsEsiFile(string file, out string errmsg, out int line, out int pos)
        {
            errmsg = "";
            line = 0;
            pos = 0;
            try
            {
                using (Stream fs = File.OpenRead(file))
                {
                    return IsEsiStream(fs, out errmsg, out line, out pos);
                }
            }
            catch (Exception)
            {
				// suppress
            }

            return false;
        }

		#region IsEsiStream
		/// <summary>
		/// Check whether given stream contains an ESI
		/// </summary>
		/// <param name="stream">Stream in which the file can be read</param>
		public static bool IsEsiStream(Stream stream)
		{
            if (Logger.InternalError.AssertStreamArgument(stream, false, "EcEsiCacheFile.IsEsiStream: stream is null!")) return false;
			string errmsg;
			int line, pos;
			return IsEsiStream(stream, out errmsg, out line, out pos);
		}

		/// <summary>
		/// Check whether given stream contains an ESI
		/// </summary>
		/// <param name="stream">Stream in which the file can be read</param>
		/// <param name="errmsg">Error message when ESI could not be read</param>
		/// <param name="line">Line in which error occurs</param>
		/// <param name="pos">Position in line in which error occurs</param>
		private static bool IsEsiStream(Stream stream, out string errmsg, out int line, out int pos)
		{
			XmlReader reader = null;
			errmsg = "";
			line = 0;
			pos = 0;
			try
			{
				// No schema validation is done: the stream counts as ESI when it parses as XML and
				// its root element is EtherCATInfo.
				reader = XmlReader.Create(new StreamReader(stream));
				reader.MoveToContent();
				XPathDocument document = new XPathDocument(reader);
				XPathNavigator navigator = document.CreateNavigator();
				XPathNavigator node  = navigator.SelectSingleNode("EtherCATInfo");
				return node != null;
			}
			catch (Exception e)
			{
				errmsg = e.Message;
				var xmlLineInfo = reader as IXmlLineInfo;
				if (xmlLineInfo != null && xmlLineInfo.HasLineInfo())
				{
					line = xmlLineInfo.LineNumber;
					pos = xmlLineInfo.LinePosition;
				}
				return false;
			}
			finally
			{
				if (reader != null)
				   reader.Close();
			}
		}
		#endregion





		public class VendorData
		{
			public uint Id { get; set; }
			public string Name { get; set; } 
			public int FileVersion { get; set; }
			public byte[] ImageData { get; set; }
		}
		public class Group
		{
			public string Id { get; set; }
			public string ParentId { get; set; }
			public string Description { get; set; }
			public byte[] ImageData { get; set; }
		}
		/// <summary>
		/// ProductCode and RevisionNo are parsed numbers, while HideTypes and SubDevices keep their
		/// attributes as raw strings. The constructor creates both lists so the parser can add
		/// entries directly.
		/// </summary>
		public class Device
		{
			public class HideType
			{
				public string ProductCode { get; set; }
				public string RevisionNo { get; set; }
			}
			public class SubDevice
			{
				public string ProductCode { get; set; }
				public string RevisionNo { get; set; }
                public string PreviousDevice { get; set; }
                public string PreviousPortNo { get; set; }
			}
			public uint ProductCode { get; set; }
            public uint RevisionNo { get; set; }
			public string Name { get; set; }
			public uint IdxCnt { get; set; }
			public string Physics { get; set; }
			public string Description { get; set; }
			public string Url { get; set; }
			public string GroupId { get; set; }
			public byte[] ImageData { get; set; }
			public List<HideType> HideTypes { get; set; }
			public List<SubDevice> SubDevices { get; set; }
			public bool IsSci { get; set; } // Bug 5015
			public string SciName { get; set; }

            public Device()
            {
                HideTypes = new List<HideType>();
                SubDevices = new List<SubDevice>();
            }
		}
	}
}
