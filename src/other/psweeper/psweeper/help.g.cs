// What Silverlight's build generates from help.xaml's x:Class.
using System;
using System.Windows;

namespace psweeper
{
    public partial class help
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/psweeper;component/help.xaml", UriKind.Relative));
        }
    }
}
