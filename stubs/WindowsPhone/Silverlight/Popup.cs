// Stand-in for the phone's Silverlight Popup: an open popup is listed so the host can show it and
// tap its buttons.
using System.Collections.Generic;

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        private static readonly List<Popup> _openPopups = new List<Popup>();
        private bool _isOpen;

        public UIElement Child { get; set; }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value;
                _openPopups.Remove(this);
                if (value)
                {
                    _openPopups.Add(this);
                }
            }
        }

        /// <summary>
        /// The popups open now, the last opened last.
        /// </summary>
        public static IList<Popup> OpenPopups
        {
            get { return _openPopups; }
        }
    }
}
