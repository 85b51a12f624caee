using System;
using PelreLin.DranoVel.Security.Cryption;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP
    {

        /// <summary>
        /// Loads what SaveMotionConfiguration wrote: the position plan table from the encrypted
        /// ".dpnt" file. A file that does not decrypt is recorded as a project exception.
        /// </summary>
        protected virtual void LoadMotionConfiguration(string fullPath)
        {
            string filePath = fullPath + @".dpnt";
            if (!System.IO.File.Exists(filePath))
                return;
            var doc = CryptionService.DecryptXml(filePath);
            if (doc == null)
            {
                Caliburn.Micro.IoC.Get<PelreLin.DIAStudio.Interface.IProjectExceptionManager>().AddException("PositionPlanTable", new Exception("PositionPlanTable file error"));
                return;
            }
            this.positionPlanTableFunction.PositionPlanTableManager.LoadFile(doc);
        }
    }
}
