using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalsaNex
{
    /// <summary>
    /// バージョン情報ダイアログクラス
    /// </summary>
    public partial class AboutDialog : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AboutDialog()
        {
            // The bindings in the XAML resolve against the data context, so the version model must
            // be assigned for the title and text lines to show anything.
            this.InitializeComponent();

            // データをバインド
            this.DataContext = new VersionModel();
        }

        /// <summary>
        /// 閉じるボタンクリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ウィンドウキープレビュー処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog the same way the OK button does; other keys pass through
            // unhandled.
            if(e.Key == Key.Escape)
                this.Close();
        }
    }
}
