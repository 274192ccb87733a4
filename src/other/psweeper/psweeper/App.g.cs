// What Silverlight's build generates from App.xaml's x:Class.
using System;
using System.Windows;

namespace psweeper
{
    public partial class App
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/psweeper;component/App.xaml", UriKind.Relative));
        }
    }
}
