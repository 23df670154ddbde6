namespace Menu.TrainingMode
{
    /**
     * @class Menu.TrainingMode.TrainingBookmark
     * @brief 練習モード動画解説のしおり情報
     */
    public struct TrainingBookmark
    {
        public readonly bool IsValid; // このデータが有効であるか -- 無効である場合はしおり情報を無視します
        public readonly string ChapterDataRootDir; // 章データの読込先ルートディレクトリ -- これがつまり動画ファイルの読込先
        public readonly int Chapter; // 章
        public readonly int Step; // 章ステップ
        public readonly int Page; // ページ

        /**
         * @brief コンストラクタ
         * @param in_chapter_data_root_dir 章データの読込先ルートディレクトリ
         * @param in_chapter 章
         * @param in_step 章ステップ
         * @param in_page ページ
         */
        public TrainingBookmark(string in_chapter_data_root_dir, int in_chapter = 0, int in_step = 0, int in_page = 0)
        {
            ChapterDataRootDir = in_chapter_data_root_dir;
            Chapter = in_chapter;
            Step = in_step;
            Page = in_page;

            // A bookmark without a root directory is marked invalid and should be ignored.
            // Chapter, Step and Page are still stored as given.
            if (string.IsNullOrEmpty(ChapterDataRootDir)) // 章データの読込先ルートディレクトリ情報が無効であれば
            {
                IsValid = false;
            }
            else
            {
                IsValid = true;
            }
        }
    } // public struct TrainingBookmark
} // namespace Menu.TrainingMode

// EOF
