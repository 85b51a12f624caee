/*
 * Builds an in-memory SoE object dictionary for one slave from the object dictionary in its
 * offline device description. CreateOd walks the offline objects in order, creates one
 * EcEniSoeOdObject per entry and hands it to ProcessOdObject. ProcessOdObject resolves the
 * declared type name in the description's DataTypes table and dispatches through ProcessOdType by
 * type kind. Complex types recurse into ProcessOdType for each sub-item, and every step shares one
 * mutable EntryDtor that carries the current name, info record and data type. Unresolvable types
 * raise engine notifications instead of exceptions, and the object keeps only what was set before
 * the failure.
 */
using System;
using System.Collections.Generic;
using DraneZa;


namespace EcEniEngine
{
    public class EcEniSoeOdCreator
    {
        private readonly EcEniSlave _slave;

        public EcEniSoeOdCreator(EcEniSlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// A null anywhere in the SlaveConfig, Settings, Profile, ObjectDictionary chain gives null
        /// without a notification, the same result as a stopped progress run.
        /// </summary>
        public EcEniSoeOd CreateOd(bool loadIndicesOnly = false)
        {
            if (_slave == null)
            {
                return null;
            }

            if (_slave.SlaveConfig == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.Settings == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.Settings.Profile == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.Settings.Profile.ObjectDictionary == null)
            {
                return null;
            }

            // Later notifications reach the engine through odObj.Od.AppInstance, and the OD
            // records the slave's PhysAddr as its station address.
            EcEniFile master = _slave.Device.AppInstance;
            EcInfoOd offline = _slave.SlaveConfig.Settings.Profile.ObjectDictionary;

            // load the od from the offline os file
            var OD = new EcEniSoeOd(master, _slave.SlaveConfig.Settings.PhysAddr, offline);
            using (var progressBar = EcProgressBar.Create(offline.Objects.Count))
            {
                // process offline od objects
                foreach (KeyValuePair<UInt32, EcInfoOdObject> pair in offline.Objects)
                {
                    EcInfoOdObject value = pair.Value;
                    var odObj = new EcEniSoeOdObject(OD)
                    {
                        Index = pair.Key,
                        Name = value.Name,
                        BitSize = value.BitSize
                    };
                    ProcessOdObject(odObj, value);
                    // A false Update ends the build: null is returned, the partly filled OD is
                    // dropped and the current object is not added.
                    if (progressBar.Update() == false)
                        return null;
                    // The object is added even when its type could not be resolved; such an object
                    // has only Index, Name and BitSize and an empty Value.
                    OD.Objects.Add(pair.Key, odObj);
                }
            }

            return OD;
        }

        private void ProcessOdObject(EcEniSoeOdObject odObj, EcInfoOdObject esiOdObject)
        {
            // first create datatype base object

            var entryDtor = new EntryDtor
            {
                ObjInfo = esiOdObject.Info,
                Index = esiOdObject.Index,
                Name = esiOdObject.Name
            };

            // DataType is a field, not a property, so it can take the out argument; an undeclared
            // TypeName warns with the slave name and stops work on this object.
            if (esiOdObject.Parent.DataTypes.TryGetValue(esiOdObject.TypeName, out entryDtor.DataType) == false)
            {
                odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name,
                    esiOdObject.TypeName);
                return;
            }

            ProcessOdType(odObj, esiOdObject, entryDtor);

            return;
        }

        /// <summary>
        /// Tests the runtime class in the order simple, array, enum, complex; any other class only
        /// produces an informational notice carrying the station address and SoEDataTypeIdx.
        /// </summary>
        private void ProcessOdType(EcEniSoeOdObject odObj, EcInfoOdObject esiOdObject, EntryDtor entryDtor)
        {
            if (entryDtor.DataType is EcInfoOdDataTypeSimple)
            {
                ProcessSimpleDataType(odObj, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeArray)
            {
                ProcessArrayDataType(odObj, esiOdObject, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeEnum)
            {
                ProcessEnumDataType(odObj, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeComplex)
            {
                ProcessComplexDataType(odObj, esiOdObject, entryDtor);
                return;
            }

            // not implemented
            odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EInfDatatypeNotFound, odObj.Od.SlaveStationAddress,
                odObj.SoEDataTypeIdx);
        }

        /// <summary>
        /// Each sub-item's type and name are written into the shared entryDtor before recursing.
        /// All sub-items target the same odObj, so its Value ends up with the type and default of
        /// the last one handled; an undeclared sub-item type stops the rest.
        /// </summary>
        internal void ProcessComplexDataType(EcEniSoeOdObject odObj, EcInfoOdObject esiOdObject, EntryDtor entryDtor)
        {
            if (Logger.InternalError.AssertArgument(
                (null != odObj) && (null != esiOdObject) && (null != entryDtor),
                "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null"))
                return;

            var odComplex = entryDtor.DataType as EcInfoOdDataTypeComplex;

            // here's the recursive part: go to all subitems and handle them as subODs

            foreach (KeyValuePair<UInt32, EcInfoOdDataTypeSubItem> pair in odComplex.SubItems)
            {
                EcInfoOdDataTypeSubItem subItem = pair.Value;

                if (esiOdObject.Parent.DataTypes.TryGetValue(subItem.TypeName, out entryDtor.DataType) == false)
                {
                    odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name,
                        subItem.TypeName);
                    return;
                }

                entryDtor.Name = subItem.Name;
                ProcessOdType(odObj, esiOdObject, entryDtor);
            }

            return;
        }

        /// <summary>
        /// The enum description is created anew on each call, so its constants replace any earlier
        /// list; each constant's Text becomes Name and its Enum number becomes Value, in the listed
        /// order.
        /// </summary>
        private void ProcessEnumDataType(EcEniSoeOdObject odObj, EntryDtor entryDtor)
        {
            // enum data-types may have string mappings. We'll read this information from
            // datatype descriptions, so need special handling

            var odEnum = entryDtor.DataType as EcInfoOdDataTypeEnum;

            // first we need the basic data-type for this enum

            odObj = ProcessSimpleDataType(odObj, entryDtor);

            // if it's allowed to continue, then let's create the mapping structures

            if (null != odObj)
            {
                // must be there
                odObj.SoeOdEnumDescription = new EcEniSoeOdEnumDtor();
                
                // process all constants from the esi enum to enixml enum
                foreach (EcInfoOdDataTypeEnumConstant constantIn in odEnum.Constants)
                {
                    var constantOut = new EcEniSoeOdEnumConstant
                    {
                        Name = constantIn.Text, 
                        Value = constantIn.Enum
                    };
                    odObj.SoeOdEnumDescription.Constants.Add(constantOut);
                }
            }
        }

        /// <summary>
        /// Defaults are taken in priority order: string, raw data, numeric value. With no info
        /// record, or none of the three set, RawValue keeps its previous content; the same odObj is
        /// returned.
        /// </summary>
        private EcEniSoeOdObject ProcessSimpleDataType(EcEniSoeOdObject odObj, EntryDtor entryDtor)
        {
		    EcEniSoeOdDataType SoeType = EcEniSoeOdDataType.ENoEntry;
            // The ENoEntry start value only enables the extension call; Parse ignores it and
            // returns EUnknown for names it does not list.
            SoeType = SoeType.Parse(entryDtor.DataType.Name);
            odObj.Value.Type = SoeType;

            if (entryDtor.ObjInfo != null)
            {
                // An exception from any conversion below is caught and ignored, leaving RawValue
                // as it was.
                try
                {
                    if (entryDtor.ObjInfo.DefaultString != null)
                    {
                        // if a default string is present, take it instead of the default data
                        var asciiEncoding = new System.Text.ASCIIEncoding();
                        odObj.Value.RawValue = asciiEncoding.GetBytes(entryDtor.ObjInfo.DefaultString);
                    }
                    else if (entryDtor.ObjInfo.DefaultData != null)
                    {
                        // The default array is assigned by reference, so the value and the info
                        // record share one buffer.
                        odObj.Value.RawValue = entryDtor.ObjInfo.DefaultData;
                    }
                    else if (entryDtor.ObjInfo.DefaultValue != null)
                    {
                        // a little hacky but necessary because the regex is right now unable to distinguish between float and int
                        odObj.Value.RawValue = SoeType == EcEniSoeOdDataType.EReal32
                            ? BitConverter.GetBytes((float) entryDtor.ObjInfo.DefaultValue.Value)
                            : BitConverter.GetBytes(entryDtor.ObjInfo.DefaultValue.Value);
                    }
                }
                catch
                {
                }
            }
            


            return odObj;
        }

        internal void ProcessArrayDataType(EcEniSoeOdObject odObj, EcInfoOdObject esiOdObject, EntryDtor entryDtor)
        {
            if (Logger.InternalError.AssertArgument(
                (null != odObj) && (null != esiOdObject) && (null != entryDtor),
                "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null"))
                return;

            var odArray = entryDtor.DataType as EcInfoOdDataTypeArray;

            // Only one-dimensional arrays are handled; others give an informational notice and
            // leave odObj unchanged.
            if (odArray.Dim.Length != 1)
            {
                // not sure how to handle this
                odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EInfUnableToHandleCoeOdObject, odObj.Od.SlaveStationAddress, odObj.SoEDataTypeIdx);
                return;
            }

            UInt32 requiredIterations;
            EcEniSoeOdDataType SoeType = EcEniSoeOdDataType.ENoEntry;
            SoeType = SoeType.Parse(entryDtor.DataType.Name);
            // Parse yields EUnknown for a name that is not a known SoE type; such arrays are
            // processed once per element.
            if (SoeType != EcEniSoeOdDataType.EUnknown)
            {
                // A name Parse knows, e.g. "ARRAY [0..3] OF BYTE" giving EOctetString, is stored
                // once, typed by the array itself.
                requiredIterations = 1;
            }
            else
            {
                // Dim[0].Elements of 4 gives four passes, each typing odObj by the base type; zero
                // elements means no pass.
                requiredIterations = odArray.Dim[0].Elements;
            }
            

            for (var iterations = 0; iterations < requiredIterations; iterations++)
            {
                // A missing or undeclared base type warns and ends the whole array, even in the
                // single-pass case where the base type is not used.
                if (odArray.BaseTypeName == null)
                {
                    odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EWrnCoeOdBaseTypeNameIsNotDeclared, _slave.Address,
                        odArray.Name);
                    return;
                }

                EcInfoOdDataType entryDataType;
                if (!esiOdObject.Parent.DataTypes.TryGetValue(odArray.BaseTypeName, out entryDataType))
                {
                    odObj.Od.AppInstance.EniEngine.Notify(EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Address,
                        odArray.BaseTypeName);
                    return;
                }

                EcInfoOdObjectInfo objInfo = null;

                var name = "Index";
                // is the whole array of the same type? Than index will also be appended to item index
                if (SoeType == EcEniSoeOdDataType.EUnknown)
                {
                    entryDtor.DataType = entryDataType;
                }
                else
                {
                    entryDtor.DataType = odArray;
                }
                // With ObjInfo null, ProcessSimpleDataType below only sets Value.Type and leaves
                // RawValue untouched.
                entryDtor.ObjInfo = objInfo;
                if (requiredIterations != 1 || objInfo != null)
                {
                    entryDtor.Name = name;
                }

                ProcessSimpleDataType(odObj, entryDtor);
            }
        }

        /// <summary>
        /// Mutable carrier shared down the call chain; callees overwrite DataType, Name and ObjInfo
        /// in place, so a caller's instance afterwards reflects the last item processed.
        /// </summary>
        internal class EntryDtor
        {
            public string Name;
            public UInt32 Index;
            public EcInfoOdObjectInfo ObjInfo;
            internal EcInfoOdDataType DataType;
        }
    }
}
