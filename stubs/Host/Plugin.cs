// A stand-in for the Silverlight browser plug-in: it starts the application, delivers clicks and timer ticks,
// routes what a handler throws to the application's UnhandledException, and prints the page as text. It reads only the element tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Host
{
    public class Plugin
    {
        public readonly Application App;

        public Plugin()
        {
            App = new psweeper.App();
            App.RaiseStartup();
            Run(((FrameworkElement)App.RootVisual).RaiseLoaded);
            Pump();
        }

        // The open ChildWindow, which is modal, or null.
        public ChildWindow Window => ChildWindow.Open.LastOrDefault();

        public void Pump()
        {
            Run(Deployment.Current.Dispatcher.Pump);
        }

        // Clicks the visible button of that name; false when there is none.
        public bool Click(string name)
        {
            FrameworkElement scope = Window ?? (FrameworkElement)App.RootVisual;
            Button button = scope.FindName(name) as Button;
            if (button == null || button.Visibility != Visibility.Visible)
                return false;
            Pump();
            Run(button.RaiseClick);
            Pump();
            return true;
        }

        void Run(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
                App.RaiseUnhandledException(e);
                if (!e.Handled)
                    throw;
            }
        }

        // The root's Canvas on a grid of characters (column = Left / 10, line = Top / 30), then the open window a line an element.
        public string Screen()
        {
            List<StringBuilder> lines = new List<StringBuilder>();
            foreach (UIElement element in ((Canvas)((ContentControl)App.RootVisual).Content).Children)
            {
                if (element.Visibility != Visibility.Visible)
                    continue;
                int line = (int)(Canvas.GetTop(element) / 30);
                int column = (int)(Canvas.GetLeft(element) / 10);
                while (lines.Count <= line)
                    lines.Add(new StringBuilder());
                string text = Text(element);
                lines[line].Append(' ', Math.Max(0, column + text.Length - lines[line].Length));
                lines[line].Remove(column, text.Length).Insert(column, text);
            }
            StringBuilder screen = new StringBuilder();
            foreach (StringBuilder line in lines)
                screen.AppendLine(line.ToString().TrimEnd());
            if (Window != null)
            {
                screen.AppendLine("-- " + Window.GetType().Name + " --");
                Write(Window, screen);
            }
            return screen.ToString();
        }

        static void Write(FrameworkElement parent, StringBuilder screen)
        {
            foreach (FrameworkElement element in parent.Items)
            {
                if (element.Visibility != Visibility.Visible)
                    continue;
                if (Text(element) != "")
                    screen.AppendLine(Text(element));
                Write(element, screen);
            }
        }

        static string Text(UIElement element)
        {
            if (element is TextBlock block)
                return block.Text;
            if (element is Button button)
                return "[" + (button.Content + "").PadRight(1) + "]";
            return "";
        }
    }
}
