/*
 * Supplies the About dialog's bound text from the version resource of the running assembly, which
 * is read once when the model is created. Version puts Ver. in front of the product version, and
 * each property returns whatever the resource holds, which may be null.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace GalsaNex
{
    /// <summary>
    /// バージョン情報モデルクラス
    /// </summary>
    public class VersionModel
    {
        /// <summary>
        /// バージョンファイル情報
        /// </summary>
        private readonly FileVersionInfo mFileInfo = FileVersionInfo.GetVersionInfo(
            Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// ツール名称
        /// </summary>
        public string ToolName
        {
            get { return mFileInfo.FileDescription; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version
        {
            get { return "Ver." + mFileInfo.ProductVersion; }
        }

        /// <summary>
        /// 著作権情報
        /// </summary>
        public string Copyright
        {
            get { return mFileInfo.LegalCopyright; }
        }
    }
}
