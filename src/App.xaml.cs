/*
 * Starts a single instance of the viewer and places its main window. Startup checks a named mutex,
 * turns off the IME for every element, then builds a position from a default, an optional /p:x,y
 * argument and the DLL's stored settings. ClipRect then pulls that rectangle inside the work area
 * before the window is shown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Threading;

namespace GalsaNex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 起動位置を指定するコマンドラインオプション
        /// </summary>
        private const string OPTION_EXEC_POSITION = "/p:";

        /// <summary>
        /// 本アプリケーションの二重起動を防ぐために使用するMutex
        /// </summary>
        private static Mutex mExecMutex = new Mutex(false, Assembly.GetExecutingAssembly().GetName().Name);

        /// <summary>
        /// ウィンドウの四角が、クリップ対象となる四角の範囲に収まるようにタテ・ヨコ座標を調整する
        /// </summary>
        /// <param name="aTargetRect">処理対象の四角・座標値はメソッドを呼び出すと更新される</param>
        /// <param name="aClipRect">クリップ対象の範囲</param>
        private void ClipRect(ref Rect aTargetRect, Rect aClipRect)
        {
            // Each axis is handled the same way: shrink to fit, shift back by the overshoot, then
            // pin to the start edge. With a work area of 0 to 1920, X 1800 and width 400 give
            // Right 2200, so X moves back by 280 to 1520. A width of 2500 is first cut to 1920 and
            // X ends at 0.
            aTargetRect.Width = Math.Min(aTargetRect.Width, aClipRect.Width);
            if (aTargetRect.Right > aClipRect.Right)
            {
                aTargetRect.X -= aTargetRect.Right - aClipRect.Right;
            }

            if (aTargetRect.X < aClipRect.X)
            {
                aTargetRect.X = aClipRect.X;
            }

            aTargetRect.Height = Math.Min(aTargetRect.Height, aClipRect.Height);
            if (aTargetRect.Bottom > aClipRect.Bottom)
            {
                aTargetRect.Y -= aTargetRect.Bottom - aClipRect.Bottom;
            }

            if (aTargetRect.Y < aClipRect.Y)
            {
                aTargetRect.Y = aClipRect.Y;
            }
        }

        /// <summary>
        /// 起動時にトリガされるイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // The mutex is named after the assembly, so every process of this program shares
                // it. A zero timeout tests it without blocking, and WaitOne returns false while
                // another process owns it.
                var hAlreadyRunning = !mExecMutex.WaitOne(0, false);
                if (hAlreadyRunning)
                {
                    Shutdown();
                    return;
                }

                // IsInputMethodEnabledプロパティの値をfalseに設定してIMEのボタンを非表示にする
                InputMethod.IsInputMethodEnabledProperty.OverrideMetadata(
                    typeof(DependencyObject),
                    new FrameworkPropertyMetadata(
                        false,
                        FrameworkPropertyMetadataOptions.None,
                        null,
                        (d, o) => false));

                MainWindow hMainWindow = new MainWindow();

                // 初期座標はウィンドウサイズの 2/3, 1/3 の位置
                int hXPos = (int)(SystemParameters.WorkArea.Width * 2d / 3d);
                // With a 1920 by 1040 work area the default position is 1280, 346.
                int hYPos = (int)(SystemParameters.WorkArea.Height / 3d);

                // ウィンドウ幅は XAML で定義してある値を採用する
                int hWidth = (int)hMainWindow.Width;
                int hHeight = (int)hMainWindow.Height;

                foreach (string hArg in e.Args)
                {
                    // The case-insensitive prefix accepts /p:100,200 as X 100 and Y 200, and the
                    // last valid option wins. A value that does not split into exactly two parts
                    // is ignored. A non-numeric part makes int.Parse throw FormatException, which
                    // the catch below turns into exit code 1.
                    if (hArg.StartsWith(OPTION_EXEC_POSITION, StringComparison.CurrentCultureIgnoreCase))
                    {
                        string[] hSubArgs = hArg.Substring(OPTION_EXEC_POSITION.Length).Split(',');
                        if (hSubArgs.Length == 2)
                        {
                            hXPos = int.Parse(hSubArgs[0]);
                            hYPos = int.Parse(hSubArgs[1]);
                        }
                    }
                }

                // Both values are passed by reference, so the DLL can replace the default or
                // command-line values; the Boolean result is not used.
                GalsaNexDll.PH_GetProofWindowPosition(ref hXPos, ref hYPos);

                // ウィンドウ幅は設定ファイルに保存している値を採用する
                GalsaNexDll.PH_GetProofWindowSize(ref hWidth, ref hHeight);

                Rect hMainWindowRect = new Rect(hXPos, hYPos, hWidth, hHeight);

                // 今回作るメインウィンドウが現在のディスプレイの外側にまで広がらないように補正する
                ClipRect(ref hMainWindowRect, SystemParameters.WorkArea);

                // Manual makes WPF place the window at the Left and Top set here.
                hMainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                hMainWindow.Left = hMainWindowRect.Left;
                hMainWindow.Top = hMainWindowRect.Top;
                hMainWindow.Width = hMainWindowRect.Width;
                hMainWindow.Height = hMainWindowRect.Height;

                // A startup error derived from SystemException ends the application with exit code 1,
                // so that it does not run on without a window, holding the mutex.
                hMainWindow.Show();
            }
            catch (SystemException)
            {
                Shutdown(1);
            }
        }
    }
}
