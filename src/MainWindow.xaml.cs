/*
 * Runs a borderless window that shows the records held by MainModel in tabbed list boxes and keeps
 * them in step with GalsaNexDll through a registered window message. The constructor lets that
 * message through the message filter, fills the model and binds it. SourceInitialized strips
 * window styles, and Loaded gives the window handle to the DLL and hooks WndProc, so each update
 * message reloads the model and restores a selection. Mouse handlers turn presses on a thin edge
 * band into native resizing and presses elsewhere into dragging. Closing hands the window position
 * and size back to the DLL and then unregisters the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.ComponentModel;

namespace GalsaNex
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region DllImport
        /// <summary>
        /// The message id comes from the DLL in a field initializer, which runs before the
        /// constructor body, so it is ready for ChangeWindowMessageFilter.
        /// </summary>
        private readonly uint WM_GALSANEX_UPDATE = GalsaNexDll.PH_GetProofWindowUpdateMessage();

        [DllImport("user32.dll")]
        static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        static extern bool ChangeWindowMessageFilter(uint Msg, uint dwFlag);

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwLong);

        private readonly int GWL_STYLE = -16;
        private readonly int WS_SYSMENU = 0x080000;
        private readonly int WS_MAXIMIZEBOX = 0x010000;

        #endregion

        /// <summary>
        /// The edge band width is in the same units as MouseEventArgs.GetPosition and is compared
        /// against Width and Height.
        /// </summary>
        private const int RESIZABLE_BORDER_THICK = 5;
        /// <summary>
        /// These are bit flags, so a corner is the OR of two sides; for example, LEFT|TOP is 0x03.
        /// </summary>
        private const int RESIZABLE_LEFT = 0x01;
        private const int RESIZABLE_TOP = 0x02;
        private const int RESIZABLE_RIGHT = 0x04;
        private const int RESIZABLE_BOTTOM = 0x08;

        private MainModel mMainModel = new MainModel();

        /// <summary>
        /// Maps each side or corner combination to a hit-test code and a cursor. Combinations such
        /// as LEFT|RIGHT, which can only occur when Width is 10 or less, have no entry, so the
        /// callers fall back to their non-resize branch.
        /// </summary>
        readonly Dictionary<int, MouseInfo> mMouseAction = new Dictionary<int, MouseInfo>()
        {
            { RESIZABLE_LEFT,                          new MouseInfo((int)HitTest.HTLEFT,        Cursors.SizeWE) },
            { RESIZABLE_TOP,                           new MouseInfo((int)HitTest.HTTOP,         Cursors.SizeNS) },
            { RESIZABLE_RIGHT,                         new MouseInfo((int)HitTest.HTRIGHT,       Cursors.SizeWE) },
            { RESIZABLE_BOTTOM,                        new MouseInfo((int)HitTest.HTBOTTOM,      Cursors.SizeNS) },
            { RESIZABLE_LEFT | RESIZABLE_TOP,          new MouseInfo((int)HitTest.HTTOPLEFT,     Cursors.SizeNWSE) },
            { RESIZABLE_TOP | RESIZABLE_RIGHT,         new MouseInfo((int)HitTest.HTTOPRIGHT,    Cursors.SizeNESW) },
            { RESIZABLE_RIGHT | RESIZABLE_BOTTOM,      new MouseInfo((int)HitTest.HTBOTTOMRIGHT, Cursors.SizeNWSE) },
            { RESIZABLE_BOTTOM | RESIZABLE_LEFT,       new MouseInfo((int)HitTest.HTBOTTOMLEFT,  Cursors.SizeNESW) }
        };

        /// <summary>
        /// The model is filled before InitializeComponent creates the bindings, so the controls
        /// start out showing loaded data.
        /// </summary>
        public MainWindow()
        {
            // ユーザ権限プロセスにPostMessage可能なメッセージとして登録
            ChangeWindowMessageFilter(WM_GALSANEX_UPDATE, (uint)ChangeWindowMessageStatus.MSGFLT_ADD);

            //表示初期化
            mMainModel.Update();

            this.DataContext = mMainModel;
            InitializeComponent();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var helper = new WindowInteropHelper(this);

            // 閉じるボタンとサイズ変更を削除する
            int style = GetWindowLong(helper.Handle, GWL_STYLE);
            // Clearing the style bits here works because the HWND already exists at
            // SourceInitialized but has not yet been shown.
            style &= ~WS_SYSMENU;
            style &= ~WS_MAXIMIZEBOX;
            SetWindowLong(helper.Handle, GWL_STYLE, style);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var helper = new WindowInteropHelper(this);
            // IXTABEXSharePHlAttributesにウィンドウハンドルを登録
            GalsaNexDll.PH_SetProofWindowHandle(helper.Handle);

            // The hook sends every message of this window through WndProc, which is how the DLL's
            // update notification reaches the model.
            var source = HwndSource.FromHwnd(helper.Handle);
            source.AddHook(WndProc);

            // Giving the visible list a selection before focusing it lets keyboard users and the
            // copy command act on a record straight away.
            AdjustSelectItem();
            NewList.Focus();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GALSANEX_UPDATE)
            {
                //表示更新
                mMainModel.Update();

                AdjustSelectItem();
            }
            // Returning zero without setting handled leaves the message to normal WPF processing
            // as well.
            return IntPtr.Zero;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // For example, a point (3, 2) gives LEFT|TOP, which is mapped to HTTOPLEFT. A point
            // (200, 100) in a 400×300 window gives 0, so the window is dragged.
            var type = GetMousePointBorderType(e.GetPosition(this));

            if (type != 0 && mMouseAction.ContainsKey(type))
            {
                var helper = new WindowInteropHelper(this);
                // Posting WM_NCLBUTTONDOWN with a hit-test code makes Windows run its own resize
                // loop, as if that border of a framed window had been pressed.
                PostMessage(helper.Handle, WindowMessage.WM_NCLBUTTONDOWN, (IntPtr)mMouseAction[type].HitTest, IntPtr.Zero);
            }
            else
            {
                DragMove();
            }
        }

        /// <summary>
        /// リサイズ時にマウスカーソルを変更する
        /// </summary>
        private void Window_MouseMover(object sender, MouseEventArgs e)
        {
            int type = GetMousePointBorderType(e.GetPosition(this));

            if (type != 0 && mMouseAction.ContainsKey(type))
            {
                // OverrideCursor applies to the whole application. It is cleared whenever the
                // pointer is away from the edges, so that each control shows its own cursor.
                Mouse.OverrideCursor = mMouseAction[type].CursorType;
            }
            else
            {
                // Setting the cursor back to null clears the application-wide override, so each
                // control shows its own cursor again.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Each test is inclusive at both ends, so a band covers positions 0 through 5. For
        /// example, with Width 400, an X of 397 satisfies 395 &lt;= 397 &lt;= 400 and sets RIGHT.
        /// </summary>
        private int GetMousePointBorderType(Point aPoint)
        {
            int type = 0;
            // 枠の中にあるか？
            if (0 <= aPoint.X && aPoint.X <= RESIZABLE_BORDER_THICK)
            {
                type |= RESIZABLE_LEFT;
            }
            if (0 <= aPoint.Y && aPoint.Y <= RESIZABLE_BORDER_THICK)
            {
                type |= RESIZABLE_TOP;
            }
            if (Width - RESIZABLE_BORDER_THICK <= aPoint.X && aPoint.X <= Width)
            {
                type |= RESIZABLE_RIGHT;
            }
            if (Height - RESIZABLE_BORDER_THICK <= aPoint.Y && aPoint.Y <= Height)
            {
                type |= RESIZABLE_BOTTOM;
            }
            return type;
        }

        /// <summary>
        /// Because this is the preview (tunnelling) event, Escape closes the window even when a
        /// focused control would otherwise handle the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
            {
                Close();
            }
        }

        /// <summary>
        /// リストボックス右クリックメニュー
        /// </summary>
        private void SitekiList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is cast to ListBoxItem, so this handler has to be attached to items and
            // not to the list box. The menu is rebuilt on every right-click so that it matches the
            // item's current record.
            ListBoxItem xListItem = (ListBoxItem)sender;

            BindContextMenu(xListItem);
        }

        private void BindContextMenu(ListBoxItem xListItem)
        {
            // Builds one entry for the before text and then one entry for each after text. Each
            // entry's Tag holds the exact string the click copies, and any earlier menu on the
            // item is replaced.
            Record record = (Record)xListItem.DataContext;
            var contextMenu = new ContextMenu();
            MenuItem menuItem;
            string text;

            // 変更前
            menuItem = new MenuItem();
            text = record.BeforeStringInfo.ToString();
            menuItem.Header = "「" + text + "」をコピー";
            menuItem.Click += SitekiListMenuItem_Click;
            menuItem.Tag = text;
            contextMenu.Items.Add(menuItem);

            // 変更後
            foreach (TextData data in record.AfterStringInfoCollection)
            {
                menuItem = new MenuItem();
                text = data.ToString();
                menuItem.Header = "「" + text + "」をコピー";
                menuItem.Click += SitekiListMenuItem_Click;
                menuItem.Tag = text;
                contextMenu.Items.Add(menuItem);
            }

            xListItem.ContextMenu = contextMenu;
        }

        private void SitekiListMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the string stored in the clicked entry's Tag.
            Clipboard.SetText(((MenuItem)sender).Tag.ToString());
        }

        private void CopyCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Assumes the selected tab's content is a ListBox.
            ListBox listBox = (ListBox)((TabItem)ShitekiTab.Items[ShitekiTab.SelectedIndex]).Content;
            if (listBox.SelectedIndex != -1)
            {
                // ContainerFromIndex returns null when no container has been generated for that
                // item, and in that case no menu opens.
                ListBoxItem xListItem = (ListBoxItem)listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex);
                if (xListItem != null)
                {
                    BindContextMenu(xListItem);

                    // ポップアップ位置調整
                    xListItem.ContextMenu.Placement = PlacementMode.Custom;
                    // The placement point is the item's PointToScreen origin moved by half of the
                    // item's ActualWidth and ActualHeight.
                    xListItem.ContextMenu.CustomPopupPlacementCallback = (popupSize, targetSize, offset) =>
                    {
                        Point position = xListItem.PointToScreen(new Point(0, 0));
                        position.X += xListItem.ActualWidth / 2;
                        position.Y += xListItem.ActualHeight / 2;

                        // コンテキストメニューの向きは垂直（横向きになると登録・壊れてないを選択したときに文字が見切れる）
                        var popupTargetlocation = new CustomPopupPlacement(position, PopupPrimaryAxis.Vertical);
                        return new CustomPopupPlacement[] {
                            popupTargetlocation
                        };
                    };
                    // Opening the menu from code is what lets the copy command show the same menu
                    // as a right-click.
                    xListItem.ContextMenu.IsOpen = true;
                }
            }
        }

        private void SettingButton_Loaded(object sender, RoutedEventArgs e)
        {
            ToggleButton xButton = (ToggleButton)sender;
            // IsChecked binds two-way by default, so checking the button opens its context menu,
            // and closing the menu unchecks the button.
            Binding binding = new Binding("IsOpen") { Source = xButton.ContextMenu };
            xButton.SetBinding(ToggleButton.IsCheckedProperty, binding);
            xButton.ContextMenu.PlacementTarget = xButton;
            xButton.ContextMenu.Placement = PlacementMode.Bottom;
        }

        private void VersionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner ties the modal dialog to this window while ShowDialog blocks.
            new AboutDialog() { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        private void Image_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            Image xImage = (Image)sender;

            if (null != xImage.Tag)
            {
                // Tag holds the image key. On each DPI change the source is reloaded from
                // ImageManager's choice for the new horizontal DPI, and images without a Tag keep
                // their source.
                xImage.Source = new BitmapImage(ImageManager.GetPreferredImage(xImage.Tag.ToString(), e.NewDpi.PixelsPerInchX));
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            mMainModel.ClearConfirmationFlag();

            // The casts truncate fractional coordinates before they are stored by the DLL.
            GalsaNexDll.PH_SetProofWindowPosition((int)Left, (int)Top);
            GalsaNexDll.PH_SetProofWindowSize((int)Width, (int)Height);

            // IXTABEXSharePHlAttributesにウィンドウハンドルを削除
            GalsaNexDll.PH_RemoveProofWindowHandle();
        }

        /// <summary>
        /// Selection changes in the inner list boxes bubble up as this same routed event, so only
        /// those raised by the TabControl itself trigger reselection.
        /// </summary>
        private void ShitekiTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // TabControl の選択変更以外は無視
            if (!(e.OriginalSource is TabControl))
                return;

            AdjustSelectItem();
        }

        private void AdjustSelectItem()
        {
            TabItem xTabItem = ShitekiTab.Items[ShitekiTab.SelectedIndex] as TabItem;
            System.Diagnostics.Debug.Assert(xTabItem is not null);

            if (xTabItem is not null)
            {
                ListBox xListBox = xTabItem.Content as ListBox;
                System.Diagnostics.Debug.Assert(xListBox is not null);

                // Only an empty selection in a non-empty list is set to the first item, so a
                // selection the user already made survives model updates and tab switches.
                if ((xListBox is not null) && (0 < xListBox.Items.Count) && (-1 == xListBox.SelectedIndex))
                {
                    xListBox.SelectedIndex = 0;
                }
            }
        }
    }
}
