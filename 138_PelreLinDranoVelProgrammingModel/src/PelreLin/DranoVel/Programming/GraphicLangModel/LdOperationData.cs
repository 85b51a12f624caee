/*
 * Keeps the ladder networks currently held as cut or copied in a single shared object, created
 * lazily by Instance(). Instance() checks the volatile field, then checks again under the lock, so
 * concurrent first calls build only one object. DetachProject disposes every held network, empties
 * both lists and drops the shared object, so the next Instance() call starts with empty lists.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.GraphicLangModel
{
    public class LdOperationData : IDetachProject
    {
        private static volatile LdOperationData instance;
        private static object lockHelper = new object();

        public static LdOperationData Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new LdOperationData();
                    }
                }
            }

            return instance;
        }

        public void DetachProject()
        {
            foreach (var item in CopiedNetworks)
            {
                item.Dispose();
            }
            foreach (var item in CutNetworks)
            {
                item.Dispose();
            }
            CopiedNetworks.Clear();
            CutNetworks.Clear();
            instance = null;
        }

        public List<NetworkCanvasData> CutNetworks { get; set; } = new List<NetworkCanvasData>();
        public List<NetworkCanvasData> CopiedNetworks { get; set; } = new List<NetworkCanvasData>();
    }
}
