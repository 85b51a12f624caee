/*
 * Holds the objects of one recorded operation so that Clear can release them permanently.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class UndoRedo
    {
        /// <summary>
        /// Selects what Clear does; only network deletes and block deletes are handled.
        /// </summary>
        public OPERATION_TYPE operType;

        private List<Network> operObjs;

        private List<int> orig;

        private List<int> dest;

        private Network pOrigNk;

        private Network pDestNk;

        // Needed by some operations.
        public object pOperInfo;

        public UndoRedo()
        {
            operObjs = new List<Network>();
        }
        public void Clear()
        {
            // Networks are deleted from last to first and the list is then dropped. For a block
            // delete, the host and block come from pOperInfo, and nothing happens if pOperInfo is
            // not a BLOCKDELETEINFO.
            switch (operType)
            {
                case OPERATION_TYPE.OT_NETWORK_DELETE:
                case OPERATION_TYPE.OT_NETWORKS_DELETE:
                    for (int i = operObjs.Count - 1; i >= 0; --i)
                    {
                        operObjs[i].DeleteNetwork();
                    }
                    operObjs = null;
                    break;

                case OPERATION_TYPE.OT_DELETE_BLOCK:
                    BLOCKDELETEINFO pDelInfo = pOperInfo as BLOCKDELETEINFO;
                    if (pDelInfo != null)
                    {
                        pDelInfo.host.DeleteBlock(pDelInfo.block, BLOCK_DELETE_RANGE.DELETE_BOTH);
                    }
                    break;
            }
        }
    }
}
