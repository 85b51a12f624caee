/*
 * Builds and owns the editable values for one address area described by an AddressInfo. The
 * constructor creates one AddressEditLight per address number from 0 to the upper bound of the
 * last range, plus a lookup by name; XML loading and saving work only on these lights.
 * SetUpEditCollection later creates one AddressEdit per light, seeded from the light's value,
 * chains each to the next and groups them into rows of ten for display. Light values reach edits
 * only at that step, so loading must come first, and SwitchEditBit, ResetValue and
 * SetUndoActionManager need the lists it creates. Edit changes flow back into lights and are
 * re-raised as ProjectModified.
 */
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    /// <summary>
    /// 會實例化一個<see cref="ObservableCollection{AddressEdit}"/>該集合狀態同步於<see cref="AddressEditRow"/>列表。
    /// 作為服務端點的集合實體，存放Edit並同步關連到<see cref="EditDataTemplateSelector"/>進行UI繪製。
    /// 而且實現去除該集合的時候，<see cref="AddressEdit"/>會同時被銷毀。
    /// </summary>
    public class AddressEditCollection : IXMLObject, IDisposable
    {
        private ObservableCollection<AddressEditRow>    addressEditRowCollection;
        private ObservableCollection<AddressEdit>       addressEditList;
        private ObservableCollection<AddressEditLight>  addressEditLightCollection;
        /// <summary>
        /// Built from the lights by SetUpEditLightDictionary and used by ParseEdit to find a light
        /// by its Name attribute.
        /// </summary>
        private Dictionary<string, AddressEditLight>    addressEditLightDictionary;

        private bool disposed;
        /// <summary>
        /// Constructor parameter
        /// </summary>
        public AddressManager AddressManager { get; private set; }
        public AddressInfo AddressInfo { get; private set; }
        /// <summary>
        /// 作為Comment Edit View內<see cref="EditDataTemplateSelector"/>的ItemSource使用
        /// </summary>
        public ObservableCollection<AddressEditRow> AddressEditRowCollection { get { return addressEditRowCollection; } }
        /// <summary>
        /// 最底層的<see cref="AddressEdit"/>集合
        /// </summary>
        public ObservableCollection<AddressEdit> AddressEditList { get { return addressEditList; } }
        public ObservableCollection<AddressEditLight> AddressEditLightCollection { get { return addressEditLightCollection; } }

        /// <summary>
        /// Required by <see cref="Programming.Address.Edit.AddressEditStatusAgent"/> to get Project modified notification
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public AddressEditCollection(AddressManager addressManager, AddressInfo addressInfo)
        {
            this.AddressManager = addressManager;
            this.AddressInfo = addressInfo;
            SetUpEditLightCollection();
            SetUpEditLightDictionary();
        }

        /// <summary>
        /// List index equals address number, because lights and edits both cover every number from
        /// 0 to the last upper bound, including numbers between ranges; the row step below relies
        /// on that when it indexes addressEditList[i + j].
        /// </summary>
        public void SetUpEditCollection()
        {
            addressEditList = new ObservableCollection<AddressEdit>();
            addressEditRowCollection = new ObservableCollection<AddressEditRow>();
            // Keep in mind: All AddressEditLight already instantiated refer to AddressInfo's Range ,set up AddressEdit in here and linking to AddressEditLight
            int lastRangeUpper = this.AddressInfo.GetRangeCollection.Last().UpperBound;
            for (int i = 0; i <= lastRangeUpper; i++)
            {
                // First create each edit object
                AddressEdit edit = new AddressEdit(initialContentOrNot: true)
                {
                    FieldName = "Column"+(i%10),
                    AddressName = addressEditLightCollection[i].AddressName,
                    AddressInfo = this.AddressInfo,
                    SizeUnit = this.AddressInfo.SizeUnit,
                    ActualValue = addressEditLightCollection[i].ActualValue,
                    AddressEditLight = addressEditLightCollection[i],
                };

                // Each new edit becomes NextEdit of the one before it, and that earlier edit
                // listens to its changes, so the chain runs through the whole list, across gaps
                // between ranges.
                if (addressEditList.Count > 0)
                {
                    addressEditList.Last().NextEdit = edit;
                    addressEditList.Last().NextEdit.PropertyChanged += addressEditList.Last().NextEditPropertyChanged;
                }
                // Second register editProject changed event
                edit.ProjectModified += AddressEditChanged;
                // Third add to AddressEditList
                addressEditList.Add(edit);
            }
            // Wrap up
            foreach (Range range in this.AddressInfo.GetRangeCollection)
            {
                // Special-register ranges of location "M" get edits but no rows, so they are not
                // shown in the grid.
                if (!range.IsSpecialRegister || this.AddressInfo.Location != "M")
                {
                    // Example: location X with ranges 0–15 and 100–107 gives 108 edits; range 0–15
                    // makes row X0 with X0–X9 and row X10 with X10–X15 plus four "Unused"
                    // placeholders, range 100–107 makes row X100 with eight edits and two
                    // placeholders, and X16–X99 appear in no row.
                    for (int i = range.LowerBound; i <= range.UpperBound; i += 10)
                    {
                        string RowName = this.AddressInfo.Location + i.ToString();
                        AddressEditRow Row = new AddressEditRow(this.AddressInfo);
                        Row.RowName = RowName;
                        for (int j = 0; j < 10; j++)
                        {
                            if (i + j > range.UpperBound)
                            {
                                // Placeholders fill slots past the range end; they are not in
                                // addressEditList, so they get no undo manager, no ProjectModified
                                // handler and no light.
                                Row.AddressEditList.Add(new AddressEdit(false)
                                {
                                    FieldName = "Column" + j.ToString()
                                });
                            }
                            else
                            {
                                addressEditList[i + j].BelongingRow = Row;
                                Row.AddressEditList.Add(addressEditList[i + j]);
                            }
                        }
                        addressEditRowCollection.Add(Row);
                    }//for
                }
            }
        }

        /// <summary>
        /// Names are Location followed by the decimal index, so each is unique and the dictionary
        /// built next can hold all of them.
        /// </summary>
        public void SetUpEditLightCollection()
        {
            addressEditLightCollection = new ObservableCollection<AddressEditLight>();
            int UpperBound = 0;
            UpperBound = this.AddressInfo.GetRangeCollection.Last().UpperBound;
            for (int i = 0; i <= UpperBound; i++)
            {
                string name = this.AddressInfo.Location + i.ToString();
                AddressEditLight Light = new AddressEditLight()
                {
                    AddressName = name,
                };
                addressEditLightCollection.Add(Light);
            }
        }

        public void SetUpEditLightDictionary()
        {
            addressEditLightDictionary = addressEditLightCollection.ToDictionary(p => p.AddressName, p => p);
        }

        /// <summary>
        /// Works through rows, so edits that sit in no row, such as special "M" ranges or numbers
        /// between ranges, keep their current display mode, while placeholders receive the new one.
        /// </summary>
        public void SwitchEditBit(EditDisplayBit bitSize)
        {
            foreach (AddressEditRow row in addressEditRowCollection)
            {
                row.SwitchEditBit(bitSize);
            }
        }
        public void ResetValue()
        {
            foreach (AddressEdit edit in AddressEditList)
            {
                edit.ResetValue();
            }
        }

        /// <summary>
        /// Only real edits in the flat list receive the manager, so this must run after
        /// SetUpEditCollection.
        /// </summary>
        public void SetUndoActionManager(UndoableActionManager undoActionManager)
        {
            foreach (AddressEdit edit in AddressEditList)
            {
                edit.UndoActionManager = undoActionManager;
            }
        }
        /// <summary>
        /// Re-raises with the original edit as sender and the args untouched, keeping the edit's
        /// call-stack entry.
        /// </summary>
        private void AddressEditChanged(object sender, ProjectModifiedEventArgs e)
        {
            this.ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Serializes lights, not edits: only names whose value is neither empty nor "0" are
        /// written, under a Location attribute that AddressEditManager uses to find this collection
        /// again when loading.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement element = new XElement("AddressEditCollection");
            element.Add(new XAttribute("Location", this.AddressInfo.Location));
            foreach (AddressEditLight edit in addressEditLightCollection)
            {
                if (!String.IsNullOrEmpty(edit.ActualValue) && edit.ActualValue != "0")
                {
                    XElement item = new XElement("Address");
                    item.Add(new XAttribute("Name", edit.AddressName));
                    item.Add(new XAttribute("EditValue", edit.ActualValue));
                    element.Add(item);
                }
            }
            source.Add(element);
        }
        public void ParseXml(XElement source)
        {
            foreach (var item in source.Elements("Address"))
            {
                ParseEdit(item);
            }
        }
        /// <summary>
        /// Names not in the dictionary are ignored; an Address element lacking Name or EditValue
        /// makes Attribute return null, and reading Value then throws. The value goes into the
        /// light only, so it reaches an edit only if SetUpEditCollection runs afterwards.
        /// </summary>
        private void ParseEdit(XElement item)
        {
            AddressEditLight temp = null;
            if (addressEditLightDictionary.TryGetValue(item.Attribute("Name").Value, out temp))
            {
                temp.ActualValue = item.Attribute("EditValue").Value;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Caution: Need manually instantiate <see cref="AddressEditManager"/> call <see cref="AddressEditManager.Dispose()"/>
        /// <see cref="AddressEditManager"/> 0102: 因為頭關連到不少需要被通知的實體，常見的有Row被勾勾，Range, <see cref="EditDataTemplateSelector"/>, <see cref="Programming.Address.Edit.AddressEditStatusAgent"/>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Rows are disposed first, which only empties them; the edits are then detached from
            // this collection and disposed from the flat list, and the lights are cleared in the
            // same step.
            if (this.disposed)
            { return; }
            if(disposing)
            {
                if(this.addressEditRowCollection != null)
                {
                    foreach (AddressEditRow addressEditRow in addressEditRowCollection)
                    {
                        addressEditRow.Dispose();
                    }
                    addressEditRowCollection.Clear();
                    addressEditRowCollection = null;
                }
                if (this.addressEditList != null)
                {
                    foreach (AddressEdit addressEdit in addressEditList)
                    {
                        addressEdit.ProjectModified -= this.AddressEditChanged;
                        addressEdit.Dispose();
                    }
                    addressEditLightCollection.Clear();
                    addressEditLightCollection = null;
                    addressEditList.Clear();
                    addressEditList = null;
                }
            }
            disposed = true;
        }

        ~AddressEditCollection()
        {
            this.Dispose(false);
        }
    }
}
