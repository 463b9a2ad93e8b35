/*
 * Resolves a named image to a pack URI for the variant that fits a display's DPI. A static table,
 * built once on first use, maps five names to DpiImage objects holding three resource paths each.
 * GetPreferredImage looks up the name and picks one of the paths by DPI thresholds.
 */
using System;
using System.Collections.Generic;

namespace GalsaNex
{
    /// <summary>
    /// 解像度に応じた画像を取得するクラス
    /// </summary>
    public class ImageManager
    {
        /// <summary>
        /// 画像名称リスト
        /// </summary>
        private static readonly Dictionary<string, DpiImage> mDpiImages =
            new Dictionary<string, DpiImage>()
            {
                {"Setting", new DpiImage("proof_history_option_100.png", "proof_history_option_150.png", "proof_history_option_200.png")},
                {"Close", new DpiImage("proof_history_close_100.png", "proof_history_close_150.png", "proof_history_close_200.png")},
                {"Hint", new DpiImage("proof_history_hint_100.png", "proof_history_hint_150.png", "proof_history_hint_200.png")},
                {"Before", new DpiImage("proof_history_before_100.png", "proof_history_before_150.png", "proof_history_before_200.png")},
                {"After", new DpiImage("proof_history_after_100.png", "proof_history_after_150.png", "proof_history_after_200.png")},
            };


        /// <summary>
        /// 指定したタイプの画像について、指定したDPIに応じた画像のパスを返す
        /// </summary>
        /// <param name="aImageType">画像の名称</param>
        /// <param name="aDpi">DPI</param>
        public static Uri GetPreferredImage(string aImageType, double aDpi)
        {
            // An unknown name gives null rather than an exception, so callers receive a null Uri.
            if (!mDpiImages.ContainsKey(aImageType))
                return null;

            string hImage;
            // The thresholds are 1.5 and 2 times 96 dpi. At 120 dpi the _100 file is chosen, from
            // 144 up to below 192 the _150 file, and at 192 or more the _200 file. The property
            // names count dpi while the file names count scale percent.
            if (192 <= aDpi)
            {
                hImage = mDpiImages[aImageType].Dpi192;
            }
            else if (144 <= aDpi)
            {
                hImage = mDpiImages[aImageType].Dpi144;
            }
            else
            {
                hImage = mDpiImages[aImageType].Dpi96;
            }

            // The stored string is already an absolute pack URI, so the Uri constructor needs no
            // base.
            return new Uri(hImage);
        }

        /// <summary>
        /// 画像のファイル名クラス
        /// </summary>

        public class DpiImage
        {
            /// <summary>
            /// 画像(96dpi)のパス
            /// </summary>
            private readonly string mImage96;
            /// <summary>
            /// 画像(144dpi)のパス
            /// </summary>
            private readonly string mImage144;
            /// <summary>
            /// 画像(192dpi)のパス
            /// </summary>
            private readonly string mImage192;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="aImage96"></param>
            /// <param name="aImage144"></param>
            /// <param name="aImage192"></param>
            public DpiImage(string aImage96, string aImage144, string aImage192)
            {
                this.mImage96 = AddPrefix(aImage96);
                this.mImage144 = AddPrefix(aImage144);
                this.mImage192 = AddPrefix(aImage192);
            }

            /// <summary>
            /// ファイル名にプレフィクスを付加する
            /// </summary>
            /// <param name="aFile">ファイル名</param>
            /// <returns>プレフィクスが付加されたファイルパス</returns>
            private string AddPrefix(string aFile)
            {
                // The pack scheme with the application authority addresses resources built into
                // this assembly under Resources, so each table entry only needs a file name.
                return "pack://application:,,,/Resources/" + aFile;
            }

            /// <summary>
            /// 画像のパス(96dpi)を返す
            /// </summary>
            public string Dpi96 
            {
                get
                {
                    return this.mImage96;
                }
            }

            /// <summary>
            /// 画像のパス(144dpi)を返す
            /// </summary>
            public string Dpi144 
            {
                get
                {
                    return this.mImage144;
                }
            }

            /// <summary>
            /// 画像のパス(192dpi)を返す
            /// </summary>
            public string Dpi192 
            {
                get
                {
                    return this.mImage192;
                }
            }
        }
    }
}
