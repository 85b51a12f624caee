/*
 * Carries a drag-and-drop payload as named objects in a string-keyed dictionary created by the
 * constructor; Add throws on a repeated name, as Dictionary.Add does.
 */
using System.Collections.Generic;


namespace PelreLin.DranoVel.Core.DragDrop
{
    public class DragDropObject
    {
        public DragDropObject()
        {
            this.Data = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Data { get; private set; }

        public void Add(string stringObj, object obj)
        {
            this.Data.Add(stringObj, obj);
        }
    }
}
