// A stand-in for the Silverlight runtime: only the members that psweeper's code and XAML use.
// No registry serves Silverlight, so this loads the pages' XAML and hooks their events as Silverlight does, and renders nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public UIElement RootVisual { get; set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }

        // Reads "/assembly;component/Page.xaml" from the assembly's embedded resources and builds it into the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString.TrimStart('/');
            int split = path.IndexOf(";component/");
            Assembly assembly = Assembly.Load(path.Substring(0, split));
            using (Stream stream = assembly.GetManifestResourceStream(path.Substring(split + ";component/".Length)))
            {
                Build(component, XElement.Load(stream), component);
            }
        }

        static void Build(object element, XElement xaml, object component)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                string name = attribute.Name.LocalName;
                PropertyInfo property = element.GetType().GetProperty(name);
                EventInfo handler = element.GetType().GetEvent(name);
                // Canvas.Left and Canvas.Top go into fields, and x:Name lands on Name through its
                // local name; other values are passed only as a string or a parsed enum, where
                // Silverlight's XAML parser converts values of any type.
                if (name == "Canvas.Left")
                    ((UIElement)element).Left = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                else if (name == "Canvas.Top")
                    ((UIElement)element).Top = double.Parse(attribute.Value, CultureInfo.InvariantCulture);
                else if (property != null && property.CanWrite)
                    property.SetValue(element, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value) : attribute.Value);
                else if (handler != null)
                    handler.AddEventHandler(element, component.GetType()
                        .GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .CreateDelegate(handler.EventHandlerType, component));
            }
            foreach (XElement child in xaml.Elements())
            {
                // Property elements such as Grid.RowDefinitions only size or paint.
                if (child.Name.LocalName.Contains('.'))
                    continue;
                string space = child.Name.NamespaceName.StartsWith("clr-namespace:")
                    ? child.Name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0]
                    : "System.Windows.Controls";
                // Types are looked up only in this stub's assembly, so an element whose type lives
                // elsewhere fails here, where Silverlight loads it from the assembly that the
                // namespace names.
                UIElement created = (UIElement)Activator.CreateInstance(typeof(Application).Assembly.GetType(space + "." + child.Name.LocalName));
                Build(created, child, component);
                if (element is Panel panel)
                    panel.Children.Add(created);
                else
                    ((ContentControl)element).Content = created;
            }
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        internal double Left;
        internal double Top;

        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        internal virtual IEnumerable<UIElement> Items => Array.Empty<UIElement>();

        // Finds a named element anywhere below this one.
        public object FindName(string name)
        {
            // Searches depth first through children and content and ignores the XAML namescopes
            // that Silverlight's FindName uses.
            foreach (FrameworkElement child in Items)
            {
                if (child.Name == name)
                    return child;
                object found = child.FindName(name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
