namespace GalsaNex
{
    /// <summary>
    /// ウィンドウメッセージ
    /// </summary>
    public static class WindowMessage
    {
        /// <summary>
        /// 非クライアント領域でマウスの左ボタンが押された
        /// </summary>
        public const uint WM_NCLBUTTONDOWN = 0x00A1;
    }
}
