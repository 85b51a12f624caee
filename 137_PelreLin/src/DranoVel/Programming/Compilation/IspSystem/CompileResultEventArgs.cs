/*
 * Carries the output of one compilation as an EventArgs: IL listings, step lists, debug locations,
 * the executable byte code and address usage counts. The constructor only stores references and
 * the setters are private, so nothing in this class changes the values afterwards. The lists are
 * held by reference, so a handler that edits one of them edits the list every other reader sees.
 * Consumers call CantainDebugInfo before reading the four debug lists together.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.Component.Common.Utils;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class CompileResultEventArgs: EventArgs
	{
		public CompileResultEventArgs(List<string> ilCode, 
									List<int> programStep, 
									List<int> accumlatorStepList,
									List<ProgramLocation> debugLocationInfoList,
                                    byte[] executionCode, 
									int progAddressUsage, 
									int progRetainedAddressUsage, 
									int fbAddressUsage,
                                    int sfcAddressUsage,
									List<string> ilCodeForUser)
		{
			this.IlCode = ilCode;
			this.ProgramStep = programStep;
			this.AccumlatorStepList = accumlatorStepList;
			this.DebugLocationInfoList = debugLocationInfoList;
			this.ExecutionCode = executionCode;
			this.ProgAddressUsage = progAddressUsage;
			this.ProgRetainedAddressUsage = progRetainedAddressUsage;
			this.FbAddressUsage = fbAddressUsage;
            this.SfcAddressUsage = sfcAddressUsage;
			this.IlCodeForUser = ilCodeForUser;
		}

		public byte[] ExecutionCode
		{
			get;
			private set;
		}
        public int SfcAddressUsage
        {
            get;
            private set;
        }

		public int ProgAddressUsage
		{
			get;
			private set;
		}

		public int ProgRetainedAddressUsage
		{
			get;
			private set;
		}

		public int FbAddressUsage
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns 0 rather than throwing when no executable code was supplied, so a result without
		/// code reports a size of 0.
		/// </summary>
		public int ExectuionCodeSize 
		{ 
			get 
			{
				if (ExecutionCode == null) { return 0; }
				return ExecutionCode.Length;
			} 
		}

		public List<string> IlCode
		{
			get;
			private set;
		}
		public List<string> IlCodeForUser
		{
			get;
			private set;
		}

		public List<int> ProgramStep
		{
			get;
			private set;
		}

		public List<int> AccumlatorStepList
		{
			get;
			private set;
		}

		public List<ProgramLocation> DebugLocationInfoList
		{
			get;
			private set;
		}

        /// <summary>
        /// True only when all four lists that step positioning reads are non-null. IlCodeForUser
        /// and ExecutionCode are not checked, and the four list lengths are not compared with each
        /// other.
        /// </summary>
        public bool CantainDebugInfo()
        {
            return (IlCode != null) && (ProgramStep != null) && (AccumlatorStepList != null) && (DebugLocationInfoList != null);
        }
	}
}
