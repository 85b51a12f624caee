/*
 * Contract that AmlWriter implements for writing AutomationML files. Callers can write a whole
 * file in one call from a list of element models, or build one step by step by appending
 * libraries, classes, hierarchies, elements and attributes to nodes they already hold. The
 * one-call methods create the file through InitializeAML themselves.
 */
using System.Collections.Generic;
using CAEX_ClassModel;
using PelreLin.DranoVel.AMLParser.Model;
using System;

namespace PelreLin.DranoVel.AMLParser
{
    public interface IAmlWriter
    {
        /// <summary>
        /// Writes the entries as a nested tree, with groups inside each other and devices under the
        /// first group.
        /// </summary>
        void SaveCaexProject(string filePath, List<AMLElementModel> amlElementsList);
        void InitializeAML(string filePath);
        /// <summary>
        /// Writes the entries with every group directly under the project and devices matched to
        /// their parent through ParentContentID.
        /// </summary>
        void SaveFlatHirarchy(string filePath, List<AMLElementModel> amlElementsList);

        #region AML Writer
        CAEXDocument CreateCaexDocument();
        SystemUnitClassLibType AddSystemUnitClassLib(ref CAEXDocument caexDoc, string libraryName);
        SystemUnitFamilyType AddSystemUnitClass(ref SystemUnitClassLibType sucLibrary, string sucName);
        void LinkElementToClass(ref SystemUnitFamilyType systemUnitClass, TypeBase element);
        InternalElementType AddInternalElement(ref SystemUnitFamilyType systemUnitClass, string elementName);
        TypeBase CreateClassInstance(ref SystemUnitFamilyType systemUnitClass, string className);
        RoleClassLibType AddRoleClassLib(ref CAEXDocument caexDoc, string libraryName);
        RoleFamilyType AddRoleClass(ref RoleClassLibType rcLibrary, string rcName);
        InstanceHierarchyType AddInstanceHierarchy(ref CAEXDocument caexDoc, string hierarchyName);
        void SetChangeMode(ref InstanceHierarchyType insHierarchy);
        /// <summary>
        /// Appends a root element to an instance hierarchy; the overload further down nests under
        /// an internal element instead and can add device attributes.
        /// </summary>
        InternalElementType CreateInsHierarchyElement(ref InstanceHierarchyType insHierarchy, string name,  string Id, string desc);
        string GetCAEXelementPath(ref InternalElementType intElem);
        RoleRequirementsType CreateRoleRequirement(ref InternalElementType intElem, RoleFamilyType roleClass);
        AttributeType CreateInstanceAttribute(ref InternalElementType intElem, string name, string value, string unit);
        RevisionType CreateRevision(ref InternalElementType intElem, Dalnezo.Types.DateTime dateTime, string author);
        void SaveCaexDocument(ref CAEXDocument doc, string filePath);
        AttributeType CreateSUCInstanceAttribute(ref SystemUnitFamilyType intElem, string name, string value, string unit);
        InternalElementType CreateInsHierarchyElement(ref InternalElementType insHierarchy, string name,  string id, string desc, bool isDevice);
        AttributeType AddRoleClassAttribute(ref RoleFamilyType roleFamily, string name, string value);
        RoleFamilyType AddRoleClass(ref RoleClassLibType rcLibrary, string rcName, string ID);
        /// <summary>
        /// Returns Major.Minor of the writer's assembly, or an empty string if it cannot be read.
        /// </summary>
        string GetAMLParserVersion();

        #endregion
    }
}
