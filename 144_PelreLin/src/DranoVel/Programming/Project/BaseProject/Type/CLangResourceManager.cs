/*
 * Keeps the project's C source and header resources in an observable list that is mirrored both
 * ways with the pou manager's C resource list. Adding to or removing from either list fires a
 * handler that applies the same change to the other, and the name and existence checks in each
 * handler stop the echo from repeating. Pous added here whose names the pou manager does not
 * report as existing get their ProjectModified forwarded through this manager. Each batch that
 * changes the pou manager's list raises one ProjectModified. Lookup, open-editor requests, XML
 * output and file export all read the local list.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Project.Extension;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseProject.Type
{
    public class CLangResourceManager : ILatestDirectory, IDisposable
    {
        private PouManager pouManager;

        public string FileDialogFilterFormat
        {
            get
            {
                // Three filter pairs in file dialog "description|pattern" form: .c only, .h only,
                // and both together.
                return "C source files (*.c)|*.c|C header files(*.h)|*.h|C source or header files (*.c,*.h)|*.c;*.h";
            }
        }
        private ObservableCollection<POU> cResourceList = new ObservableCollection<POU>();
        /// <summary>
        /// Source  Code
        /// </summary>
        public string CSourceCodeMap { get; set; } = string.Empty;
        public bool CSourceCodeLocked { get; set; }
        public int CDataExchangeStartNumber { get; set; }
        public string LatestFileName { get; set; } = string.Empty;
        /// <summary>
        /// Everything before the last backslash of LatestFileName, so a name like "proj\main.c"
        /// gives "proj". A name with no backslash gives an empty string.
        /// </summary>
        public string LatestDirectory
        {
            get
            {
                if (LatestFileName.Contains("\\"))
                {
                    int lastIndex = LatestFileName.LastIndexOf("\\");
                    return LatestFileName.Remove(lastIndex);
                }
                return string.Empty;
            }
        }

        public ObservableCollection<POU> CResourceList => cResourceList;

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Subscriptions start here and stay until Dispose. When the pou manager is null, only the
        /// local list is watched.
        /// </summary>
        public CLangResourceManager(PouManager pouManager)
        {
            this.pouManager = pouManager;
            AttachEvents();
        }

        public bool IsCResourceExist(string name)
        {
            POU pou;
            if (TryGetCResourceByName(name, out pou))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the first pou whose name matches under EqualsIgnoreCase; resource is left null
        /// when none does.
        /// </summary>
        public bool TryGetCResourceByName(string name, out POU resource)
        {
            foreach (POU pou in cResourceList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    resource = pou;
                    return true;
                }
            }
            resource = null;
            return false;
        }

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Each pou writes into one shared POUs element, which is always added to source, even when
        /// it is empty because there are no resources.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            XElement POUsElement = new XElement(PLCopenXMLTag.POUs);
            foreach (POU cpou in cResourceList)
            {
                cpou.AppendCompileXml(POUsElement);
            }
            source.Add(POUsElement);
        }

        public void AppendXml(XElement source)
        {
            XElement POUsElement = new XElement(PLCopenXMLTag.POUs);
            foreach(POU pou in cResourceList)
            {
                pou.AppendXml(POUsElement);
            }
            source.Add(POUsElement);
        }


        public event Action<POU> OpenProgramEditorEvent;

        /// <summary>
        /// Only to check the object is C resource, like .c or .h
        /// </summary>
        public bool IsValideObjectName(string name)
        {
            // A plain suffix test: "main.c" passes, while "main.C" and "main.cpp" do not.
            return name.EndsWith(".c") || name.EndsWith(".h");
        }
        public bool CheckIsNameDuplicated(string name)
        {
            ObservableCollection<POU> tempResourceList = (this.cResourceList);
            return tempResourceList?.Any<POU>(x => x.Name.EqualsIgnoreCase(name)) ?? false;
        }

        /// <summary>
        /// Returns false, with filePathList null, when the folder cannot be made ready or there are
        /// no resources. Otherwise each pou is written to a path built from the folder and its
        /// name, and those paths are returned in list order.
        /// </summary>
        public bool ExportFiles(string folder, out IEnumerable<string> filePathList)
        {

            filePathList = null;

            if (PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(folder) == false)
                return false;

            ObservableCollection<POU> tempResourceList = (this.cResourceList);
            if (tempResourceList?.Any() == true)
            {
                string name;
                string filePath;
                List<string> resultList = new List<string>();
                foreach (POU pou in tempResourceList)
                {
                    name = pou.Name;
                    filePath = System.IO.Path.Combine(folder, name);
                    pou.ExportToCFile(filePath);

                    resultList.Add(filePath);
                }
                filePathList = resultList;
                return true;
            }

            return false;
        }

        private void AttachEvents()
        {
            this.cResourceList.CollectionChanged += CResourceList_CollectionChanged;
            if (pouManager?.GetCResourcePouList() != null)
                pouManager.GetCResourcePouList().CollectionChanged += PouManager_CollectionChanged;

        }

        /// <summary>
        /// Detaching works only if GetCResourcePouList returns the same collection it returned when
        /// AttachEvents ran.
        /// </summary>
        private void DetachEvents()
        {
            this.cResourceList.CollectionChanged -= CResourceList_CollectionChanged;
            if (pouManager?.GetCResourcePouList() != null)
                pouManager.GetCResourcePouList().CollectionChanged -= PouManager_CollectionChanged;
        }


        public bool TryOpenProgramEditor(string pouName)
        {
            POU pou;
            // This returns true once the editor event is raised.
            if (TryGetCResourceByName(pouName, out pou))
            {
                OpenProgramEditorEvent?.Invoke(pou);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Add and Remove are mirrored; other actions, such as Reset, change nothing here.
        /// </summary>
        private void PouManager_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                POU tempPou;
                foreach (POU pou in e.NewItems)
                {
                    // The name check keeps an item that this manager just pushed into the pou
                    // manager's list from being added back to the local list.
                    if (!TryGetCResourceByName(pou.Name, out tempPou))
                    {
                        this.cResourceList?.Add(pou);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // OldItems is copied to a list before the removals, each of which fires
                // CResourceList_CollectionChanged.
                List<POU> pous = e.OldItems.Cast<POU>().ToList();
                foreach (POU pou in pous)
                {
                    this.cResourceList?.Remove(pou);
                }
            }
        }
        private void CResourceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool updateMark  =false;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU pou in e.NewItems)
                {
                    // A pou whose name the pou manager already reports gets neither forwarding nor
                    // a push. This ends the echo when the add started in the pou manager's list
                    // and that list reports the name.
                    if (pouManager?.IsPouExist(pou.Name) == false)
                    {
                        pou.ProjectModified += ProjectModifiedEventHandler;
                        pouManager?.GetCResourcePouList()?.Add(pou);
                        updateMark = true;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU pou in e.OldItems)
                {
                    if (pouManager?.IsPouExist(pou.Name) == true)
                    {
                        pou.ProjectModified -= ProjectModifiedEventHandler;
                        pouManager?.GetCResourcePouList()?.Remove(pou);
                        updateMark = true;
                    }
                }
            }
            // One event per change batch, no matter how many pous were pushed or pulled.
            if (updateMark)
                ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }
        public void Dispose()
        {
            DetachEvents();
        }
    }
}
