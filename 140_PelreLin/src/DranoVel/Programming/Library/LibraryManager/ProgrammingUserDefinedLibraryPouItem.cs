/*
 * Shows a POU from a user-defined library as a leaf in the library tree. Its label includes the
 * POU type, renames write to the POU, and the POU is disposed along with the node.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingUserDefinedLibraryPouItem : PLCLibraryItem
    {
        /// <summary>
        /// Makes disposal run once, so the POU is disposed and base cleanup runs only on the first
        /// call.
        /// </summary>
        private bool _isDisposed;
        private POU pou;
        public ProgrammingUserDefinedLibraryPouItem(POU pou)
        {
            this.pou = pou;
            this.SetDisplayName(pou.Name);
        }
        public POU Pou
        {
            get { return pou; }
        }
        /// <summary>
        //rename在tree上，更新pou名稱
        /// </summary>
        public override string EditName
        {
            get { return pou.Name; }
            set { 
                pou.Name = value;
                SetDisplayName(this.EditName);
            }
        }
        private void SetDisplayName(string name)
        {
            this.DisplayName = name + " (" + pou.PouType.ToString() + ")";
        }

        protected override void OnDispose()
        {
            if(_isDisposed == true)
            {
                return;
            }
            pou.Dispose();
            // After disposal Pou returns null, so the item must not be renamed or redisplayed.
            pou = null;
            _isDisposed = true;
            base.OnDispose();
        }
    }
}
