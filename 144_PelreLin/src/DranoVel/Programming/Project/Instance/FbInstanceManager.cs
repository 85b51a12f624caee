/*
 * Builds a flat list of function block instances by walking the variable sheets of the global
 * variable sheets and of active program POUs. GenerateFbInstances first collects the FB type
 * names: bare names from the project, and namespace-prefixed names from each library. It then
 * scans every sheet for variables whose derived type matches one of those names. For each match it
 * adds an FbInstance and queues that FB's own sheet, so nested instances are found too. A project
 * must be assigned through ProgrammingProject before generating, because the name list and both
 * searches read objects it supplies.
 */
namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using PelreLin.DranoVel.Programming.Project.Library;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Trace;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

    public class FbInstanceManager : IXMLObject
    {
        #region Fields

        /// <summary>
        /// Type names that count as function blocks; rebuilt on every generation and matched
        /// ignoring case.
        /// </summary>
        private List<string> fbNameList;

        /// <summary>
        /// Upper bound on the path list length of a found instance; once a path exceeds it, the
        /// search from the current root stops.
        /// </summary>
        private int instancesStackLimit;

        /// <summary>
        /// Result of the last generation; cleared at its start, so runs never mix.
        /// </summary>
        private List<FbInstance> fbInstanceList = new List<FbInstance>();

        // Project
        private ProgrammingProject project;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FbInstanceManager"/> class.
        /// </summary>
        /// <param name="instancesStackLimit">The instances stack limit.</param>
        public FbInstanceManager(int instancesStackLimit)
        {
            this.instancesStackLimit = instancesStackLimit;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Sets the programming project.
        /// </summary>
        /// <value>The programming project.</value>
        public ProgrammingProject ProgrammingProject
        {
            set
            {
                // A null value clears all three references, after which GenerateFbInstances would
                // dereference null.
                if (value != null)
                {
                    this.GlobalVarManager = value.GlobalVarManager;
                    this.TaskManager = value.TaskManager;
                    this.project = value;
                }
                else
                {
                    this.GlobalVarManager = null;
                    this.TaskManager = null;
                    this.project = null;
                }
            }
        }

        /// <summary>
        /// Gets the fb instance list.
        /// </summary>
        /// <value>The fb instance list.</value>
        public List<FbInstance> FbInstanceList
        {
            get
            {
                return this.fbInstanceList;
            }
        }

        protected GlobalVarManager GlobalVarManager { get; private set; }

        /// <summary>
        /// Gets the task manager.
        /// </summary>
        /// <value>The task manager.</value>
        protected TaskManager TaskManager { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears the fb instances.
        /// </summary>
        public void ClearFbInstances()
        {
            this.fbInstanceList.Clear();
        }

        /// <summary>
        /// Generates the fb instances.
        /// </summary>
        public void GenerateFbInstances()
        {
            // Order matters: the name list must exist before either search, because IsFbVariable
            // matches against it. Instances from global sheets also end up ahead of program
            // instances in the list.
            this.ClearFbInstances();
            this.GenerateFbNameList();
            this.SearchAndAddInstanceFromGlobalVars();
            this.SearchAndAddInstanceFromProgPous();
        }

        /// <summary>
        /// The base implementation never finds an instance; derived managers may override it.
        /// </summary>
        public virtual bool TryFindFbInstanceByStartAddress(string address, out FbInstance instance)
        {
            instance = null;
            return false;
        }

        /// <summary>
        /// Adds the fb instance.
        /// </summary>
        /// <param name="fbPou">The fb pou.</param>
        /// <param name="sourceList">The source list.</param>
        protected virtual void AddFbInstance(POU fbPou, List<string> sourceList)
        {
            this.fbInstanceList.Add(new FbInstance(fbPou, sourceList));
        }

        /// <summary>
        /// Searches the and add instance from global vars.
        /// </summary>
        protected virtual void SearchAndAddInstanceFromGlobalVars()
        {
            foreach (GlobalVarWorkSheet glv in this.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // Each global sheet's name becomes the root of the path for instances declared in
                // it.
                TracePathNode rootNode = new TracePathNode(glv.Name);
                this.SearchAndAddInstanceFromVarWorkSheet(rootNode, glv);
            }
        }

        /// <summary>
        /// Searches the and add instance from prog pous.
        /// </summary>
        protected virtual void SearchAndAddInstanceFromProgPous()
        {
            foreach (POU pou in this.TaskManager.GetAllProgramPouInTask())
            {
                // Only pou active will be searched.
                if (pou.Active)
                {
                    // The program name roots the path, so these instance paths begin with the POU
                    // that declares them.
                    TracePathNode rootNode = new TracePathNode(pou.Name);
                    this.SearchAndAddInstanceFromVarWorkSheet(rootNode, pou.GetVarWorkSheet());
                }
            }
        }

        private void GenerateFbNameList()
        {
            this.fbInstanceList.Clear();
            // Project FB POUs are listed by bare name.
            var nameList = this.project.PouManager.GetFbPouList().Select(x => x.Name).ToList();
            if (this.project.LibraryManager != null)
            {
                // Add library fb name.
                foreach (var list in this.project.LibraryManager.ProgrammingLibraryList.Select(x => x.Project.PouManager.GetFbPouList().Select(a => $"{x.NameSpace}.{a.Name}").ToList()))
                {
                    // Library FBs are listed as NameSpace.Name; for example, a block Timer in
                    // namespace Lib becomes Lib.Timer, so a variable must use that qualified type
                    // name to match.
                    nameList.AddRange(list);
                }
            }

            this.fbNameList = nameList;
        }

        /// <summary>
        /// Searches the and add instance from variable work sheet.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <param name="variableWorkSheet">The variable work sheet.</param>
        protected void SearchAndAddInstanceFromVarWorkSheet(TracePathNode rootNode, VarWorkSheet variableWorkSheet)
        {
            // Use non-recursive to avoid factor 1 model has factor n model. If that case, recursive will be forever loop.
            Stack<AddInstanceOperationInfo> instanceOperationStack = new Stack<AddInstanceOperationInfo>();
            // The stack holds sheets still to scan, each paired with the path node of the root or
            // instance that owns it.
            AddInstanceOperationInfo operationInfo = new AddInstanceOperationInfo(rootNode, variableWorkSheet);
            instanceOperationStack.Push(operationInfo);
            while (instanceOperationStack.Count != 0)
            {
                // Popping the most recently pushed sheet makes the walk depth-first across sheets,
                // although every variable of the current sheet is handled before any child sheet.
                var operation = instanceOperationStack.Pop();
                foreach (Variable variable in operation.VariableWorkSheet.VariableWorkSheet)
                {
                    POU fbPou;
                    if (this.IsFbVariable(variable, out fbPou))
                    {
                        // Linking to the parent node lets GetPathList build the chain from the
                        // root down to this variable.
                        TracePathNode instanceNode = new TracePathNode(variable.Name) { ParentNode = operation.PathNode };
                        var nodeList = TracePathNode.GetPathList(instanceNode);
                        // The same path list becomes the instance's source list and is measured
                        // against the limit below.
                        this.AddFbInstance(fbPou, nodeList);
                        // The FB's own sheet is queued so its instance variables are found with
                        // this node as their parent.
                        instanceOperationStack.Push(new AddInstanceOperationInfo(instanceNode, fbPou.GetVarWorkSheet()));
                        // The existing comment's concern is handled here: without this check, an
                        // FB type containing itself would keep pushing sheets forever. The
                        // instance that crosses the limit is still added. After that, the whole
                        // remaining search from this root is dropped, not just this branch. For
                        // example, with a limit of 2 and a path list of 3 entries, the stack is
                        // cleared. The break then ends the foreach, and the emptied stack ends the
                        // while loop.
                        if (nodeList.Count > this.instancesStackLimit)
                        {
                            instanceOperationStack.Clear();
                            break;
                        }
                    }
                }
            }
        }

        private bool IsFbVariable(Variable variable, out POU fbPou)
        {
            fbPou = null;
            // Only DerivedType values carry a type name to check; any other data type returns
            // false.
            if (variable.DataType is DerivedType)
            {
                string dataName = (variable.DataType as DerivedType).Name;
                // The match ignores case, so a variable typed fb_x matches a block named FB_X.
                if (this.fbNameList.Contains(dataName, StringComparer.OrdinalIgnoreCase))
                {
                    fbPou = this.GetFbPouByName(dataName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the fb pou by name.
        /// </summary>
        /// <param name="fbType">Type of the fb.</param>
        /// <returns>POU.</returns>
        private POU GetFbPouByName(string fbType)
        {
            POU pou = null;
            // The bool result of the Try call is ignored; the caller gets whatever it placed in
            // pou.
            this.project.TryGetFbPouByName(fbType, out pou);
            return pou;
        }

        public bool TryGetFbInstanceByPath(string path, out FbInstance fbInstance)
        {
            // Searches only the list from the last generation; the first instance whose
            // FullInstancePath matches path under EqualsIgnoreCase wins.
            fbInstance = this.fbInstanceList.Where(x => x.FullInstancePath.EqualsIgnoreCase(path)).FirstOrDefault();
            return fbInstance != null;
        }
        #endregion Methods

        #region IXML

        public void AppendXml(XElement source)
        {
            // An empty list writes nothing, not even an empty FbInstances element.
            if (this.fbInstanceList.Count != 0)
            {
                XElement fbInstances = new XElement(PLCopenXMLTag.FbInstances);
                foreach (FbInstance instance in this.fbInstanceList)
                {
                    // Each instance serializes itself into the shared container, in list order.
                    instance.AppendXml(fbInstances);
                }

                source.Add(fbInstances);
            }
        }

        public void ParseXml(XElement source)
        {
        }

        #endregion IXML
    }
}
