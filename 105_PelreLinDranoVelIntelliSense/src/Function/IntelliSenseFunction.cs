/*
 * Bundles a project's global variable, POU and DUT managers and a LibraryFunction with two trie
 * managers built from the global variables and the POUs. Disposing it disposes those two tries.
 */
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using System;

namespace PelreLin.DranoVel.IntelliSense.Function
{
    public class IntelliSenseFunction : ICanShowFbMember, IDisposable
    {
        #region - ICanShowFbMember -

        public bool CanShowFbMember { get; set; } = false;

        #endregion - ICanShowFbMember -

        #region - Property -

        public ProgrammingProject ProgrammingProject { get; private set; }

        public GlobalTrieManager GlobalTrieManager { get; private set; }

        public PouTrieManager PouTrieManager { get; private set; }

        public GlobalVarManager GlobalVarManager { get; private set; }

        public PouManager PouManager { get; private set; }

        public DutManager DutManager { get; private set; }

        public LibraryFunction LibraryFunction { get; private set; }

        #endregion - Property -

        /// <summary>
        /// Both trie managers are built right away from the managers passed in, while DutManager
        /// and LibraryFunction are only stored. Whatever GlobalTrieManager and PouTrieManager do
        /// with a null manager applies here too.
        /// </summary>
        public IntelliSenseFunction(GlobalVarManager globalVarManager, PouManager pouManager, DutManager dutManager, LibraryFunction libraryFunction)
        {
            GlobalVarManager = globalVarManager;

            PouManager = pouManager;

            DutManager = dutManager;

            LibraryFunction = libraryFunction;


            // 建構GlobalTrie
            GlobalTrieManager = new GlobalTrieManager(globalVarManager);

            // 建構PouTrie
            PouTrieManager = new PouTrieManager(pouManager);
        }

        /// <summary>
        /// A null project passes null for all three managers. ProgrammingProject is set only by
        /// this overload, after the chained constructor has run, and stays null with the other one.
        /// </summary>
        public IntelliSenseFunction(ProgrammingProject project, LibraryFunction libraryFunction) : this(project?.GlobalVarManager, project?.PouManager, project?.DutManager, libraryFunction)
        {
            ProgrammingProject = project;
        }


        /// <summary>
        /// Disposes only the tries created here. The managers and LibraryFunction passed in are
        /// left to their owner.
        /// </summary>
        public void Dispose()
        {
            GlobalTrieManager?.Dispose();

            PouTrieManager?.Dispose();
        }
    }
}
