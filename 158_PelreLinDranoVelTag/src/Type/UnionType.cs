/*
 * Models a UNION data type as an observable list of member variables, an initial value that starts
 * as a StructValue, and a list of tokens. The copy constructor deep-copies the members and the
 * initial value but reuses the token list. AppendXml writes one union element that holds each
 * member's own XML. TryGetElement looks up a member by name. GetVariableNameFromUnion builds a
 * dotted path to a member whose type matches the caller's accepted type.
 */
namespace PelreLin.DranoVel.Tag.Type
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent the IecType (UNION).
    /// </summary>
    public class UnionType : BaseType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private ObservableCollection<Variable> unionBody = new ObservableCollection<Variable>();

        /// <summary>
        /// Member variable.
        /// </summary>
        private BaseInitialValue initialValue = new StructValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="UnionType"/> class.
        /// </summary>
        public UnionType()
        {
            // Only this constructor creates a fresh token list; the copy constructor takes its
            // list from the source.
            MemberTokens = new List<StToken>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnionType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public UnionType(UnionType copy)
        {
            // Each member is deep-copied, so editing a member of the copy leaves the source's
            // members unchanged.
            foreach (Variable variable in copy.unionBody)
            {
                unionBody.Add(variable.DeepCopy());
            }

            initialValue = copy.initialValue.DeepCopy();
            // The list reference itself is assigned here, so the copy and the source share one
            // token list and changes made through either are seen by both.
            MemberTokens = copy.MemberTokens;
        }

        /// <inheritdoc/>
        public override bool IsRefTo { get; set; }

        /// <inheritdoc/>
        public override BaseInitialValue InitialValue
        {
            get
            {
                return initialValue;
            }

            set
            {
                initialValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the union body.
        /// </summary>
        /// <value>The union body.</value>
        public ObservableCollection<Variable> UnionBody
        {
            get
            {
                return unionBody;
            }

            set
            {
                unionBody = value;
            }
        }

        /// <summary>
        /// The setter is private, so callers can change the list's contents but cannot replace the
        /// list.
        /// </summary>
        public List<StToken> MemberTokens { get; private set; }

        public bool TryGetElement(string name, out Variable element)
        {
            bool result = false;
            // The first member whose name matches wins, ignoring case under the invariant culture;
            // the out value is null when no member matches.
            element = unionBody.FirstOrDefault(
                            (var) =>
                            {
                                return var.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
                            });
            if (element != null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Adds the variable.
        /// </summary>
        /// <param name="var">The var.</param>
        public void AddVariable(Variable var)
        {
            unionBody.Add(var);
        }

        public override string ToString()
        {
            return "UNION";
        }

        public override void AppendXml(XElement source)
        {
            // Create <union>
            XElement structTypeXml = new XElement(PLCopenXMLTag.Union);

            // Append variable xml information under union element of <union>
            foreach (Variable info in this.unionBody)
            {
                // Members write their XML in list order, so the output keeps the order of
                // UnionBody.
                info.AppendXml(structTypeXml);
            }

            // add <Union> under <type>
            source.Add(structTypeXml);
        }

        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override BaseType DeepCopy()
        {
            // This goes through the copy constructor, so the token list is shared rather than
            // copied.
            return new UnionType(this);
        }

        /// <summary>
        /// Union but not have StructType
        /// Set variable name index 0.
        /// </summary>
        /// <param name="dut">variable with data type is dut</param>
        /// <param name="acceptVarTypeList">Variable typelist has acceptable</param>
        /// <param name="varName">Variable name for get in union</param>
        /// <returns>variablename is got</returns>
        public string GetVariableNameFromUnion(DataType dut, List<BaseType> acceptVarTypeList, string varName)
        {
            string returnVarName = string.Empty;
            // The union is read from dut and not from this instance; an empty string comes back
            // when dut's base type is not a union.
            if (dut.BaseType is UnionType)
            {
                foreach (Variable unionChild in (dut.BaseType as UnionType).UnionBody)
                {
                    // ElementaryType text carries a "REF_TO " prefix for references, so a
                    // reference member never equals a plain type name below.
                    string typeName = unionChild.DataType.ToString();
                    // Only the first accepted type is compared; with a null list the comparison is
                    // null against the name and fails, and an empty list makes the indexer throw.
                    if (acceptVarTypeList?[0].ToString() == typeName)
                    {
                        // Matching also requires one of these fixed elementary type names, so
                        // STRING, STRUCT, ENUM and derived members are skipped.
                        if (typeName == ElementaryDataType.BOOL.ToString() ||
                             typeName == ElementaryDataType.BYTE.ToString() ||
                             typeName == ElementaryDataType.WORD.ToString() ||
                             typeName == ElementaryDataType.DWORD.ToString() ||
                             typeName == ElementaryDataType.LWORD.ToString() ||
                             typeName == ElementaryDataType.SINT.ToString() ||
                             typeName == ElementaryDataType.INT.ToString() ||
                             typeName == ElementaryDataType.DINT.ToString() ||
                             typeName == ElementaryDataType.LINT.ToString() ||
                             typeName == ElementaryDataType.UINT.ToString() ||
                             typeName == ElementaryDataType.UDINT.ToString() ||
                             typeName == ElementaryDataType.ULINT.ToString() ||
                             typeName == ElementaryDataType.REAL.ToString() ||
                             typeName == ElementaryDataType.LREAL.ToString() ||
                             typeName == ElementaryDataType.REAL48.ToString())
                        {
                            // Only the text before the first dot is kept. For example, varName
                            // "a.b.c" with a member named "x" of type INT, and "INT" as the first
                            // accepted type, gives "a.x".
                            varName = varName.Split('.').FirstOrDefault();
                            returnVarName = varName + '.' + unionChild.Name;
                            // The loop stops at the first qualifying member, so later members with
                            // the same type are never returned.
                            break;
                        }
                    }
                }
            }

            return returnVarName;
        }
    }
}
