/*
 * Keeps an ordered list of SFC objects that form one column, and tracks the object most recently
 * added or inserted through its methods. After an insert, that object can differ from the list's
 * final element. The column is itself an SFC object with one incoming connection point.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseProject
{
    public class ColumnData : BaseGraphObject, ISFCObject
    {
        private List<ISFCObject> content = new List<ISFCObject>();
        private ConnectionPointIn connectionIn;
        /// <summary>
        /// Set by every add or insert method and cleared only by ClearColumnData. After
        /// InsertColumnData(0, x) it is x, even though x is now first in the list.
        /// </summary>
        private ISFCObject lastItem;

        public ISFCObject LastItem
        {
            get
            {
                return this.lastItem;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it bypass lastItem.
        /// </summary>
        public List<ISFCObject> GetColumnData()
        {
            return this.content;
        }

        public void AddColumnData(ISFCObject obj)
        {
            this.content.Add(obj);
            this.lastItem = obj;
        }

        public void AddColumnDataRange(IEnumerable<ISFCObject> obj)
        {
            this.content.AddRange(obj);
            // An empty range makes Last throw InvalidOperationException. The list is unchanged in
            // that case, but the call still fails.
            this.lastItem = obj.Last<ISFCObject>();
        }

        public void InsertColumnData(int index,ISFCObject obj)
        {
            this.content.Insert(index,obj);
            this.lastItem = obj;
        }

        public void InsertColumnDataRange(int index, IEnumerable<ISFCObject> obj)
        {
            this.content.InsertRange(index, obj);
            this.lastItem = obj.Last<ISFCObject>();
        }

        public void ClearColumnData()
        {
            this.content.Clear();
            this.lastItem = null;
        }

        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return this.connectionIn;
            }
            set
            {
                this.SetProperty<ConnectionPointIn>(ref this.connectionIn, value, "ConnectionIn");
            }
        }
    }
}
