/*
 * Keeps a vertical stack of warning rows with no duplicates and resizes itself after every change.
 * AddWarningMessage and RemoveWarningMessage look rows up by their Message text, change Items, and
 * call Alignment. Alignment re-stacks the rows top to bottom at X = 0 and sets the container to
 * the widest row and their summed height. With no rows left, the container goes back to its
 * default 100×25.
 */
using System.Linq;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_WarningMessageScope : DiagramContainer, ISkinChangeable
    {
        private static readonly int HEIGHT = 25;
        private static readonly int WIDTH = 100;

        public DiagramContainer_WarningMessageScope()
        {
            Initial();
            Init();
        }

        public string Message { get; private set; }

        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// Exact string comparison, so text differing only in case or whitespace is added as a
        /// separate row. A repeated message does nothing and causes no re-layout.
        /// </summary>
        public void AddWarningMessage(string message)
        {
            var isMessageContains =
                Items.OfType<DiagramContainer_WarningMessage>()
                    .Any(x => x.Message.Equals(message));

            if (!isMessageContains)
            {
                var diagramContainer_WarningMessage = new DiagramContainer_WarningMessage(message);

                Items.Add(diagramContainer_WarningMessage);

                Alignment();
            }
        }

        /// <summary>
        /// Removes only the first row with this exact text; unknown text is ignored without
        /// re-layout.
        /// </summary>
        public void RemoveWarningMessage(string message)
        {
            var isMessageContains =
                Items.OfType<DiagramContainer_WarningMessage>()
                    .Any(x => x.Message.Equals(message));

            if (isMessageContains)
            {
                var diagramContainer_WarningMessage =
                    Items.OfType<DiagramContainer_WarningMessage>()
                        .FirstOrDefault(x => x.Message.Equals(message));

                Items.Remove(diagramContainer_WarningMessage);

                Alignment();
            }
        }

        /// <summary>
        /// Each row sits just below the previous one. E.g. rows 25px, 25px and 30px high land at Y
        /// = 0, 25 and 50, giving a container height of 80.
        /// </summary>
        private void Alignment()
        {
            var containers = Items.OfType<DiagramContainer_WarningMessage>().ToList();

            var sumOfHeight = 0f;
            for (var i = 0; i < containers.Count(); i++)
            {
                if (i == 0)
                {
                    containers[i].X = 0;
                    containers[i].Y = 0;
                }
                else
                {
                    containers[i].X = 0;
                    containers[i].Y = containers[i - 1].Y +
                                      containers[i - 1].Height;
                }

                sumOfHeight += containers[i].Height;
            }

            // An empty list would make Max throw, so the default size is used instead.
            if (containers.Count() == 0)
            {
                Width = WIDTH;
                Height = HEIGHT;
            }
            else
            {
                Width = containers.Max(x => x.Width);
                Height = sumOfHeight;
            }
        }

        private void Init()
        {
        }

        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(0);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = false;
            ItemsCanMove = false;
            Appearance.BorderSize = 0;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            ClipItemsToBounds = false;
        }
    }
}
