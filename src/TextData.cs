namespace GalsaNex
{
    /// <summary>
    /// 校正対象の文字列と、近傍文字列を格納する構造体
    /// </summary>
    public struct TextData
    {
        /// <summary>
        /// アイコン種別列挙型
        /// </summary>
        public enum kIcon
        {
            /// <summary>
            /// Before marks the row for the corrected phrase; After marks only the first suggested
            /// replacement; None marks the remaining suggestions.
            /// </summary>
            None    = 0,
            Before  = 1,
            After   = 2,
        }

        /// <summary>
        /// アイコン種別
        /// </summary>
        public kIcon IconType { get; set; }

        /// <summary>
        /// 前の近傍文字列
        /// </summary>
        public string PrevNeighbor { get; set; }

        /// <summary>
        /// 校正対象文字列
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// あとの近傍文字列
        /// </summary>
        public string NextNeighbor { get; set; }

        /// <summary>
        /// 文字を返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Concatenation treats null parts as empty, so a missing neighbor or target simply
            // drops out of the joined text.
            return this.PrevNeighbor + this.Target + this.NextNeighbor;
        }
    }
}
