/*
 * Gathers a project's variables into a retain list and a non-retain list and hands both to
 * InitialValueData to build a code-data buffer. DoDownloadInitialValue first fills the two field
 * lists from global worksheets, then from program, function-block and function POUs, so each list
 * keeps that source order. InitialValueData is built from the sizer, address manager and
 * communication manager given to the constructor. GenerateInitialValueCodeDataBuf reads the lists
 * only after all four collectors have run.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using System;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.UIFramework;
using System.Linq;
using PelreLin.DranoVel.IspProgramming.Project;
using POU = PelreLin.DranoVel.Programming.Project.Type.POU;

namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
    public class NewDownloadInitialValue : IDownloadInitialValue
    {
        private ProgrammingProject programmingProject;
        private IspVarTypeSizer ispVarTypeSizer;
        private VarAddressManager varAddressManager;
        private CommProcessManager communicationProcessMgr;
        /// <summary>
        /// Filled by the Add*ToList methods and never cleared, so a second call to
        /// DoDownloadInitialValue appends the same variables again after the first set.
        /// </summary>
        private List<Variable> varNonRetainList = new List<Variable>();
        private List<Variable> varRetainList = new List<Variable>();

        public NewDownloadInitialValue(ProgrammingProject programmingProject, IspVarTypeSizer ispVarTypeSizer, VarAddressManager varAddressManager, CommProcessManager communicationProcessMgr)
        {
            this.programmingProject = programmingProject;
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.varAddressManager = varAddressManager;
            this.communicationProcessMgr = communicationProcessMgr;
        }

        public void DoDownloadInitialValue()
        {
            // Collection must finish before the generator is fed, since these lists are its only
            // input and nothing else in the class fills them.
            AddVariableToRetainAndNonRetainList();
            InitialValueData initialValueData = new InitialValueData(ispVarTypeSizer, varAddressManager, communicationProcessMgr);

            initialValueData.GenerateInitialValueCodeDataBuf(varNonRetainList, varRetainList);

            Byte[] codeData = initialValueData.CodeData;
        }

        private void AddVariableToRetainAndNonRetainList()
        {
            AddGlobalVariableToList();
            AddProgramVariableToList();
            AddFbVariableToList();
            AddFunctionVariableToList();
        }

        private void AddGlobalVariableToList()
        {
            foreach (VarWorkSheet varWorkSheet in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // Worksheets with these three exact names are skipped. Equals is ordinal and
                // case-sensitive here, so a differently cased name is still collected.
                if (!varWorkSheet.Name.Equals("CANopen_Tag_Table") &&
                    !varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") &&
                    !varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                {
                    foreach (Variable variable in varWorkSheet.VariableWorkSheet)
                    {
                        // Contains is an ordinal, case-sensitive substring test: any class string
                        // holding RETAIN anywhere goes to the retain list, and everything else,
                        // including an empty string, is non-retain.
                        if (variable.ShowVarClassString.Contains("RETAIN"))
                        {
                            varRetainList.Add(variable);
                        }
                        else
                        {
                            varNonRetainList.Add(variable);
                        }
                    }
                } 
            }
        }

        private void AddProgramVariableToList()
        {
            foreach (POU pou in programmingProject.PouManager.GetProgramPouList())
            {
                // Each program POU contributes the variables of its interface worksheet, split by
                // the same RETAIN rule as the globals.
                foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        varRetainList.Add(variable);
                    }
                    else
                    {
                        varNonRetainList.Add(variable);
                    }
                }
            }
        }

        private void AddFbVariableToList()
        {
            foreach (POU pou in programmingProject.PouManager.GetFbPouList())
            {
                // Function-block POUs are read the same way; their variables join the lists after
                // all program variables.
                foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        varRetainList.Add(variable);
                    }
                    else
                    {
                        varNonRetainList.Add(variable);
                    }
                }
            }
        }

        private void AddFunctionVariableToList()
        {
            foreach (POU pou in programmingProject.PouManager.GetFunctionPouList())
            {
                // Function POUs come last, so their variables end each list.
                foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        varRetainList.Add(variable);
                    }
                    else
                    {
                        varNonRetainList.Add(variable);
                    }
                }
            }
        }
    }
}
