/*
 * A dialog that closes itself by setting DialogResult: OK sets it to true and Cancel sets it to
 * false.
 */
using System.Windows;
using System.Windows.Controls;

namespace psweeper
{
    public partial class help : ChildWindow
    {
        public help()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
