// A stand-in for the Silverlight runtime's bridge to the browser page: the page's error console is the host's standard error.
using System;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            // Prints the script to standard error; Silverlight runs it in the page.
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
