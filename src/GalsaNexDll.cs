using System;
using System.Runtime.InteropServices;

namespace GalsaNex {
    /// <summary>
    /// GALSANEX.DLL のエクスポート関数の宣言
    /// </summary>
    internal class GalsaNexDll
    {
        /// <summary>
        /// ロードするDLL名
        /// </summary>
        const string GALSANEX_DLL = "IXTABEX36PH.DLL";

        /// <summary>
        /// 校正履歴取得エンジンのハンドルを生成する
        /// </summary>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern IntPtr PH_CreateEngine();

        /// <summary>
        /// 校正履歴取得エンジンのハンドルを破棄する
        /// </summary>
        /// <param name="aHandle"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_DestroyEngine(IntPtr aHandle);

        /// <summary>
        /// 校正履歴取得機能の有効無効設定を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool PH_GetEnabledSetting(IntPtr aHandle);

        /// <summary>
        /// 校正履歴取得機能の有効無効設定を保存する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <param name="aEnabledSetting"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_SetEnabledSetting(IntPtr aHandle, [In] bool aEnabledSetting);

        /// <summary>
        /// 校正履歴を更新して過去の校正履歴データを取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern IntPtr PH_UpdateAndGetHistoryData(IntPtr aHandle);

        /// <summary>
        /// 各レコードの確認フラグをクリアする
        /// </summary>
        /// <param name="aHandle"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_ClearConfirmationFlag(IntPtr aHandle);

        /// <summary>
        /// 校正履歴データを解放する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern IntPtr PH_ReleaseHistoryData(IntPtr aHandle);

        /// <summary>
        /// 記録されている履歴のレコード数を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern int PH_GetRecordSize(IntPtr aHandle);

        /// <summary>
        /// 記録された履歴から特定のインデックスのレコードを返す
        /// </summary>
        /// <param name="aHandle"></param>
        /// <param name="aIndex"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern IntPtr PH_GetRecord(IntPtr aHandle, int aIndex);

        /// <summary>
        /// 校正履歴レコードを解放する
        /// </summary>
        /// <param name="aHandle"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_ReleaseRecord(IntPtr aHandle);

        /// <summary>
        /// 記録されたレコードからコメントを取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetRecordComment(IntPtr aHandle);

        /// <summary>
        /// 記録されたレコードから校正履歴の種類を示すenum型の整数値を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern int PH_GetRecordHistoryKind(IntPtr aHandle);

        /// <summary>
        /// 記録されたレコードから校正対象文字列を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetRecordTarget(IntPtr aHandle);

        /// <summary>
        /// 記録されたレコードからIndexで示す種類の近傍文字列を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <param name="aPosition">近傍文字列の位置、Before文字列なら1以上、After文字列なら0以下</param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetRecordNeighbor(IntPtr aHandle, int aPosition);

        /// <summary>
        /// 記録されたレコードから置換語句文字列のハンドルを取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern IntPtr PH_GetRecordCollections(IntPtr aHandle);

        /// <summary>
        /// 置換語句文字列のハンドルを解放する
        /// </summary>
        /// <param name="aHandle"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_ReleaseRecordCollections(IntPtr aHandle);

        /// <summary>
        /// 置換語句文字列のハンドルに保持されている文字列リストのサイズを返す
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern int PH_GetRecordCollectionsSize(IntPtr aHandle);

        /// <summary>
        /// 置換語句リストに保持されている文字列を返す
        /// </summary>
        /// <param name="aHandle"></param>
        /// <param name="aIndex"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetRecordCollection(IntPtr aHandle, int aIndex);

        /// <summary>
        /// 校正履歴(履歴編集エディタのプロセスID)からアプリケーション情報を取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetRecordApplicationInfo(IntPtr aHandle);

        /// <summary>
        /// 記録されたレコードから確認フラグを取得する
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean PH_GetRecordConfirmationFlag(IntPtr aHandle);

        /// <summary>
        /// 記録された時間データをlong型 UTC-0 で返す
        /// </summary>
        /// <param name="aHandle"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern long PH_GetRecordTime(IntPtr aHandle);

        /// <summary>
        /// 校正履歴の説明文を返す
        /// </summary>
        /// <param name="aHistoryKind"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string PH_GetExplanation(int aHistoryKind);

        /// <summary>
        /// 通知機能が有効かどうか
        /// </summary>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean PH_NotificationIsEnabled();

        /// <summary>
        /// 通知機能を有効にする
        /// </summary>
        /// <param name="aEnabled"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_SetNotiycationEnabled([In] Boolean aEnabled);

        /// <summary>
        /// 校正履歴ビューアを表示する位置を取得する
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean PH_GetProofWindowPosition(ref int aX, ref int aY);

        /// <summary>
        /// 校正履歴ビューアを表示する位置を設定する
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_SetProofWindowPosition(int aX, int aY);

        /// <summary>
        /// 校正履歴ビューアの幅高さを取得する
        /// </summary>
        /// <param name="aWidth"></param>
        /// <param name="aHeight"></param>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean PH_GetProofWindowSize(ref int aWidth, ref int aHeight);

        /// <summary>
        /// 校正履歴ビューアの幅高さを設定する
        /// </summary>
        /// <param name="aWidth"></param>
        /// <param name="aHeight"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_SetProofWindowSize(int aWidth, int aHeight);

        /// <summary>
        /// 校正履歴ビューア用の WM_COPYDATA メッセージを取得する
        /// </summary>
        /// <returns></returns>
        [DllImport(GALSANEX_DLL)]
        public static extern UInt32 PH_GetProofWindowUpdateMessage();

        /// <summary>
        /// 校正履歴ビューアのウィンドウハンドルを登録する
        /// </summary>
        /// <param name="aWnd"></param>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_SetProofWindowHandle(IntPtr aWnd);

        /// <summary>
        /// 校正履歴ビューアのウィンドウハンドルを削除する
        /// </summary>
        [DllImport(GALSANEX_DLL)]
        public static extern void PH_RemoveProofWindowHandle();
    }
}
