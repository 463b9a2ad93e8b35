namespace GalsaNex
{
    /// <summary>
    /// WM_NCHITTEST が返すマウスポインタの位置(ウィンドウの枠)
    /// </summary>
    public enum HitTest
    {
        /// <summary>
        /// 左枠
        /// </summary>
        HTLEFT = 10,

        /// <summary>
        /// 右枠
        /// </summary>
        HTRIGHT = 11,

        /// <summary>
        /// 上枠
        /// </summary>
        HTTOP = 12,

        /// <summary>
        /// 左上隅
        /// </summary>
        HTTOPLEFT = 13,

        /// <summary>
        /// 右上隅
        /// </summary>
        HTTOPRIGHT = 14,

        /// <summary>
        /// 下枠
        /// </summary>
        HTBOTTOM = 15,

        /// <summary>
        /// 左下隅
        /// </summary>
        HTBOTTOMLEFT = 16,

        /// <summary>
        /// 右下隅
        /// </summary>
        HTBOTTOMRIGHT = 17,
    }
}
