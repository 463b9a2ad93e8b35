/*
 * Holds the native engine handle and the current history snapshot for the main window, and splits
 * the records into unconfirmed and confirmed lists. The engine is created in the constructor and
 * destroyed in the finalizer. Each Update releases the previous history data, fetches new data,
 * wraps every non-zero record handle in a Record and replaces both collections.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace GalsaNex
{
    /// <summary>
    /// 校正履歴ビューアメインウィンドウのモデルクラス
    /// </summary>
    class MainModel : INotifyPropertyChanged
    {
        private IntPtr mEngine;
        private IntPtr mHistoryData;

        /// <summary>
        /// 未学習と学習済みの履歴レコードの最大表示数
        /// </summary>
        private const int MAX_RECORD_COUNT_ON_TAB = 50;

        /// <summary>
        /// 未学習の校正履歴の情報を保持するコレクション
        /// </summary>
        private ObservableCollection<Record> mNewRecords = new ObservableCollection<Record>();

        /// <summary>
        /// 学習済みの校正履歴の情報を保持するコレクション
        /// </summary>
        private ObservableCollection<Record> mOldRecords = new ObservableCollection<Record>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainModel()
        {
            // A zero handle is kept as is; Update then returns false and ClearConfirmationFlag
            // does nothing.
            this.mEngine = GalsaNexDll.PH_CreateEngine();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~MainModel()
        {
            // History data is released before the engine that produced it is destroyed.
            this.Clear();

            if (this.mEngine != IntPtr.Zero)
            {
                GalsaNexDll.PH_DestroyEngine(this.mEngine);
            }
        }

        /// <summary>
        /// 校正履歴データを解放する
        /// </summary>
        void Clear()
        {
            if (this.mHistoryData != IntPtr.Zero)
            {
                GalsaNexDll.PH_ReleaseHistoryData(mHistoryData);
                this.mHistoryData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 校正履歴を最新の状態に更新する
        /// </summary>
        public bool Update()
        {
            if (this.mEngine == IntPtr.Zero)
                return false;

            // ハンドル生存中にデータを参照する場合があるため
            // このターンで不要な箇所 = 次回呼び出し時に不要な箇所、をクリアする
            Clear();

            ObservableCollection<Record> hNewList = new ObservableCollection<Record>();
            ObservableCollection<Record> hOldList = new ObservableCollection<Record>();

            // A zero result leaves both lists empty, and the view still receives the change notice
            // below.
            mHistoryData = GalsaNexDll.PH_UpdateAndGetHistoryData(mEngine);
            if (mHistoryData != IntPtr.Zero)
            {
                int hDataSize = GalsaNexDll.PH_GetRecordSize(mHistoryData);
                for (int hIndex = 0; hIndex < hDataSize; hIndex++)
                {
                    IntPtr hRecordHandle = GalsaNexDll.PH_GetRecord(mHistoryData, hIndex);
                    if (hRecordHandle == IntPtr.Zero)
                        continue;

                    Record hRecord = new Record(hRecordHandle);
                    // A set confirmation flag puts the record in the new list, and a clear flag
                    // puts it in the old one.
                    if (GalsaNexDll.PH_GetRecordConfirmationFlag(hRecordHandle))
                    {
                        hNewList.Add(hRecord);
                    }
                    else
                    {
                        hOldList.Add(hRecord);
                    }
                }
            }
            // Reverse flips the order read from the DLL, so records 0, 1, 2 are listed as 2, 1, 0.
            // New collections replace the fields instead of being filled in place, so bound views
            // only see them through the notice below.
            this.mNewRecords = new ObservableCollection<Record>(hNewList.Reverse());
            this.mOldRecords = new ObservableCollection<Record>(hOldList.Reverse());

            // An empty property name tells WPF bindings that every property may have changed,
            // which refreshes both lists and the count string together.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));

            return true;
        }

        /// <summary>
        /// 各レコードの確認フラグをクリアする
        /// </summary> 
        public void ClearConfirmationFlag()
        {
            if (mEngine == IntPtr.Zero)
                return;

            GalsaNexDll.PH_ClearConfirmationFlag(this.mEngine);
        }

        /// <summary>
        /// 新規校正履歴の個数を示す文字列
        /// </summary>
        public String NewRecordCountString
        {
            get
            {
                // Only the text is capped: 51 new records read 50+, and 50 read 50, while
                // NewRecords still holds all of them.
                if (MAX_RECORD_COUNT_ON_TAB < mNewRecords.Count)
                {
                    return MAX_RECORD_COUNT_ON_TAB + "+";
                }

                return mNewRecords.Count.ToString();
            }
        }

        /// <summary>
        /// 未学習の校正履歴をリストで取得する
        /// </summary>
        public ObservableCollection<Record> NewRecords
        {
            get { return mNewRecords; }
        }

        /// <summary>
        /// 学習済みの校正履歴をリストで取得する
        /// </summary>
        public ObservableCollection<Record> OldRecords
        {
            get { return mOldRecords; }
        }

        /// <summary>
        /// 校正履歴取得機能の無効有効設定
        /// </summary>
        public bool DisabledSetting 
        {
            // Both accessors invert the DLL's enabled flag: setting true stores false, and a
            // disabled feature reads back as true.
            get { return !GalsaNexDll.PH_GetEnabledSetting(mEngine) ; }
            set { GalsaNexDll.PH_SetEnabledSetting(mEngine, !value); }
        }

        /// <summary>
        /// 校正ツールの最新の校正語句情報を取得したことを IXTABEX に通知する機能の有効無効設定
        /// </summary>
        public bool EnabledNotification
        {
            get { return GalsaNexDll.PH_NotificationIsEnabled(); }
            set { GalsaNexDll.PH_SetNotiycationEnabled(value); }
        }

        /// <summary>
        /// プロパティ変更イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
