/*
 * Translates an LD POU into structured text. Each active network is fed into one shared parser as
 * a left power rail, its RootLink objects, its OutLink objects and a right power rail, and the
 * ToSTAction hooks build the code. The translator keeps the current POU, the project list and a
 * temp-variable list in fields between calls, so that ToSTAction can look up called POUs through
 * callbacks and report implicit instances through an event. After the networks are done, the code
 * and a map from network objects to text positions are read from ToSTAction.
 */
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.Translation.LD;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.Translation
{
    public class LdTranslator
    {
        public delegate POU FindPouDelegate(string pouName, string callerName, List<ProgrammingProject> pps, Object ldObjectWithNet);

        #region Private Member

        /// <summary>
        /// The same ToSTAction instance is used for every POU; its Reset at the start of each LD
        /// translation is what separates one result from the next.
        /// </summary>
        private ToSTAction toSTAction;

        private LdSematicParser parser;

        private List<ProgrammingProject> pps;

        private POU currentPou;

        private List<Variable> tempVariables;

        private FindPouDelegate FindPou;

        #endregion Private Member

        #region Function

        public LdTranslator(FindPouDelegate findPouFunc)
        {
            FindPou = findPouFunc;
            // Both callbacks read fields that TranslateToSt sets. Before the first LD translation
            // currentPou is null, so FindPouAdaptor would throw on currentPou.Name.
            this.toSTAction = new ToSTAction(FindPouAdaptor, GetCurrentPou);
            this.parser = new LdSematicParser(this.toSTAction);
            this.toSTAction.AddImplicitInstance += ToSTAction_AddImplicitInstance;
        }

        /// <summary>
        /// Lets ToSTAction pass only a name and the object; the caller's name and the project list
        /// are filled in from the current translation.
        /// </summary>
        private POU FindPouAdaptor(String name, Object ldObjectWithNet)
        {
            return FindPou(name, this.currentPou.Name, pps, ldObjectWithNet);
        }

        private POU GetCurrentPou()
        {
            return this.currentPou;
        }

        /// <summary>
        /// Returns true whenever there is a current POU and a variable, even if nothing is added. A
        /// variable is kept only when the POU's declared variable sheet has no entry with the same
        /// name, e.g. a declared "t1" is ignored but an undeclared "t2" is added.
        /// </summary>
        private bool ToSTAction_AddImplicitInstance(Variable var)
        {
            if (this.currentPou != null && var != null)
            {
                if (currentPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(l => l.Name == var.Name).Count() == 0)
                {
                    this.tempVariables.Add(var);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// pouTempVariables is cleared and then filled during the call, because tempVariables
        /// refers to the caller's list.
        /// </summary>
        public void TranslateToSt(POU pou, List<ProgrammingProject> programmingProjects, out String resultCode, out Dictionary<LdObjectWithNet, TextPosition> textPositionMap, ref List<Variable> pouTempVariables)
        {
            try
            {
                pps = programmingProjects;
                
                // A POU in any language other than LD leaves both outputs null and translates
                // nothing.
                resultCode = null;
                textPositionMap = null;
                if (pou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    this.currentPou = pou;
                    this.toSTAction.Reset();
                    this.tempVariables = pouTempVariables;
                    tempVariables.Clear();
                    // translate ld networks.
                    List<LDNetwork> ldNetworks = (pou.CodeWorkSheet as LDWorkSheet).GetNetworks();
                    // Counts inactive networks too, so each index matches the network's position
                    // in ldNetworks, which GetTextPositionMap also receives; e.g. with an inactive
                    // first network, the second is translated as index 1.
                    int networkIdx = 0;
                    foreach (LDNetwork ldNetwork in ldNetworks)
                    {
                        if (ldNetwork.Active)
                            this.TranslateLdNetworkToSt(ldNetwork, networkIdx);
                        networkIdx++;
                    }
                    resultCode = this.toSTAction.GetResultCode();
                    textPositionMap = toSTAction.GetTextPositionMap(ldNetworks);
                }
            }
            catch (Exception e)
            {
                // Any exception that has an inner exception, including the wrapper that reflection
                // puts around a hook's exception, is replaced by that inner exception. Other
                // exceptions are rethrown unchanged.
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Runs on success and on failure, so entries left by a failed network never reach
                // the next translation.
                this.parser.StackClear();
            }
        }

        private void TranslateLdNetworkToSt(LDNetwork ldNetwork, int networkIdx)
        {
            // A network with no objects is skipped without a rail pair, and NetworkIdx is not
            // updated for it.
            if (ldNetwork.RootLink.Count + ldNetwork.OutLink.Count == 0)
            {
                return;
            }
            // Set before any shift so the hooks tag the code they produce with this network's
            // index.
            this.toSTAction.NetworkIdx = networkIdx;
            // left power rail.
            this.parser.Shift(new LeftPowerRail(0));
            // root
            foreach (ILDObject ldObj in ldNetwork.RootLink)
            {
                // RootLink objects are always shifted before OutLink objects; the closing
                // RightPowerRail then clears whatever is left on the stack.
                this.parser.Shift(ldObj);
            }
            // out
            foreach (ILDObject ldObj in ldNetwork.OutLink)
            {
                this.parser.Shift(ldObj);
            }
            // right power rail
            this.parser.Shift(new RightPowerRail(0));
        }

        #endregion Function
    }

    /// <summary>
    /// Used as the key of the text-position map. Equals is not overridden, so lookups need the same
    /// instance that ToSTAction stored.
    /// </summary>
    public class LdObjectWithNet
    {
        public int NetworkIdx { get; private set; }
        
        public ILDObject LdObject { get; private set; }

        public LdObjectWithNet(ILDObject ldObj, int networkIdx)
        {
            this.NetworkIdx = networkIdx;
            this.LdObject = ldObj;
        }
    }

    /// <summary>
    /// A line and column pair; being a struct, it is copied by value when read from the map.
    /// </summary>
    public struct TextPosition
    {
        public int Line
        {
            set;
            get;
        }

        public int Column
        {
            set;
            get;
        }

        public TextPosition(int line,int column)
        {
            this.Line = line;
            this.Column = column;
        }
    }
}
