/*
 * Attaches a WPF adorner to a UI element and stores the sort direction it stands for; the
 * direction is fixed at construction and can only be read afterwards.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace Privevex.Noah.UI
{
    public class SortAdorner : Adorner
    {
        private static readonly Geometry _AscGeometry = Geometry.Parse("");

        private static readonly Geometry _DescGeometry = Geometry.Parse("");

        public ListSortDirection Direction
        {
            get;
            private set;
        }

        /// <summary>
        /// base(element) binds the adorner to the element it decorates, and dir becomes the
        /// Direction value for the adorner's whole lifetime.
        /// </summary>
        public SortAdorner(UIElement element, ListSortDirection dir)
            : base(element)
        {
            this.Direction = dir;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            {
                base.OnRender(drawingContext);
            }
        }
    }
}
