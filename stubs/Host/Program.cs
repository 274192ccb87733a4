// A stand-in for the Silverlight browser plug-in: each line of standard input names a button to click; the page is printed after each.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            Plugin plugin = new Plugin();
            Console.Write(plugin.Screen());
            string name;
            while ((name = Console.ReadLine()) != null)
            {
                name = name.Trim();
                if (!plugin.Click(name))
                {
                    Console.WriteLine(name + " is not a visible button");
                    continue;
                }
                Console.Write(plugin.Screen());
            }
            plugin.App.RaiseExit();
            return 0;
        }
    }
}
