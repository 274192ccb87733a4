// What Silverlight's build generates from MainPage.xaml's x:Class and the x:Name fields that its code reads.
using System;
using System.Windows;
using System.Windows.Controls;

namespace psweeper
{
    public partial class MainPage
    {
        internal Canvas LayoutRoot;
        internal TextBlock txtmsg;
        internal TextBlock txttime;
        internal Button btnnew;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/psweeper;component/MainPage.xaml", UriKind.Relative));
            LayoutRoot = (Canvas)FindName("LayoutRoot");
            txtmsg = (TextBlock)FindName("txtmsg");
            txttime = (TextBlock)FindName("txttime");
            btnnew = (Button)FindName("btnnew");
        }
    }
}
