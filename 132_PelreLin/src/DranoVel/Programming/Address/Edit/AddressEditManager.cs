/*
 * Owns one AddressEditCollection per editable address area and is the entry point for setting them
 * up, loading and saving their values, and passing on change notifications. The constructor
 * creates the collections. Values are then loaded from a ".adedt" file, an XML element or legacy
 * data into each collection's lights, and SetUpAddressEditInCollectionList builds the edits from
 * those lights, so loading has to come first. SetUndoActionManager reaches only edits and so
 * matters only after setup. Every collection added to the list is wired to forward
 * ProjectModified, which this class raises again with the original sender.
 */
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    public class AddressEditManager : IDisposable
    {
        protected AddressManager                                addressManager;
        protected ObservableCollection<AddressEditCollection>   addressEditCollectionList = new ObservableCollection<AddressEditCollection>();
        public ObservableCollection<AddressEditCollection> AddressEditCollectionList { get { return addressEditCollectionList; } }
        /// <summary>
        /// Set true only by the constructor when an "FR" area exists.
        /// </summary>
        public bool EnableInternalRegister;

        /// <summary>
        /// 專案更動過的時候引發此事件
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// 主要用於SetUpAddressEdit與Project實體內Comment實體註冊Edit實體實例化事件用
        /// <para>當編輯區呈現的方式為一個區塊(<see cref="AddressInfo.EachTypeHasEditViewDictionary"/>)時被實例化最大區域F集合實體<see cref="AddressEditCollection"/></para>
        /// </summary>
        /// <param name="addressManager"></param>
        public AddressEditManager(AddressManager addressManager)
        {
            this.addressManager = addressManager;
            // Subscribed before any collection is added, so each one added below gets its
            // ProjectModified handler.
            addressEditCollectionList.CollectionChanged += this.AddressEditCollectionList_CollectionChanged;
            foreach (AddressInfo addressInfo in addressManager.AddressInfoList)
            {
                // "FR" is kept out of this loop and added separately below, after all other areas.
                if (addressInfo.EditAvailable && addressInfo.Location != "FR")
                {
                    AddressEditCollection addressEditCollection = new AddressEditCollection(addressManager, addressInfo);
                    addressEditCollectionList.Add(addressEditCollection);
                }
            }

            //Working like ModbusServerRegister
            AddressInfo frAdderssInfo = addressManager.AddressInfoList.FirstOrDefault(x => x.Location == "FR");
            if (frAdderssInfo != null)
            {
                EnableInternalRegister = true;
                // The first "FR" area is added whether or not its EditAvailable is set.
                addressEditCollectionList.Add(new AddressEditCollection(addressManager, frAdderssInfo));
            }
        }

        /// <summary>
        /// Only Add and Remove actions change subscriptions.
        /// </summary>
        private void AddressEditCollectionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AddressEditCollection newItem in e.NewItems)
                {
                    newItem.ProjectModified += this.AddressEditModified;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AddressEditCollection oldItem in e.OldItems)
                {
                    oldItem.ProjectModified -= this.AddressEditModified;
                }
            }
        }

        private void AddressEditModified(object sender, ProjectModifiedEventArgs e)
        {
            this.ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// The path is given without extension and ".adedt" is appended; the root AddressEdit
        /// element holds one AddressEditCollection element per collection.
        /// </summary>
        public void SaveCommentToXML(string fullPath)
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            XElement source = new XElement("AddressEdit");
            foreach (AddressEditCollection item in addressEditCollectionList)
            {
                item.AppendXml(source);
            }
            doc.Add(source);
            doc.Save(fullPath + ".adedt");
        }

        /// <summary>
        /// Same tree as SaveCommentToXML, without the document and declaration, for embedding in a
        /// larger document.
        /// </summary>
        public XElement GetXml()
        {
            XElement result = new XElement("AddressEdit");
            foreach (AddressEditCollection item in addressEditCollectionList)
            {
                item.AppendXml(result);
            }
            return result;
        }

        public void SetUndoActionManager(UndoableActionManager undoActionManager)
        {
            foreach (AddressEditCollection addressEditCollection in this.addressEditCollectionList)
            {
                addressEditCollection.SetUndoActionManager(undoActionManager);
            }
        }

        public void SetUpAddressEditInCollectionList()
        {
            foreach (AddressEditCollection addressEditCollection in addressEditCollectionList)
            {
                addressEditCollection.SetUpEditCollection();
            }
        }

        /// <summary>
        /// A missing file is not an error and leaves values untouched; read or parse failures are
        /// written to the console, reported to the project exception manager, and also leave values
        /// untouched.
        /// </summary>
        public void LoadEditFile(string fullPath)
        {
            XDocument EditXml = null;
            string EditFullPath = fullPath + ".adedt";
            try
            {
                if (File.Exists(EditFullPath))
                {
                    EditXml = XDocument.Load(EditFullPath);
                }
                else
                {
                    return;
                }
            }
            catch (Exception cmtExp)
            {
                Console.WriteLine(cmtExp.Message);
                UIFrameworkManager.GetManager<IProjectExceptionManager>().AddException(nameof(LoadEditFile), cmtExp, false);
                return;
            }
            LoadXDocumentToCmtManager(EditXml);
        }

        private void LoadXDocumentToCmtManager(XDocument doc)
        {
            if (doc == null)
            {
                Console.WriteLine("null xml");
                return;
            }

            // Each AddressEditCollection element, at any depth, is matched by its Location to the
            // AddressInfo instance of an existing collection; elements that match none are
            // skipped, and one without a Location attribute throws.
            var src = doc.Descendants("AddressEditCollection");
            foreach (XElement xml in src)
            {
                AddressInfo tempInfo;
                addressManager.TryGetAddressInfo(xml.Attribute("Location").Value, out tempInfo);
                AddressEditCollection cmtSingle = addressEditCollectionList.FirstOrDefault(x => x.AddressInfo == tempInfo);
                if (cmtSingle != null)
                {
                    cmtSingle.ParseXml(xml);
                }
            }
        }

        /// <summary>
        /// Same matching as loading a file, for an element taken from a larger document, such as
        /// one built by GetXml.
        /// </summary>
        public void LoadXml(XElement xml)
        {
            var src = xml.Descendants("AddressEditCollection");
            foreach (XElement item in src)
            {
                AddressInfo tempInfo;
                addressManager.TryGetAddressInfo(item.Attribute("Location").Value, out tempInfo);
                AddressEditCollection cmt = addressEditCollectionList.FirstOrDefault(p => p.AddressInfo == tempInfo);
                if (cmt != null)
                {
                    cmt.ParseXml(item);
                }
            }
        }

        /// <summary>
        /// Legacy loaders do nothing here; derived classes can override them and use LoadOldData
        /// and ParsingToStrArray.
        /// </summary>
        public virtual void LoadIspDvb(string oldFullPath) { }

        public virtual void LoadIspWft(string oldFullPath) { }

        public virtual void LoadIspDvL(string oldFullPath) { }

        /// <summary>
        /// 使用指定的位址字典來將是為位址字典的內容覆蓋至<see cref="AddressEditCollectionList"/>
        /// </summary>
        protected void LoadOldData(Dictionary<string, string[]> addressDictionary)
        {
            // Each key is a location and each array is indexed by address number; only indices
            // inside the area's ranges and below the array length are copied into the lights.
            // Example: ranges 0–15 with a ten-element array fill numbers 0–9 and leave 10–15 as
            // they were.
            foreach (KeyValuePair<string, string[]> item in addressDictionary)
            {
                AddressInfo tempInfo;
                addressManager.TryGetAddressInfo(item.Key, out tempInfo);
                AddressEditCollection addressEditCollection = addressEditCollectionList.FirstOrDefault(x => x.AddressInfo == tempInfo);
                if (addressEditCollection != null)
                {
                    for (int rangeIndext = 0; rangeIndext < tempInfo.GetRangeCollection.Count; rangeIndext++)
                    {
                        for (int addrsIndex = tempInfo.GetRangeCollection[rangeIndext].LowerBound; addrsIndex <= tempInfo.GetRangeCollection[rangeIndext].UpperBound; addrsIndex++)
                        {
                            if (item.Value.Count() > addrsIndex)
                            { addressEditCollection.AddressEditLightCollection[addrsIndex].ActualValue = item.Value[addrsIndex]; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads size signed values starting at index, 2 bytes each for type 16 or 4 for type 32,
        /// in the platform's byte order, and advances index past them. Example: size 3, type 16 and
        /// index 10 read bytes 10–15 and leave index at 16. Any other type returns size null
        /// entries and leaves index unchanged.
        /// </summary>
        protected string[] ParsingToStrArray(Byte[] file, int size, int type, ref int index)
        {
            string[] counts = new string[size];
            int j = 0;
            if (type == 16)
            {
                for (int i = 0; i < size; i++)
                {
                    string data = BitConverter.ToInt16(file, index).ToString();
                    index += 2;
                    counts[j] = data;
                    j++;
                }//for
            }//if
            else if (type == 32)
            {
                for (int i = 0; i < size; i++)
                {
                    string data = BitConverter.ToInt32(file, index).ToString();
                    index += 4;
                    counts[j] = data;
                    j++;
                }//for
            }//else
            return counts;
        }

        #region IDisposable Support
        private bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes each collection, which in turn disposes its rows and edits; the finalizer path
        /// only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                foreach (AddressEditCollection addressEditCollection in this.AddressEditCollectionList)
                {
                    addressEditCollection.Dispose();
                }
            }
            disposed = true;
        }
        ~AddressEditManager()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
