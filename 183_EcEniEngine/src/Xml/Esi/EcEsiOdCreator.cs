/*
 * Turns a slave's ESI object dictionary into an offline OD of objects and sub-index entries.
 * CreateOd walks every ESI object, and ProcessOdObject resolves its type name before handing it to
 * ProcessOdType. ProcessOdType dispatches by data type kind to the simple, enum, array or complex
 * handler. The array and complex handlers build child descriptors and recurse, and every path ends
 * in ProcessSimpleDataType, which creates one entry per sub-index. EntryDtor carries name,
 * sub-index, flags, info and data type down that chain. The two MapAccessRestrictions overloads
 * convert between ESI read/write restrictions and per-state access flags, in opposite directions.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// Create an offline Object Dictionary from a slave configuration.
	/// <para/>An slave configuration is derivated from a ESI file. This class create from an <see cref="EcEsiConfigSlave"/> a <see cref="EcEsiOd"/>.
	/// <para/>Each object (index) is created from <see cref="EcEsiInfoOdObject"/> to a <see cref="EcEsiOdObject"/> and his data types from <see cref="EcEsiInfoOdDataType"/> to a <see cref="EcEsiOdDataType"/>.
	/// </summary>
	public class EcEsiOdCreator
	{
		/// <summary>
		/// Owner of the created OD and source of the slave name used in every notification; it may
		/// be null, in which case the parameterless CreateOd returns null.
		/// </summary>
		private readonly EcEsiConfigSlave _slave;

		/// <summary>
		/// Create instance of <see cref="EcEsiOdCreator"/>.
		/// </summary>
		/// <param name="slave">The slave configuration <see cref="EcEsiConfigSlave"/> to be used in <see cref="CreateOd"/>.</param>
		public EcEsiOdCreator(EcEsiConfigSlave slave)
		{
			_slave = slave;
		}

		/// <summary>
		/// Returns a complete <see cref="EcEsiOd"/> created from the slave configuration.
		/// </summary>
		/// <param name="loadIndicesOnly">Parsing ESI only until getting index. Use this for better performance if ESI only needed to get index information.</param>
		/// <returns>The new Offline OD (<see cref="EcEsiOd"/>).<para/>If something going wrong <c>null</c> is returned or an exception is thrown.</returns>
		public EcEsiOd CreateOd(bool loadIndicesOnly = false)
		{
			// Each link of the chain slave → Information → FirstProfile → ObjectDictionary is
			// checked, and any missing link yields null instead of an exception.
			if (_slave == null)
				return null;

			if (_slave.Information == null)
				return null;

			if (_slave.Information.FirstProfile == null)
				return null;

			if (_slave.Information.FirstProfile.ObjectDictionary == null)
				return null;

			// ConfigurationDevice is not checked here, so a slave without a device would fail at
			// this point.
			var eniEngine = _slave.ConfigurationDevice.EsiEngine;
			var esiOd = _slave.Information.FirstProfile.ObjectDictionary;

			return CreateOd(eniEngine, esiOd);
		}

		/// <summary>
		/// Returns a complete <see cref="EcEsiOd"/> created from the slave configuration.
		/// </summary>
		/// <param name="appInstance"><see cref="EcEsiEngineApp"/> instance.</param>
		/// <param name="esiInfoOd"><see cref="EcEsiInfoOd"/> instance.</param>
		/// <returns>The new Offline OD (<see cref="EcEsiOd"/>).<para/>If something going wrong <c>null</c> is returned or an exception is thrown.</returns>
		public EcEsiOd CreateOd(EcEsiEngineApp appInstance, EcEsiInfoOd esiInfoOd)
		{
			// A true result from AssertArgument means the check failed, so the method returns null
			// without building anything.
			if (DraneZa.Logger.InternalError.AssertArgument(appInstance != null, "CreateOd: appInstance is null!")) return null;
			if (DraneZa.Logger.InternalError.AssertArgument(esiInfoOd != null, "CreateOd: esiInfoOd is null!")) return null;

			var od = new EcEsiOd(appInstance, _slave, esiInfoOd);

			// The progress bar is sized to the object count. A false result from Update cancels
			// the whole build and returns null. The object just processed is then never added, and
			// the partial OD is dropped.
			using (var progress = EcProgressBar.Create(esiInfoOd.Objects.Count))
			{
				foreach (var odObjPair in esiInfoOd.Objects)
				{
					var esiOdObject = odObjPair.Value;
					var odObj = new EcEsiOdObject(od)
					{
						Index = odObjPair.Key,
						Name = EcEsiText.Get(esiOdObject.Name),
						DependOnSlot = esiOdObject.DependOnSlot,
						BitSize = esiOdObject.BitSize
					};

					// Entries are filled in before the object is stored, so a type that cannot be
					// resolved still leaves an object with no entries in the OD.
					ProcessOdObject(odObj, esiOdObject);
					if (!progress.Update())
						return null;

					// The OD keeps objects in a SortedDictionary, so they come out ordered by
					// index whatever order the ESI listed them in.
					od.Objects.Add(odObjPair.Key, odObj);
				}
			}

			return od;
		}

		/// <summary>
		/// Builds one entry from a descriptor. The type name is parsed into an OD data type,
		/// starting from ENoEntry. PDO mapping ETxOrRxPdo sets both the RX and TX flags. Access is
		/// evaluated separately for PreOp, SafeOp and Op. The entry is returned even when its
		/// sub-index was already taken and it was not stored.
		/// </summary>
		private EcEsiOdEntry ProcessSimpleDataType(EcEsiOdObject odObj, IEntryDtorReadOnly entryDtor)
		{
			Debug.Assert(entryDtor.DataType != null);

			var odType = EcEsiOdDataType.ENoEntry;
			odType = EcEsiOdDataTypeHelper.Parse(odType, entryDtor.DataType.Name);

			// A missing PDO mapping becomes the enum's default value before the RX/TX comparisons.
			var pdoMapping = entryDtor.Flags.PdoMapping.GetValueOrDefault();
			var odEntry = new EcEsiOdEntry
				{
					SubIndex = (uint) entryDtor.SubIdx,
					BitSize = entryDtor.DataType.BitSize,
					Value =
						{
							Type = odType
						},
					Name = entryDtor.Name,
					Flags =
						{
							RxPdoMapping = pdoMapping == EcEsiInfoOdPdoMapping.ERxPdo || pdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo,
							TxPdoMapping = pdoMapping == EcEsiInfoOdPdoMapping.ETxPdo || pdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo,
							PreOpAccess = MapAccessRestrictions(EcEsiOdEthercatState.EPreop, entryDtor.Flags.Access),
							SafeOpAccess = MapAccessRestrictions(EcEsiOdEthercatState.ESafeop, entryDtor.Flags.Access),
							OpAccess = MapAccessRestrictions(EcEsiOdEthercatState.EOp, entryDtor.Flags.Access),
							Backup = entryDtor.Flags.Backup,
							Setting = entryDtor.Flags.Setting,
							SdoAccess = entryDtor.Flags.SdoAccess
						}
				};

			// Precedence is DefaultString over DefaultData over DefaultValue, and the same
			// data-over-value order holds for min and max. For REAL32 the numeric value is cast to
			// float, so for example 1.5 becomes the 4 bytes of a float. Other types are converted
			// with the value's own type width. Strings are stored as ASCII bytes.
			if (entryDtor.ObjEsiInfo != null)
			{
				// Any exception here is swallowed. Fields set before the failure stay set, and the
				// entry is still added below.
				try
				{
					// set the defaul value and assign if the value has a defaultString, defaultData or defaultValue
					if (entryDtor.ObjEsiInfo.DefaultString != null)
					{
						var asciiEnc = new System.Text.ASCIIEncoding();
						odEntry.Value.RawValue = asciiEnc.GetBytes(entryDtor.ObjEsiInfo.DefaultString);
					}
					else if (entryDtor.ObjEsiInfo.DefaultData != null)
					{
						odEntry.Value.RawValue = entryDtor.ObjEsiInfo.DefaultData;
					}
					else if (entryDtor.ObjEsiInfo.DefaultValue != null)
					{
						odEntry.Value.RawValue = (odType == EcEsiOdDataType.EReal32)
							? BitConverter.GetBytes((float)entryDtor.ObjEsiInfo.DefaultValue.Value)
							: BitConverter.GetBytes(entryDtor.ObjEsiInfo.DefaultValue.Value);
					}

					if (entryDtor.ObjEsiInfo.Unit != null)
					{
						odEntry.Unit = entryDtor.ObjEsiInfo.Unit;
					}

					// set the min value and assign if the value contains minData/minValue
					if (entryDtor.ObjEsiInfo.MinData != null)
					{
						odEntry.MinValue.Type = odType;
						odEntry.MinValue.RawValue = entryDtor.ObjEsiInfo.MinData;
					}
					else if (entryDtor.ObjEsiInfo.MinValue != null)
					{
						odEntry.MinValue.Type = odType;
						odEntry.MinValue.RawValue = (odType == EcEsiOdDataType.EReal32)
							? BitConverter.GetBytes((float)entryDtor.ObjEsiInfo.MinValue.Value)
							: BitConverter.GetBytes(entryDtor.ObjEsiInfo.MinValue.Value);
					}

					// set the max value and assign if the value contains maxData/maxValue
					if (entryDtor.ObjEsiInfo.MaxData != null)
					{
						odEntry.MaxValue.Type = odType;
						odEntry.MaxValue.RawValue = entryDtor.ObjEsiInfo.MaxData;
					}
					else if (entryDtor.ObjEsiInfo.MaxValue != null)
					{
						odEntry.MaxValue.Type = odType;
						odEntry.MaxValue.RawValue = (odType == EcEsiOdDataType.EReal32)
							? BitConverter.GetBytes((float)entryDtor.ObjEsiInfo.MaxValue.Value)
							: BitConverter.GetBytes(entryDtor.ObjEsiInfo.MaxValue.Value);
					}
				}
				catch
				{
					// if something goes wrong setting min, max, unit or default values, do nothing
				}
			}

			// On a duplicate sub-index the first entry stays and later ones are discarded without
			// notice.
			var subIdx = (uint)entryDtor.SubIdx;
			if (! odObj.Entries.ContainsKey(subIdx))
			{
				odObj.Entries.Add(subIdx, odEntry);
			}

			return odEntry;
		}

		/// <summary>
		/// An enum entry is first built as a simple entry, then the constants are attached in ESI
		/// order with their text resolved through EcEsiText.
		/// </summary>
		private void ProcessEnumDataType(EcEsiOdObject odObj, IEntryDtorReadOnly entryDtor)
		{
			var enumDatatype = entryDtor.DataType as EcEsiInfoOdDataTypeEnum;
			Debug.Assert(enumDatatype != null);

			// The returned entry gets the enum description even if it lost a duplicate sub-index
			// check and is not in Entries.
			var odEntry = ProcessSimpleDataType(odObj, entryDtor);
			if (odEntry != null)
			{
				odEntry.OdEnumDescription = new EcEsiOdEnumDtor();

				foreach (var constant in enumDatatype.Constants)
				{
					var odEnumConstant = new EcEsiOdEnumConstant
						{
							Name = EcEsiText.Get(constant.Text),
							Value = constant.Enum,
						};

					odEntry.OdEnumDescription.Constants.Add(odEnumConstant);
				}
			}
		}

		/// <summary>
		/// Each sub-item of a complex type becomes its own descriptor, typed by the sub-item's type
		/// name and processed recursively. An undeclared sub-item type stops this and every
		/// following sub-item. Entries already added are kept.
		/// </summary>
		internal void ProcessComplexDataType(EcEsiOdObject odObj, EcEsiInfoOdObject esiOdObject, IEntryDtorReadOnly entryDtor)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(odObj != null && esiOdObject != null && entryDtor != null, "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null")) return;

			var complexDataType = entryDtor.DataType as EcEsiInfoOdDataTypeComplex;
			Debug.Assert(complexDataType != null);

			var flags = entryDtor.Flags;

			int elementIndex = 0;
			foreach (var subItemPair in complexDataType.SubItems)
			{
				var subItem = subItemPair.Value;
				var dtor = new EntryDtor
					{
						Flags = entryDtor.Flags,
						Name = EcEsiText.Get(esiOdObject.Name)
					};

				// A sub-item without an explicit SubIndex is placed at sub-index 1.
				dtor.SubIdx = (int)(subItem.SubIndex ?? 1);

				EcEsiInfoOdDataType subItemDataType;
				if (!esiOdObject.Parent.DataTypes.TryGetValue(subItem.TypeName, out subItemDataType))
				{
					odObj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, subItem.TypeName);
					return;
				}

				dtor.DataType = subItemDataType;
				dtor.Name = subItem.Name;
				// A parent SdoAccess other than ENotSet is written into the sub-item's own flags
				// object, which changes the ESI model itself. A sub-item without flags inherits
				// the parent's flags unchanged.
				if (flags.SdoAccess != null && flags.SdoAccess != EcEsiInfoOdSdoAccess.ENotSet && subItem.Flags != null)
					subItem.Flags.SdoAccess = flags.SdoAccess;
				dtor.Flags = subItem.Flags ?? flags;

				if (esiOdObject.Info != null)
				{
					var subItemName = dtor.Name;
					// Sub-items named "Elements" are matched by position instead, counting from 0
					// over all sub-items. The third sub-item, for example, looks up "SubIndex
					// 002".
					if (dtor.Name.Equals("Elements")) subItemName = String.Format("SubIndex {0:D3}", elementIndex);

					// A matching info sub-item supplies default, min, max and unit values for the
					// entry.
					var subItemInfo = esiOdObject.Info.SubItems.FirstOrDefault(s => s.Name.Equals(subItemName));
					if (subItemInfo != null)
					{
						if (subItemInfo.Info != null)
							dtor.ObjEsiInfo = subItemInfo.Info;
					}
				}

				// Going through ProcessOdType lets nested arrays, enums and complex types inside a
				// complex type be expanded too.
				ProcessOdType(odObj, esiOdObject, dtor);
				elementIndex++;
			}
		}

		/// <summary>
		/// Expands a one-dimensional array into consecutive sub-indices starting at the
		/// descriptor's SubIdx. Called with SubIdx 1 for a 4-element array, it creates sub-indices
		/// 1 to 4, each typed by the base type.
		/// </summary>
		internal void ProcessArrayDataType(EcEsiOdObject odObj, EcEsiInfoOdObject esiOdObject, IEntryDtorReadOnly entryDtor)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(odObj != null && esiOdObject != null && entryDtor != null, "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null")) return;

			var arrayDataType = entryDtor.DataType as EcEsiInfoOdDataTypeArray;
			Debug.Assert(arrayDataType != null);

			if (arrayDataType.Dim.Length != 1)
			{
				// Only one-dimensional arrays are supported
				odObj.Od.AppInstance.Notify(EcEsiEngineCode.EInfUnableToHandleOdObject, odObj.Od.Slave.Name, odObj.Index);
				return;
			}

			uint numberOfSubIndices;
			var odType = EcEsiOdDataType.ENoEntry;
			odType = EcEsiOdDataTypeHelper.Parse(odType, entryDtor.DataType.Name);

			//handling of datatypes defined as a plain array
			if (odType != EcEsiOdDataType.EUnknown)
			{
				numberOfSubIndices = 1;
			}
			else
			{
				numberOfSubIndices = arrayDataType.Dim[0].Elements;
			}

			var currentSubIdx = entryDtor.SubIdx;
			for (var subIndex = 0; subIndex < numberOfSubIndices; subIndex++)
			{
				if (arrayDataType.BaseTypeName == null)
				{
					odObj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared, _slave.Name, arrayDataType.Name);
					return;
				}

				EcEsiInfoOdDataType baseDataType;
				if (!esiOdObject.Parent.DataTypes.TryGetValue(arrayDataType.BaseTypeName, out baseDataType))
				{
					odObj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, arrayDataType.BaseTypeName);
					return;
				}

				// When the info lists exactly one sub-item per element, a leading "SubIndex 000"
				// is inserted. With 4 elements and 4 info sub-items the count becomes 5, so later
				// loop iterations skip the insertion.
				if ((esiOdObject.Info != null) && ((esiOdObject.Info.SubItems.Count > 0) && (esiOdObject.Info.SubItems.Count == numberOfSubIndices)))
				{
					AddMissingSubIndex000(esiOdObject);
				}

				// Fallback entry name, for example "SubIndex 003" for sub-index 3. It is replaced
				// by the matching info sub-item's name, and by its DisplayName when one is set.
				var subIdxName = String.Format("SubIndex {0:D3}", currentSubIdx);
				var dtor = new EntryDtor
					{
						Flags = entryDtor.Flags,
						Name = entryDtor.Name,
						DataType = odType == EcEsiOdDataType.EUnknown ? baseDataType : arrayDataType,
						SubIdx = currentSubIdx,
					};

				if (esiOdObject.Info != null)
				{
					var subItemName = entryDtor.Name;
					// "Elements" is looked up by per-element name only when there are several
					// elements; a single element looks up "Elements" itself.
					if ((entryDtor.Name.Equals("Elements")) && (numberOfSubIndices > 1))
						subItemName = subIdxName;

					var subItemInfo = esiOdObject.Info.SubItems.FirstOrDefault(s => s.Name.Equals(subItemName));
					if (subItemInfo != null)
					{
						if (subItemInfo.Info != null)
						{
							dtor.ObjEsiInfo = subItemInfo.Info;
							subIdxName = subItemInfo.Name;
							if (subItemInfo.Info != null && !string.IsNullOrEmpty(subItemInfo.Info.DisplayName))
							{
								subIdxName = subItemInfo.Info.DisplayName;
							}
						}
					}
				}

				if (dtor.Name.Equals("Elements")) dtor.Name = subIdxName;
				// The generated or display name wins over the array's name when there are several
				// elements or when matching info was found. A single element without info keeps
				// the array's name, unless that name is "Elements".
				if ((numberOfSubIndices != 1) || (dtor.ObjEsiInfo != null))
					dtor.Name = subIdxName;

				ProcessSimpleDataType(odObj, dtor);
				currentSubIdx++;
			}
		}

		/// <summary>
		/// Dispatches on the kind of ESI data type. A type of none of the four kinds is only
		/// reported, and no entry is created for it.
		/// </summary>
		private void ProcessOdType(EcEsiOdObject odObj, EcEsiInfoOdObject esiOdObject, IEntryDtorReadOnly entryDtor)
		{
			if (entryDtor.DataType is EcEsiInfoOdDataTypeSimple)
			{
				ProcessSimpleDataType(odObj, entryDtor);
			}
			else if (entryDtor.DataType is EcEsiInfoOdDataTypeArray)
			{
				ProcessArrayDataType(odObj, esiOdObject, entryDtor);
			}
			else if (entryDtor.DataType is EcEsiInfoOdDataTypeEnum)
			{
				ProcessEnumDataType(odObj, entryDtor);
			}
			else if (entryDtor.DataType is EcEsiInfoOdDataTypeComplex)
			{
				ProcessComplexDataType(odObj, esiOdObject, entryDtor);
			}
			else
			{
				odObj.Od.AppInstance.Notify(EcEsiEngineCode.EInfDatatypeNotFound, odObj.Od.Slave.Name, odObj.Index);
			}
		}

		/// <summary>
		/// Starts each object at sub-index 0 with the object's own flags and info. An undeclared
		/// type name is reported, and the object is left with no entries.
		/// </summary>
		private void ProcessOdObject(EcEsiOdObject odObj, EcEsiInfoOdObject esiOdObject)
		{
			EcEsiInfoOdDataType dataType;
			if (!esiOdObject.Parent.DataTypes.TryGetValue(esiOdObject.TypeName, out dataType))
			{
				odObj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, esiOdObject.TypeName);
				return;
			}

			var dtor = new EntryDtor
				{
					Flags = esiOdObject.Flags,
					ObjEsiInfo = esiOdObject.Info,
					SubIdx = 0,
					Name = EcEsiText.Get(esiOdObject.Name),
					DataType = dataType
				};

			ProcessOdType(odObj, esiOdObject, dtor);
		}

		/// <summary>
		/// Puts a "SubIndex 000" sub-item in front, whose default is the sub-item count before
		/// insertion: 4 sub-items give a default of 4. The caller guarantees the list is not empty,
		/// and the first-name check keeps the insertion from repeating.
		/// </summary>
		private void AddMissingSubIndex000(EcEsiInfoOdObject esiOdObject)
		{
			if (esiOdObject.Info.SubItems[0].Name.Equals("SubIndex 000")) return;

			var softwareElemenetsDesc = new EcEsiInfoOdSubItem(esiOdObject.Info) { Name = "SubIndex 000" };
			var objInfo = new EcEsiInfoOdObjectInfo();
			// The count is cast to byte, so counts above 255 wrap.
			objInfo.DefaultValue = (byte)esiOdObject.Info.SubItems.Count;
			softwareElemenetsDesc.Info = objInfo;
			esiOdObject.Info.SubItems.Insert(0, softwareElemenetsDesc);
		}

		/// <summary>
		/// Gives the access for one EtherCAT state. A missing access description means read-only. A
		/// restriction of ENone leaves the base RW/RO/WO flag unchanged; any other restriction
		/// allows access only in the states it names. Example: ERw with write restriction EPreOp
		/// and no read restriction gives ReadWrite in PreOp and ReadOnly in SafeOp and Op.
		/// </summary>
		internal static EcEsiOdAccessFlags MapAccessRestrictions(EcEsiOdEthercatState state, EcEsiInfoOdAccess esiAccess)
		{
			if (esiAccess == null) return EcEsiOdAccessFlags.EReadOnly;

			var preOpRead = (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp);

			var preOpWrite = (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp);

			var safeOpRead = (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp);

			var safeOpWrite = (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp);

			var opRead = (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp)
				|| (esiAccess.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EOp);

			var opWrite = (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp)
				|| (esiAccess.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EOp);
			
			// Op values are the starting point, so Op and any state not handled by the switch use
			// the Op restrictions.
			var stateReadRestriction = opRead;
			var stateWriteRestriction = opWrite;

			switch (state)
			{
				case EcEsiOdEthercatState.EPreop:
					stateReadRestriction = preOpRead;
					stateWriteRestriction = preOpWrite;
					break;
				case EcEsiOdEthercatState.ESafeop:
					stateReadRestriction = safeOpRead;
					stateWriteRestriction = safeOpWrite;
					break;
			}

			var read = (esiAccess.AccessFlags == EcEsiInfoOdAccessFlags.ERw) || (esiAccess.AccessFlags == EcEsiInfoOdAccessFlags.ERo);
			if (esiAccess.ReadRestrictions != EcEsiInfoOdAccessRestrictions.ENone)
			{
				read &= stateReadRestriction;
			}

			var write = (esiAccess.AccessFlags == EcEsiInfoOdAccessFlags.ERw)
					 || (esiAccess.AccessFlags == EcEsiInfoOdAccessFlags.EWo);
			if (esiAccess.WriteRestrictions != EcEsiInfoOdAccessRestrictions.ENone)
			{
				write &= stateWriteRestriction;
			}

			if (read && write) return EcEsiOdAccessFlags.EReadWrite;
			if (read) return EcEsiOdAccessFlags.EReadOnly;
			if (write) return EcEsiOdAccessFlags.EWriteOnly;
			return EcEsiOdAccessFlags.ENoAccess;
		}

		/// <summary>
		/// Inverse mapping from per-state flags back to ESI flags. Only two access patterns are
		/// recognised: ReadWrite in all three states, and ReadWrite in PreOp only. Any other
		/// combination keeps a blank access object. Category is always optional, and SdoAccess is
		/// not carried back.
		/// </summary>
		internal static EcEsiInfoOdFlags MapAccessRestrictions(EcEsiOdFlags flags)
		{
			var odInfoFlags = new EcEsiInfoOdFlags
				{
					Category = EcEsiInfoOdCategory.EOptional,
					Access = new EcEsiInfoOdAccess()
				};

			if (flags.RxPdoMapping && flags.TxPdoMapping)
			{
				odInfoFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
			}
			else if (flags.RxPdoMapping)
			{
				odInfoFlags.PdoMapping = EcEsiInfoOdPdoMapping.ERxPdo;
			}
			else if (flags.TxPdoMapping)
			{
				odInfoFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
			}
			else
			{
				odInfoFlags.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
			}

			if (flags.PreOpAccess == EcEsiOdAccessFlags.EReadWrite
				&& flags.OpAccess == EcEsiOdAccessFlags.EReadWrite
				&& flags.SafeOpAccess == EcEsiOdAccessFlags.EReadWrite)
			{
				odInfoFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
			}
			else if (flags.PreOpAccess == EcEsiOdAccessFlags.EReadWrite
				&& flags.OpAccess == EcEsiOdAccessFlags.EReadOnly
				&& flags.SafeOpAccess == EcEsiOdAccessFlags.EReadOnly)
			{
				// Reproduces the PreOp-only-write case of the forward mapping, read in all states
				// and write in PreOp.
				odInfoFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
				odInfoFlags.Access.WriteRestrictions = EcEsiInfoOdAccessRestrictions.EPreOp;
			}

			odInfoFlags.Backup = flags.Backup;
			odInfoFlags.Setting = flags.Setting;
			return odInfoFlags;
		}

		#region DTOR

		/// <summary>
		/// Mutable descriptor that the handlers fill in. Callees receive it through
		/// IEntryDtorReadOnly and build a new EntryDtor for each child instead of changing the one
		/// passed to them.
		/// </summary>
		internal class EntryDtor : IEntryDtorReadOnly
		{
			public string Name { get; set; }
			public int SubIdx { get; set; }
			public EcEsiInfoOdObjectInfo ObjEsiInfo { get; set; }
			public EcEsiInfoOdDataType DataType { get; set; }
			public EcEsiInfoOdFlags Flags { get; set; }
		}

		/// <summary>
		/// Read-only view used by the Process methods, so one descriptor can be shared while it is
		/// handed down the recursion.
		/// </summary>
		internal interface IEntryDtorReadOnly
		{
			string Name { get; }
			int SubIdx { get; }
			EcEsiInfoOdObjectInfo ObjEsiInfo { get; }
			EcEsiInfoOdDataType DataType { get; }
			EcEsiInfoOdFlags Flags { get; }
		}

		#endregion
	}
}
