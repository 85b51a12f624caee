namespace Obledex.GraphicEngine.CFC.GeneralHandler
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Windows.Forms;

    /// <summary>
    /// Class ClipboardInvoker.
    /// </summary>
    public class ClipboardInvoker
    {
        /// <summary>
        /// Gets or sets the get data object evt.
        /// </summary>
        /// <value>The get data object evt.</value>
        public Func<IDataObject> GetDataObjectEvt { get; set; }

        /// <summary>
        /// Gets or sets the contains text evt.
        /// </summary>
        /// <value>The contains text evt.</value>
        public Func<bool> ContainsTextEvt { get; set; }

        /// <summary>
        /// Gets or sets the set data evt.
        /// </summary>
        /// <value>The set data evt.</value>
        public Action<string, object> SetDataEvt { get; set; }

        /// <summary>
        /// Gets the data object.
        /// </summary>
        /// <returns>IDataObject.</returns>
        [HandleProcessCorruptedStateExceptions]
        internal IDataObject GetDataObject()
        {
            // Null is returned when no data object is available or the call throws.
            IDataObject obj = null;
            try
            {
                // A set delegate replaces the system clipboard entirely.
                if (GetDataObjectEvt != null)
                {
                    obj = GetDataObjectEvt();
                }
                else
                {
                    obj = Clipboard.GetDataObject();
                }
            }
            catch (Exception)
            {
            }
            return obj;
        }

        /// <summary>
        /// Determines whether this instance contains text.
        /// </summary>
        /// <returns><c>true</c> if this instance contains text; otherwise, <c>false</c>.</returns>
        [HandleProcessCorruptedStateExceptions]
        internal bool ContainsText()
        {
            // False is returned when the call throws, so callers cannot tell a failure from no
            // text.
            bool result = false;
            try
            {
                if (ContainsTextEvt != null)
                {
                    return ContainsTextEvt();
                }

                return Clipboard.ContainsText();
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        [HandleProcessCorruptedStateExceptions]
        internal void SetData(string format, object data)
        {
            // Failures are swallowed, so a failed copy leaves no trace for the caller.
            try
            {
                if (SetDataEvt != null)
                {
                    SetDataEvt(format, data);
                }
                else
                {
                    Clipboard.SetData(format, data);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
