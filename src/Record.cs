/*
 * Turns one native history record handle into display data. The constructor reads the comment,
 * kind, target, neighbors, replacement words, application path and time from the DLL once, and it
 * keeps the handle until the finalizer releases it. Explanation is the only member that goes back
 * to the DLL on each read. The target and every replacement share the same two neighbor strings,
 * so each line shows its word in the same context.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace GalsaNex
{
    /// <summary>
    /// 校正履歴の情報を保持するクラス
    /// </summary>
    class Record 
    {
        /// <summary>
        /// 内部で保持する校正履歴の情報のハンドル
        /// </summary>
        private IntPtr mHandle;

        /// <summary>
        /// タイトル文字列
        /// </summary>
        private string mTitle;

        /// <summary>
        /// 校正履歴の種類
        /// </summary>
        private Int32 mKind;

        /// <summary>
        /// 校正対象語句情報
        /// </summary>
        private TextData mBeforeStringInfo;

        /// <summary>
        /// 校正対象語句の置換語句情報のコレクション
        /// </summary>
        private ObservableCollection<TextData> mAfterStringInfoCollection = new ObservableCollection<TextData>();

        /// <summary>
        /// 校正対象を入力したアプリケーションのパス
        /// </summary>
        private string mAppPath;

        /// <summary>
        /// 校正対象を入力したアプリケーションの実行ファイルに埋め込まれたアイコン画像
        /// </summary>
        private BitmapSource mAppImage;

        /// <summary>
        /// 校正対象を入力したアプリケーション名
        /// </summary>
        private string mAppName;

        /// <summary>
        /// 学習日を示す文字列
        /// </summary>
        private string mDateString;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="aHandle"></param>
        public Record(IntPtr aHandle)
        {
            // After construction, only the finalizer uses the handle.
            mHandle = aHandle;

            mTitle = GalsaNexDll.PH_GetRecordComment(mHandle);
            mKind = GalsaNexDll.PH_GetRecordHistoryKind(mHandle);

            // 近傍文字列
            string hPrevNeighbor = GalsaNexDll.PH_GetRecordNeighbor(mHandle, +1);
            // A positive position asks for the text before the target, and a negative one asks for
            // the text after it.
            string hNextNeighbor = GalsaNexDll.PH_GetRecordNeighbor(mHandle, -1);

            // 校正対象語句
            mBeforeStringInfo.IconType = TextData.kIcon.Before;
            // mBeforeStringInfo is a struct field, so setting its properties here changes the
            // stored value itself, while the BeforeStringInfo property hands out copies.
            mBeforeStringInfo.PrevNeighbor = hPrevNeighbor;
            mBeforeStringInfo.Target = GalsaNexDll.PH_GetRecordTarget(mHandle);
            mBeforeStringInfo.NextNeighbor = hNextNeighbor;

            IntPtr hCollectionHandle = GalsaNexDll.PH_GetRecordCollections(mHandle);
            if (hCollectionHandle != IntPtr.Zero)
            {
                // 校正対象語句の置換語句コレクション
                int hCollectionSize = GalsaNexDll.PH_GetRecordCollectionsSize(hCollectionHandle);
                for (int hIndex = 0; hIndex < hCollectionSize; hIndex++)
                {
                    TextData hAfterStringInfo = new TextData();
                    // Only the first replacement gets the After icon. With three replacements the
                    // icons are After, None, None, and StringInfoLine sets no head image for None.
                    if (hIndex == 0)
                    {
                        hAfterStringInfo.IconType = TextData.kIcon.After;
                    }
                    else
                    {
                        hAfterStringInfo.IconType = TextData.kIcon.None;
                    }

                    hAfterStringInfo.PrevNeighbor = hPrevNeighbor;
                    // Each replacement becomes a managed string here, so the whole list is read
                    // before the collection handle is released below.
                    hAfterStringInfo.Target = GalsaNexDll.PH_GetRecordCollection(hCollectionHandle, hIndex);
                    hAfterStringInfo.NextNeighbor = hNextNeighbor;
                    this.mAfterStringInfoCollection.Add(hAfterStringInfo);
                }
                // The release runs only for a non-zero handle, after every entry has been read.
                GalsaNexDll.PH_ReleaseRecordCollections(hCollectionHandle);
            }

            // 校正対象を入力したアプリケーション情報
            mAppPath = GalsaNexDll.PH_GetRecordApplicationInfo(mHandle);
            // File.Exists is false for a null or missing path. AppImage and AppName then stay
            // null, while AppPath keeps the DLL's text.
            if (File.Exists(mAppPath))
            {
                try
                {
                    // The Icon is disposed at the end of the using block. An IOException is
                    // swallowed, so the record is still built without an icon or a name.
                    using (Icon hIcon = Icon.ExtractAssociatedIcon(mAppPath))
                    {
                        mAppImage = Imaging.CreateBitmapSourceFromHIcon(
                            hIcon.Handle,
                            System.Windows.Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                        var hVersionInfo = FileVersionInfo.GetVersionInfo(mAppPath);
                        mAppName = hVersionInfo.FileDescription;
                    }
                }
                catch (IOException)
                {
                }
            }

            // 学習日時
            long hLongTime = GalsaNexDll.PH_GetRecordTime(mHandle);
            // The DLL value is read as seconds since the Unix epoch in UTC, converted to local
            // time and shown down to the minute.
            this.mDateString = DateTime.UnixEpoch.AddSeconds(hLongTime).ToLocalTime().ToString("yyyy/MM/dd HH:mm");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Record()
        {
            // Zeroing after release means the handle is released at most once per object.
            if (mHandle != IntPtr.Zero)
            {
                GalsaNexDll.PH_ReleaseRecord(mHandle);
                mHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 校正ツールに登録した語句のコメント
        /// </summary>
        public string Title
        {
            get { return mTitle; }
            // Assignments are discarded, so Title always returns the comment read at construction.
            set { }
        }

        /// <summary>
        /// 校正履歴の種類に応じた説明文
        /// </summary>
        public string Explanation
        {
            // The DLL is queried again on every read, using the kind stored at construction.
            get { return GalsaNexDll.PH_GetExplanation(mKind); }
        }

        /// <summary>
        /// 校正対象語句情報
        /// </summary>
        public TextData BeforeStringInfo
        {
            get { return mBeforeStringInfo; }
        }

        /// <summary>
        /// 校正対象語句の置換語句コレクション
        /// </summary>
        public ObservableCollection<TextData> AfterStringInfoCollection
        {
            get { return mAfterStringInfoCollection; }
        }

        /// <summary>
        /// 校正対象を入力したプロセスを呼び出したアプリケーションの実行ファイルの絶対パス
        /// </summary>
        public string AppPath
        {
            get { return mAppPath; }
        }

        /// <summary>
        /// 校正対象を入力したプロセスを呼び出したアプリケーションの実行ファイルに埋め込まれたアイコン画像
        /// </summary>
        public BitmapSource AppImage
        {
            get { return mAppImage; }
        }

        /// <summary>
        /// 校正対象を入力したプロセスを呼び出したアプリケーションの名称
        /// </summary>
        public string AppName
        {
            get { return mAppName; }
        }

        /// <summary>
        /// 学習日時
        /// </summary>
        public string DateString
        {
            get { return mDateString; }
        }
    }
}
