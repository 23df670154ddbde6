/*
 * Picks one commentary line by matching table rows against a main and sub category and running
 * each row's condition callback, then follows that row's link to a further category.
 * CommentTalkList rows pair a callback and its flag arguments with a category and the next main
 * category. FlowManager.ListupTalk filters a table by category. CallSubFlowCommentary repeatedly
 * filters, takes the first row whose callback returns OK, and moves to that row's next main
 * category until it reaches END. FlowManager has no fields; game state is read only through
 * Manager.GameParam.
 */
namespace Commentary
{

    public struct TalkCategory
    {
        public TalkCategory(TalkCategoryMain in_main, TalkCategorySub in_sub)
        {
            m_main = in_main;
            m_sub = in_sub;
        }
        public TalkCategoryMain m_main;
        public TalkCategorySub m_sub;
    }

    public struct CommentFuncArgs
    {
        public CommentFuncArgs(TalkEntryFlag in_flag)
        {
            m_flag = in_flag;
        }
        public TalkEntryFlag m_flag;
    }

    /// <summary>
    /// One table row: the condition callback, the category it answers, the main category to follow
    /// once it succeeds, and the flags passed to the callback.
    /// </summary>
    public struct CommentTalkList
    {
        private CommentTalkList(CommentFunction in_function, TalkCategory in_category, TalkCategoryMain in_next_main_category, CommentFuncArgs in_func_args)
        {
            m_function = in_function;
            m_category = in_category;
            m_next_main_category = in_next_main_category;
            m_func_args = in_func_args;
        }
        public CommentTalkList(CommentFunction in_function, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category, TalkCategoryMain in_next_main_category, TalkEntryFlag in_func_arg_flag)
        {
            m_function = in_function;
            m_category = new TalkCategory(in_main_category, in_sub_category);
            m_next_main_category = in_next_main_category;
            m_func_args = new CommentFuncArgs(in_func_arg_flag);
        }
        /// <summary>
        /// Shorthand row whose link is END with a Null flag, so a success on this row ends the flow
        /// with TalkEnd when linking is enabled.
        /// </summary>
        public CommentTalkList(CommentFunction in_function, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category)
            : this(in_function, in_main_category, in_sub_category, TalkCategoryMain.END, TalkEntryFlag.Null)
        {
        }
        public CommentFunction m_function;
        public TalkCategory m_category;
        public TalkCategoryMain m_next_main_category;
        public CommentFuncArgs m_func_args;
    }

    public class FlowManager : System.IDisposable
    {
        public FlowManager()
        {
        }

        public void Dispose()
        {
        }

        //一致する条件のCommentTalkListを取得
        public System.Collections.Generic.List<CommentTalkList> ListupTalk(CommentTalkList[] in_list, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category)
        {
            // Rows are added in array order, so the caller's first match is always the
            // lowest-indexed row that qualifies.
            System.Collections.Generic.List<CommentTalkList> list = new System.Collections.Generic.List<CommentTalkList>();
            foreach (var info in in_list)
            {
                if (info.m_category.m_main != in_main_category)
                {
                    continue;
                }
                // MAX works as a wildcard on either side: a row with sub MAX matches any requested
                // sub, and a request with MAX accepts every row of the main category.
                if (info.m_category.m_sub==TalkCategorySub.MAX || in_sub_category==TalkCategorySub.MAX)
                {
                    //どちらかがMAX指定の場合、サブカテゴリーは無視する
                }
                else if (info.m_category.m_sub != in_sub_category)
                {
                    continue;
                }
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Returns Failed only if no callback passed in the first round. It returns OK if a success
        /// was followed by a round with no matching rows or no passing callback, or if linking is
        /// off. It returns TalkEnd when a success links to END.
        /// </summary>
        public SubFlowResult CallSubFlowCommentary(CommentTalkList[] in_list_info, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category, bool in_link_enable = true)
        {
            //カテゴリーに対応する状況から1つ発言(TalkCategorySub.MAXの場合は検知後)。
            //nextが発生したらそれが終了するまでサブフロー内を再帰検索。
            //ENDが発生したら終了。
            SubFlowResult ret = SubFlowResult.Failed;

            TalkCategoryMain main_category = in_main_category;
            TalkCategorySub sub_category = in_sub_category;
            do
            {
                System.Collections.Generic.List<CommentTalkList> talk_info_list = ListupTalk(in_list_info, main_category, sub_category);
                // With no candidates, setting END makes continue fall through to the while test,
                // which exits and keeps the current ret.
                if (talk_info_list.Count==0)
                {
                    main_category = TalkCategoryMain.END;
                    continue;
                }

                //終了条件によってサブフローを終了する
                //リンク項目を持たない場合は終了条件に本当は含まないが、
                //ENDリストがいる時は消すと扱いが面倒＆数がもともと少ないので良しとする。
                main_category = TalkCategoryMain.END;

                // main_category was just preset to END, so if every callback fails, the loop stops
                // after this pass. Callbacks run in array order, and none after the first OK are
                // called.
                foreach (var info in talk_info_list)
                {
                    //成立条件の一致したトークの中で、最も若い番号の物を選ぶ
                    if (info.m_function(info.m_func_args) != CommentFuncResult.OK)
                    {
                        continue;
                    }

                    //サブフロー成功
                    ret = SubFlowResult.OK;

                    if (in_link_enable)
                    {
                        // The next round searches the linked main category with sub MAX, so every
                        // row of that category becomes a candidate.
                        main_category = info.m_next_main_category;
                        //終了リストの指定があった時は、サブカテゴリの指定は無視
                        sub_category = TalkCategorySub.MAX;

                        // The flow is cut short only when this row carries the flag, seat 0's
                        // omo_dora count is below 5, and the last recorded call is a kan.
                        if (Util.BitCheck(info.m_func_args.m_flag, TalkEntryFlag.CancelFlowOnKanDora))
                        {
                            GameParameters param = Manager.GameParam;
                            if (param.getRefPlayerBySeat(0).bakyou.omo_dora.Count < 5)
                            {
                                GameParameters.NakiInfo last_naki;
                                if (param.GetLastNakiInfo(out last_naki)
                                    && last_naki.IsKan())
                                {
                                    main_category = TalkCategoryMain.END;
                                }
                            }
                        }

                        // Reaching END through a link, including the kan cancel above, reports
                        // TalkEnd instead of OK.
                        if (main_category == TalkCategoryMain.END)
                        {
                            ret = SubFlowResult.TalkEnd;
                        }
                        else
                        {
                            //見つかったリンク項目から再帰検索
                            talk_info_list = ListupTalk(in_list_info, main_category, sub_category);
                        }
                    }
                    else
                    {
                        // With linking off, the first success ends the flow and ret stays OK.
                        main_category = TalkCategoryMain.END;
                    }

                    break;
                }
            }
            while (main_category != TalkCategoryMain.END);

            return ret;
        }
    }

}
