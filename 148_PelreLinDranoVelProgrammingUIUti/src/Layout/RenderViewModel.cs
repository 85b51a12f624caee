/*
 * View model for one rendered region on the diagram canvas, holding its name, identifier, size,
 * displayed content and selection state. Width and height live in plain fields that Size combines,
 * and SetSize writes them directly and raises change notifications for both. ItemType always
 * reports OtherRegionView. Dispose only drops the reference to the rendered UIElement.
 */
using System;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public class RenderViewModel : ViewModelBase, IDisposable
    {
        string name;
        UIElement renderObject;
        double uiWidth;
        double uiHeight;

        public RenderViewModel(string name, double x, double y, double width, double height)
        {
            this.Name = name;
            this.ID = Guid.NewGuid();
            this.SetPosition(x, y);
            this.SetSize(width, height);
        }

        public void Dispose()
        {
            // Only the reference is cleared; the element itself is not disposed or detached here.
            this.renderObject = null;
        }
        
        public virtual Guid ID { get; protected set; } = Guid.NewGuid();

        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value, "Name");
            }
        }

        public virtual UIElement RenderObject
        {
            get
            {
                return this.renderObject;
            }
            set
            {
                // Assigning the same element does nothing, and no change notification is raised in
                // either case.
                if (value != this.renderObject)
                {
                    this.renderObject = value;
                }
            }
        }

        public virtual Object Content
        {
            get
            {
                // Stored through the base class's expression-based GetProperty and SetProperty
                // overloads rather than a backing field, the same as IsSelectItem.
                return GetProperty(() => this.Content);
            }
            set
            {
                SetProperty(() => this.Content, value);
            }
        }
        
        public virtual double UIWidth
        {
            get
            {
                return uiWidth;
            }
            set
            {
                SetProperty(ref uiWidth, value, "UIWidth");
            }
        }

        public virtual double UIHeight
        {
            get
            {
                return uiHeight;
            }
            set
            {
                SetProperty(ref uiHeight, value, "UIHeight");
            }
        }

        /// <summary>
        /// Starts at (20, 20), matching the default print margin where the diagram layout begins.
        /// </summary>
        Point position = new Point(20, 20);
        public virtual Point Position
        {
            get
            {
                return this.position;
            }
            set
            {
            }
        }

        public virtual Size Size
        {
            get
            {
                // Built from the current fields on every read, so it reflects SetSize even though
                // Size raises no notification of its own.
                return new Size(this.uiWidth, this.uiHeight);
            }
        }

        public virtual string UIItemName
        {
            get
            {
                return this.uiItemName;
            }
            set
            {
                SetProperty(ref this.uiItemName, value, "UIItemName");
            }
        }

        public virtual bool IsSelectItem
        {
            get
            {
                return GetProperty(() => IsSelectItem);
            }
            set
            {
                SetProperty(() => IsSelectItem, value);
            }
        }
        
        public virtual ItemType ItemType
        {
            get
            {
                return ItemType.OtherRegionView;
            }
        }
        string uiItemName;

        #region 方法

        public virtual void SetPosition(Point point, bool Raise = false)
        {
            // Position is raised only when Raise is true; the diagram layout passes true.
            this.SetPosition(point.X, point.Y);

            if (Raise == true)
            {
                RaisePropertyChanged("Position");
            }
        }

        public virtual void SetSize(double width, double height, bool Raise = false)
        {
            this.uiWidth = width;
            this.uiHeight = height;
            // Both notifications are raised on every call, even if the values are unchanged.
            RaisePropertyChanged("UIWidth");
            RaisePropertyChanged("UIHeight");
        }

        protected void SetPosition(double x, double y)
        {
            Point point = new Point(x, y);
            this.Position = point;
        }
        #endregion
    }
}
