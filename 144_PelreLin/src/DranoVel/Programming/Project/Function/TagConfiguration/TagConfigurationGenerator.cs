/*
 * Builds an XML symbol configuration that describes a project's variables and the types they use,
 * and can save it to a file. The node list is built first. Each variable it visits registers its
 * data type in usedTypeList, and so do the types reached through structs, unions, array elements
 * and, if enabled, function-block members. The type list is then written from that collection.
 * Last, sizes and member offsets from the ITagTypeSizer are added to the type entries already in
 * the tree. The collected types and the export flag live in instance fields that each generation
 * resets, so overlapping calls on one instance share them.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
	public class TagConfigurationGenerator
	{
		/// <summary>
		/// Types found while nodes are generated, kept in discovery order with repeats skipped.
		/// GenerateTypeList reads it, and GenerateTagConfiguration recreates it at the start of
		/// each run and clears it at the end.
		/// </summary>
		private List<BaseType> usedTypeList;
		private ProgrammingProject project;
		private ITagTypeSizer typeSizer;
		private VarTypeParser varTypeParser;
		/// <summary>
		/// Every Mutex opened with this name shares one lock, across processes as well, so all
		/// saves through this class wait on each other.
		/// </summary>
		static readonly string mutextName = "TagConfigurationGenerator";
		/// <summary>
		/// When true, program POU local variables get nodes and function-block types are expanded
		/// with their members. Only GenerateTagConfigurationFile sets it, so a direct call to
		/// GenerateTagConfiguration uses the last value set, which is false on a new instance.
		/// </summary>
		bool bExportFB_MemberLocalVar;
		public TagConfigurationGenerator(ProgrammingProject programmingProject, ITagTypeSizer typeSizer)
		{
			this.typeSizer = typeSizer;
			this.project = programmingProject;
			// GenerateSizeInfo uses this parser to turn iecname strings back into types.
			this.varTypeParser = programmingProject.ProgrammingFactory.VarTypeParser;
		}


		/// <summary>
		/// The whole document is built in memory first; only the save runs while the mutex is held.
		/// </summary>
		public void GenerateTagConfigurationFile(string deviceName, string projectName, string filePath, bool bExportFB_MemberLocalVar, string deviceType = "")
		{
			this.bExportFB_MemberLocalVar = bExportFB_MemberLocalVar;
			XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
			XElement tagConfiguration = GenerateTagConfiguration(deviceName, projectName, deviceType);
			document.Add(tagConfiguration);
			using (Mutex mutex = new Mutex(false, mutextName))
			{
				// WaitOne with no timeout blocks until the lock is taken. The finally releases it
				// even when Save throws.
				if (mutex.WaitOne())
				{
					try
					{
						document.Save(filePath);
					}
					finally
					{
						mutex.ReleaseMutex();
					}
				}
			}
		}

		/// <summary>
		/// The node list must be built before the type list because usedTypeList is only filled as
		/// GenerateVariable visits variables. In the other order TypeList would come out empty. The
		/// output order of the children (Header, TypeList, NodeList) differs from the build order.
		/// </summary>
		public XElement GenerateTagConfiguration(string deviceName, string projectName, string deviceType = "")
		{
			usedTypeList = new List<BaseType>();
			XElement tagConfigurationRoot = new XElement(TagConfigurationTag.SymbolConfiguration);
			try
			{
				XElement headerNode = GenerateHeader(deviceName, projectName, deviceType);
				XElement nodeListNode = GenerateNodeList(deviceName);
				XElement typeListNode = GenerateTypeList();

				tagConfigurationRoot.Add(headerNode);
				tagConfigurationRoot.Add(typeListNode);
				tagConfigurationRoot.Add(nodeListNode);
				// These passes edit typeListNode in place after it is attached, so their
				// attributes appear in the returned root. They read the iecname attributes that
				// GenerateTypeList wrote.
				GenerateSizeInfo(typeListNode);
				GenerateOffsetInfo(typeListNode);
			}
			finally
			{
				// Clearing in finally leaves the list empty even when a step throws.
				usedTypeList.Clear();
			}
			return tagConfigurationRoot;
		}

		void GenerateSizeInfo(XElement typeList)
		{
			foreach (var typeNode in typeList.Elements())
			{
				BaseType varType;
				// Every type entry is looked up again from its iecname. Entries the parser cannot
				// resolve get no size attributes.
				if (varTypeParser.TryGetVariableTableType(typeNode.Attribute(TagConfigurationTag.IecName).Value, out varType))
				{
					int varSize = typeSizer.GetTypeSizeInBytes(typeNode.Attribute(TagConfigurationTag.IecName).Value, varType);
					typeNode.Add(new XAttribute(TagConfigurationTag.Size, varSize));
					// size and swapsize always hold the same byte count.
					typeNode.Add(new XAttribute(TagConfigurationTag.SwapSize, varSize));
				}
			}
		}

		void GenerateOffsetInfo(XElement typeList)
		{
			// Only TypeUserDef entries are visited, and a DUT is looked up before a function
			// block. Enum DUTs match neither the struct branch nor the union branch, so their
			// members get no offsets.
			foreach (var typeNode in typeList.Elements(TagConfigurationTag.TypeUserDef))
			{
				string dutName = typeNode.Attribute(TagConfigurationTag.IecName).Value;
				DataType dut;
				POU pou;
				if (project.TryGetDut(dutName, out dut))
				{
					if (dut.BaseType is StructType)
					{
						StructType dutStruct = dut.BaseType as StructType;
						foreach (var userDefElement in typeNode.Elements(TagConfigurationTag.UserDefElement))
						{
							string memberName = userDefElement.Attribute(TagConfigurationTag.IecName).Value;
							Offset memberOffset = typeSizer.GetOffSet(dutName, dutStruct, memberName);
							userDefElement.Add(new XAttribute(TagConfigurationTag.ByteOffset, memberOffset.ByteOffset));
							// bitoffset is written only when it is nonzero, so byte-aligned
							// members carry byteoffset alone.
							if (memberOffset.BitOffset != 0)
								userDefElement.Add(new XAttribute(TagConfigurationTag.BitOffset, memberOffset.BitOffset));
						}
					}
					else if (dut.BaseType is UnionType)
					{
						UnionType dutUnion = dut.BaseType as UnionType;
						foreach (var userDefElement in typeNode.Elements(TagConfigurationTag.UserDefElement))
						{
							string memberName = userDefElement.Attribute(TagConfigurationTag.IecName).Value;
							// Every union member gets byteoffset -1 instead of a sizer result, and
							// no bitoffset.
							Offset memberOffset = new Offset(-1);
							userDefElement.Add(new XAttribute(TagConfigurationTag.ByteOffset, memberOffset.ByteOffset));
						}
					}
				}
				else if (project.TryGetFbPouByName(dutName, out pou))
				{
					// This branch is reached only when no DUT has this name.
					foreach (var userDefElement in typeNode.Elements(TagConfigurationTag.UserDefElement))
					{
						string memberName = userDefElement.Attribute(TagConfigurationTag.IecName).Value;
						Offset memberOffset = typeSizer.GetOffSet(pou, memberName);
						userDefElement.Add(new XAttribute(TagConfigurationTag.ByteOffset, memberOffset.ByteOffset));
						if (memberOffset.BitOffset != 0)
							userDefElement.Add(new XAttribute(TagConfigurationTag.BitOffset, memberOffset.BitOffset));
					}
				}
			}
		}

		/// <summary>
		/// deviceName fills both devicename and appname. devType is written even when deviceType is
		/// empty.
		/// </summary>
		public XElement GenerateHeader(string deviceName, string projectName, string deviceType)
		{
			XElement headerNode = new XElement(TagConfigurationTag.Header);

			XElement projectInfoNode = new XElement(TagConfigurationTag.ProjectInfo);
			projectInfoNode.Add(new XAttribute(TagConfigurationTag.Name, projectName));
			projectInfoNode.Add(new XAttribute(TagConfigurationTag.DeviceName, deviceName));
			projectInfoNode.Add(new XAttribute(TagConfigurationTag.AppName, deviceName));
			projectInfoNode.Add(new XAttribute(TagConfigurationTag.deviceType, deviceType));
			headerNode.Add(projectInfoNode);
			return headerNode;
		}
		#region type for information model
		/// <summary>
		/// The name attribute holds the formatted form. iecname keeps the raw ToString, which
		/// GenerateSizeInfo later parses. One ArrayDim is written per dimension, in DimensionList
		/// order.
		/// </summary>
		void GetArrayType(XElement typeList, ArrayType arrayType)
		{
			string arrayTypeIecName = arrayType.ToString();
			XElement arrayTypeNode = new XElement(TagConfigurationTag.TypeArray);
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.Name, TransferTypeFormat(arrayTypeIecName)));
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.IecName, arrayTypeIecName));

			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, TypeClass.Array));
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.BaseType, TransferTypeFormat(arrayType.BaseType.ToString())));

			foreach (var dim in arrayType.DimensionList)
			{
				var arrayDim = new XElement(TagConfigurationTag.ArrayDim);
				arrayDim.Add(new XAttribute(TagConfigurationTag.MinRange, dim.Lower));
				arrayDim.Add(new XAttribute(TagConfigurationTag.MaxRange, dim.Upper));
				arrayTypeNode.Add(arrayDim);
			}
			typeList.Add(arrayTypeNode);
		}

		void GetDut(XElement typeList, DataType dut)
		{
			XElement dutTypeNode = new XElement(TagConfigurationTag.TypeUserDef);
			// An empty namespace gives the bare name; otherwise the name is "NameSpace.Name". For
			// example, namespace "Lib" and name "Pos" give iecname "Lib.Pos" and name "T_Lib_Pos".
			if (dut.NameSpace == "")
			{
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.Name, TransferTypeFormat(dut.Name)));
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.IecName, dut.Name));
			}
			else
			{
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.Name, TransferTypeFormat(dut.NameSpace + "." + dut.Name)));
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.IecName, dut.NameSpace + "." + dut.Name));
			}
			// A base type other than struct, enum or union leaves the entry with only its name
			// attributes.
			if (dut.BaseType is StructType)
			{
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.PouClass, PouClass.STRUCTURE));
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, TypeClass.Userdef));
				GetStruct(dut.BaseType as StructType, dutTypeNode);
			}
			else if (dut.BaseType is EnumType)
			{
				// Enum entries get basetype INT and no pouclass. TryFindUsedType registers INT for
				// any enum, so a TypeSimple entry for INT is also emitted.
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.BaseType, TransferTypeFormat(ElementaryDataType.INT.ToString())));
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, TypeClass.Enum));
				GetEnum(dut.BaseType as EnumType, dutTypeNode, dut);
			}
			else if (dut.BaseType is UnionType)
			{
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.PouClass, PouClass.UNION));
				dutTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, TypeClass.Userdef));
				GetUnion(dut.BaseType as UnionType, dutTypeNode);
			}
			typeList.Add(dutTypeNode);
		}

		void GetStruct(StructType type, XElement dutNode)
		{
			foreach (var member in type.StructBody)
			{
				dutNode.Add(GetStructMember(member));
			}
		}

		void GetUnion(UnionType type, XElement dutNode)
		{
			foreach (var member in type.UnionBody)
			{

				// Union members reuse the struct member layout, including vartype VAR.
				dutNode.Add(GetStructMember(member));
			}
		}

		void GetEnum(EnumType type, XElement dutNode, DataType dut)
		{
			foreach (var section in type.EnumBody)
			{
				dutNode.Add(GetEnumMember(section, dut.Name));
			}
		}

		XElement GetEnumMember(EnumValue enumValue, string type)
		{
			XElement enumMemberElement = new XElement(TagConfigurationTag.UserDefElement);
			enumMemberElement.Add(new XAttribute(TagConfigurationTag.IecName, enumValue.Name));
			// The type is dut.Name without its namespace.
			enumMemberElement.Add(new XAttribute(TagConfigurationTag.Type, TransferTypeFormat(type)));
			enumMemberElement.Add(new XAttribute(TagConfigurationTag.EnumValue, Convert.ToString(enumValue.ItemValue)));
			return enumMemberElement;
		}

		XElement GetStructMember(Variable variable)
		{
			XElement memberElement = new XElement(TagConfigurationTag.UserDefElement);
			memberElement.Add(new XAttribute(TagConfigurationTag.IecName, variable.Name));
			memberElement.Add(new XAttribute(TagConfigurationTag.Type, TransferTypeFormat(variable.DataType.ToString())));
			memberElement.Add(new XAttribute(TagConfigurationTag.VarType, VarScope.VAR));
			return memberElement;
		}

		void GetElementaryType(XElement typeList, ElementaryType type)
		{
			XElement arrayTypeNode = new XElement(TagConfigurationTag.TypeSimple);
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.Name, TransferTypeFormat(type.ToString())));
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.IecName, type.ToString()));
			// typeclass holds the elementary data type's name.
			arrayTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, type.DataType.ToString()));
			typeList.Add(arrayTypeNode);
		}

		public XElement GenerateTypeList()
		{
			XElement typeList = new XElement(TagConfigurationTag.TypeList);
			// Entries are written in three groups: elementary, then array, then derived. Each
			// group keeps discovery order.
			foreach (var type in usedTypeList.Where(t => t is ElementaryType))
			{
				GetElementaryType(typeList, type as ElementaryType);
			}
			foreach (var type in usedTypeList.Where(t => t is ArrayType))
			{
				GetArrayType(typeList, type as ArrayType);
			}
			foreach (var typeBase in usedTypeList.Where(t => t is DerivedType))
			{
				string typeName = typeBase.ToString();
				DataType dut;
				if (project.TryGetDut(typeName, out dut))
				{
					GetDut(typeList, dut);
				}
				else
				{
					// Any derived type not found as a DUT is written as a function block. If the
					// flag is off or no such function block exists, the entry has pouclass
					// FUNCTION_BLOCK and no members.
					GetFbPou(typeList, typeBase as DerivedType);
				}
			}
			return typeList;
		}
		#endregion
		#region variable for information model
		public XElement GenerateNodeList(string deviceName)
		{
			XElement nodeList = new XElement(TagConfigurationTag.NodeList);
			XElement rootNode = new XElement(TagConfigurationTag.Node);
			rootNode.Add(new XAttribute(TagConfigurationTag.Name, deviceName));
			// The device root and each global worksheet node are marked NonAccessibleName. Program
			// local worksheet nodes get no nodeflags.
			rootNode.Add(new XAttribute(TagConfigurationTag.nodeflags, "NonAccessibleName"));
			foreach (GlobalVarWorkSheet globalVarWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
			{
				rootNode.Add(GenerateGlobalVarWorkSheet(globalVarWorkSheet));
			}
			if(bExportFB_MemberLocalVar)
			{
				foreach (var pou in project.PouManager.GetProgramPouList())
				{
					rootNode.Add(GenerateLocalVarWorkSheet(pou));
				}
			}
			nodeList.Add(rootNode);
			return nodeList;
		}

		public XElement GenerateGlobalVarWorkSheet(GlobalVarWorkSheet globalVarWorkSheet)
		{
			XElement nodeList = new XElement(TagConfigurationTag.Node);
			nodeList.Add(new XAttribute(TagConfigurationTag.Name, globalVarWorkSheet.Name));
			nodeList.Add(new XAttribute(TagConfigurationTag.nodeflags, "NonAccessibleName"));
			foreach (Variable variable in globalVarWorkSheet.VariableWorkSheet)
			{
				nodeList.Add(GenerateVariable(variable));
			}
			return nodeList;
		}

		public XElement GenerateLocalVarWorkSheet(POU pou)
		{
			XElement nodeList = new XElement(TagConfigurationTag.Node);
			nodeList.Add(new XAttribute(TagConfigurationTag.Name, pou.GetVarWorkSheet().Name));
			foreach (Variable variable in pou.GetVarWorkSheet().VariableWorkSheet)
			{
				nodeList.Add(GenerateVariable(variable));
			}
			return nodeList;
		}

		#endregion
		private void TryAddTypeToUsedType(BaseType type)
		{
			// Repeats are judged by List.Contains, which uses the type's Equals.
			if (!usedTypeList.Contains(type))
				usedTypeList.Add(type);
		}
		#region FB
		void GetFbPou(XElement typeList, DerivedType type)
		{
			XElement fbTypeNode = new XElement(TagConfigurationTag.TypeUserDef);
			fbTypeNode.Add(new XAttribute(TagConfigurationTag.Name, TransferTypeFormat(type.Name)));
			fbTypeNode.Add(new XAttribute(TagConfigurationTag.IecName, type.Name));
			fbTypeNode.Add(new XAttribute(TagConfigurationTag.PouClass, PouClass.FUNCTION_BLOCK));
			fbTypeNode.Add(new XAttribute(TagConfigurationTag.TypeClass, TypeClass.Userdef));
			POU pou;
			// Members are listed only when the flag is on and a function block with this name
			// exists.
			if(bExportFB_MemberLocalVar == true && project.TryGetFbPouByName(type.Name, out pou))
			{
				GetFb(pou, fbTypeNode);
			}
			typeList.Add(fbTypeNode);
		}

		void GetFb(POU pou, XElement pouNode)
		{
			foreach (var memberVariable in pou.GetVarWorkSheet().VariableWorkSheet)
			{
				// The POU namespace is passed along so that derived member types get the same
				// qualified name that TryFindUsedType registered.
				pouNode.Add(GetFbMember(pou.NameSpace, memberVariable));
			}
		}

		/// <summary>
		/// This overload takes the namespace first. It walks DUT members and array element types
		/// like the other overload, but it never expands function-block members and always adds the
		/// type unqualified.
		/// </summary>
		public void TryFindUsedType(string csNameSpace, BaseType type)
		{
			if (type is DerivedType)
			{
				string typeName = type.ToString();
				DataType dut;
				if (project.TryGetDut(typeName, out dut))
				{
					if (dut.BaseType is StructType)
					{
						StructType dutStructBaseType = dut.BaseType as StructType;
						foreach (var member in dutStructBaseType.StructBody)
						{
							// These recursive calls resolve to the (BaseType, string) overload.
							TryFindUsedType(member.DataType, "");
						}
					}
					else if (dut.BaseType is EnumType)
					{
						TryAddTypeToUsedType(new ElementaryType(ElementaryDataType.INT));
					}
					else if (dut.BaseType is UnionType)
					{
						UnionType unionBaseType = dut.BaseType as UnionType;
						foreach (var member in unionBaseType.UnionBody)
						{
							TryFindUsedType(member.DataType, "");
						}
					}
				}
			}
			else if (type is ArrayType)
			{
				ArrayType arrayType = type as ArrayType;
				TryFindUsedType(arrayType.BaseType, "");
			}
			// Nested types are added before the type that holds them.
			TryAddTypeToUsedType(type);
		}
		/// <summary>
		/// Registers a type after everything it contains. Example: for an array of a struct whose
		/// only member is INT, the order is INT, then the struct, then the array.
		/// </summary>
		public void TryFindUsedType(BaseType type, string csNameSpace = "")
		{
			if (type is DerivedType)
			{
				string typeName = type.ToString();
				DataType dut;
				if (project.TryGetDut(typeName, out dut))
				{
					if (dut.BaseType is StructType)
					{
						StructType dutStructBaseType = dut.BaseType as StructType;
						foreach (var member in dutStructBaseType.StructBody)
						{
							TryFindUsedType(member.DataType, "");
						}
					}
					else if (dut.BaseType is EnumType)
					{
						TryAddTypeToUsedType(new ElementaryType(ElementaryDataType.INT));
					}
					else if (dut.BaseType is UnionType)
					{
						UnionType unionBaseType = dut.BaseType as UnionType;
						foreach (var member in unionBaseType.UnionBody)
						{
							TryFindUsedType(member.DataType,"");
						}
					}
				}
				else
				{
					POU pou;
					// Function-block member types are collected only with the flag on, and each is
					// registered under the POU's namespace.
					if (bExportFB_MemberLocalVar == true && project.TryGetFbPouByName((type as DerivedType).Name, out pou))
					{
						foreach (var memberVariable in pou.GetVarWorkSheet().VariableWorkSheet)
						{
							TryFindUsedType(memberVariable.DataType, pou.NameSpace);
						}
					}
				}
			}
			else if (type is ArrayType)
			{
				ArrayType arrayType = type as ArrayType;
				TryFindUsedType(arrayType.BaseType);
			}
			// A namespaced derived type is stored as a new DerivedType "ns.Name". For "Lib" and
			// "Timer" that is "Lib.Timer", whose formatted name "T_Lib_Timer" matches what
			// GetFbMember writes.
			if(csNameSpace != ""&&type is DerivedType)
			{
				TryAddTypeToUsedType(new DerivedType(csNameSpace + "." + type.ToString()));
			}
			else
			{
				TryAddTypeToUsedType(type);
			}
				
		}
		#endregion
		/// <summary>
		/// Replaces spaces, brackets, dots, commas and parentheses with underscores, then prefixes
		/// "T_". For example, "A[1..3]" becomes "T_A_1__3_".
		/// </summary>
		string TransferTypeFormat(string type)
		{
			string s1 = type.Replace(' ', '_');
			s1 = s1.Replace('[', '_');
			s1 = s1.Replace(']', '_');
			s1 = s1.Replace('.', '_');
			s1 = s1.Replace(',', '_');
			s1 = s1.Replace('(', '_');
			s1 = s1.Replace(')', '_');
			s1 = "T_" + s1;
			return s1;
		}

		XElement GetFbMember(string csNameSpace, Variable variable)
		{
			XElement memberElement = new XElement(TagConfigurationTag.UserDefElement);
			memberElement.Add(new XAttribute(TagConfigurationTag.IecName, variable.Name));
			// The namespace is joined with "_" here, while TryFindUsedType joins with "."
			// Formatting turns both into the same name.
			if (csNameSpace != "" && variable.DataType is DerivedType)
			{
				memberElement.Add(new XAttribute(TagConfigurationTag.Type, TransferTypeFormat(csNameSpace + "_" + variable.DataType.ToString())));
			}
			else
			{
				memberElement.Add(new XAttribute(TagConfigurationTag.Type, TransferTypeFormat(variable.DataType.ToString())));
			}
			// vartype comes from the variable's class, not the fixed VAR used for struct members.
			memberElement.Add(new XAttribute(TagConfigurationTag.VarType, variable.VariableClass));
			return memberElement;
		}
		public XElement GenerateVariable(Variable variable)
		{
			XElement variableNode = new XElement(TagConfigurationTag.Node);
			variableNode.Add(new XAttribute(TagConfigurationTag.Name, variable.Name));
			variableNode.Add(new XAttribute(TagConfigurationTag.Type, TransferTypeFormat(variable.DataType.ToString())));
			// Every variable node is marked ReadWrite.
			variableNode.Add(new XAttribute(TagConfigurationTag.Access, Access.ReadWrite));

			// directaddress is added only for a nonempty address, and the Comment element only for
			// a nonempty comment.
			if (!string.IsNullOrEmpty(variable.Address))
				variableNode.Add(new XAttribute(TagConfigurationTag.DirectAddress, variable.Address));
			if (!string.IsNullOrEmpty(variable.Comment))
			{
				XElement commentElement = new XElement(TagConfigurationTag.Comment);
				commentElement.Value = variable.Comment;
				variableNode.Add(commentElement);
			}
			// This call is what fills usedTypeList, so the node list has to be generated before
			// GenerateTypeList runs.
			TryFindUsedType(variable.DataType,"");
			return variableNode;
		}
	}
}
