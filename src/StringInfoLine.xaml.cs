/*
 * Shows one text line of a history record, with a head icon chosen from the bound TextData's
 * IconType and the current DPI. The icon is set when the control loads and again whenever the
 * image reports a DPI change. Both paths go through UpdateHeadImage and ImageManager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalsaNex
{
    /// <summary>
    /// 校正履歴の各行に表示されるユーザコントロール
    /// </summary>
    public partial class StringInfoLine : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StringInfoLine()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 読み込まれた際に現在のDPIでHeadImageを表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // PixelsPerInchX is 96 at 100% scaling and 144 at 150%, which matches ImageManager's
            // thresholds.
            this.UpdateHeadImage(VisualTreeHelper.GetDpi(this).PixelsPerInchX);
        }

        /// <summary>
        /// DPIが変更された際にHeadImageを更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            this.UpdateHeadImage(e.NewDpi.PixelsPerInchX);
        }

        /// <summary>
        /// HeadImageを更新する
        /// </summary>
        /// <param name="aDpi">DPI</param>
        private void UpdateHeadImage(double aDpi)
        {
            // A DataContext that is not a TextData, or an IconType of None, leaves the current
            // image as it is.
            if(this.DataContext is TextData hTextData)
            {
                if(hTextData.IconType == TextData.kIcon.Before)
                {
                    this.HeadImage.Source = new BitmapImage(ImageManager.GetPreferredImage("Before", aDpi));
                }
                else if(hTextData.IconType == TextData.kIcon.After)
                {
                    this.HeadImage.Source = new BitmapImage(ImageManager.GetPreferredImage("After", aDpi));
                }
            }
        }
    }
}
