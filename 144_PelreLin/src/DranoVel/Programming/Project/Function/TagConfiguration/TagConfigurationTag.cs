/*
 * Element and attribute names for the symbol configuration XML that TagConfigurationGenerator
 * writes. Element names begin with a capital; attribute names are lowercase except devType.
 */
using System;

namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
	/// <summary>
	/// Tag configuration element tag
	/// </summary>
	public static class TagConfigurationTag
	{
		//Root
		public static readonly string SymbolConfiguration = "Symbolconfiguration";

		//Header
		public static readonly string Header = "Header";
		public static readonly string Version = "Version";
		public static readonly string SymbolConfigObject = "SymbolConfigObject";

		public static readonly string ProjectInfo = "ProjectInfo";
		public static readonly string Name = "name";
		/// <summary>
		/// The generator writes the value "NonAccessibleName" on the device root and global
		/// worksheet nodes.
		/// </summary>
		public static readonly string nodeflags = "nodeflags";
		public static readonly string DeviceName = "devicename";
		/// <summary>
		/// Receives the device name, the same value as devicename.
		/// </summary>
		public static readonly string AppName = "appname";

		//Type List Node
		public static readonly string TypeList = "TypeList";
		public static readonly string TypeSimple = "TypeSimple";
		public static readonly string Size = "size";
		/// <summary>
		/// Always written with the same byte count as size.
		/// </summary>
		public static readonly string SwapSize = "swapsize";
		public static readonly string TypeClass = "typeclass";
		/// <summary>
		/// GenerateSizeInfo and GenerateOffsetInfo look up types by this raw name, while name holds
		/// the "T_" form.
		/// </summary>
		public static readonly string IecName = "iecname";

		//TYPE_ARRAY
		public static readonly string TypeArray = "TypeArray";
		public static readonly string NativeSize = "nativesize";
		public static readonly string BaseType = "basetype";
		public static readonly string ArrayDim = "ArrayDim";
		public static readonly string MinRange = "minrange";
		public static readonly string MaxRange = "maxrange";

		//TYPE_USERDEF(Type definition)
		public static readonly string TypeUserDef = "TypeUserDef";
		public static readonly string PouClass = "pouclass";
		public static readonly string UserDefElement = "UserDefElement";
		/// <summary>
		/// Union members get -1 here.
		/// </summary>
		public static readonly string ByteOffset = "byteoffset";
		/// <summary>
		/// Written only when the offset is nonzero.
		/// </summary>
		public static readonly string BitOffset = "bitoffset";
		/// <summary>
		/// Struct and union members get VAR; function-block members get their variable class.
		/// </summary>
		public static readonly string VarType = "vartype";

		//Used in type definition
		//Enum
		public static readonly string EnumValue = "enumvalue";

		//Information model nodes
		public static readonly string NodeList = "NodeList";
		public static readonly string Node = "Node";
		public static readonly string Type = "type";
		public static readonly string Access = "access";
		public static readonly string DirectAddress = "directaddress";
		public static readonly string Comment = "Comment";
		/// <summary>
		/// Written even when empty.
		/// </summary>
		public static readonly string deviceType = "devType";

	}
}
