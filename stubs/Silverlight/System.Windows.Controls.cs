// A stand-in for the Silverlight runtime's controls: only the members that psweeper's code and XAML use. It renders nothing.
using System;
using System.Collections.Generic;
using System.Windows;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> Items => Content is UIElement element ? new[] { element } : Array.Empty<UIElement>();
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// Children is a plain list here, so an element can be added twice or under two parents,
        /// where Silverlight throws.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Items => Children;
    }

    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element)
        {
            return element.Left;
        }

        public static double GetTop(UIElement element)
        {
            return element.Top;
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    // A modal window over the page; setting DialogResult closes it, as in Silverlight.
    public class ChildWindow : ContentControl
    {
        internal static readonly List<ChildWindow> Open = new List<ChildWindow>();

        bool? dialogResult;

        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Open.Remove(this);
            }
        }

        public void Show()
        {
            Open.Add(this);
        }
    }
}
