/*
 * Posts, fetches and deletes subscriber content through the native plugin on top of WUNC_Core.
 * Each public Async method first rejects a missing callback and clones its argument. It then lets
 * base.CoreBefore veto the request, starts the plugin call, which writes asyncId into the clone,
 * and passes the start result to CoreAfter. Only a request that starts successfully is recorded in
 * the static frequency list shared through WUNC_Core. Completions come back through
 * innerCoreCallback. On CHILD_PARENT with success it reissues the same request; otherwise it reads
 * the plugin result and calls the user's callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class WUNC_Subscriber : WUNC_Core
{
    /// <summary>
    /// When true, GuidelineSafeSubscriber lowers the allowed number of fetches per 60 seconds from
    /// 10 to 1; posts and deletes are not affected.
    /// </summary>
    [SerializeField]
    public bool m_Period;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    /// <summary>
    /// On failure contentId is passed as 0, because innerCoreCallback only reads the real id when
    /// ret is true.
    /// </summary>
    public delegate void PostContentCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult, ulong contentId);
    public delegate void DeleteContentCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult);
    /// <summary>
    /// contents is never null: on failure the callback receives an empty outer list.
    /// </summary>
    public delegate void GetContentsCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>> contents);

    public class POSTCONTENT_ARG : WUNC_Core.CORE_ARG
    {
        public WiiUNexPlugin.WUNP_POSTCONTENT_PARAM param;
        public int timeOut;
        public WUNC_Subscriber.PostContentCB callback;
    }

    public class GETCONTENTS_ARG : WUNC_Core.CORE_ARG
    {
        public List<WiiUNexPlugin.WUNP_GETCONTENT_PARAM> paramList = null;
        public int timeOut;
        public WUNC_Subscriber.GetContentsCB callback;
    }

    public class DELETECONTENT_ARG : WUNC_Core.CORE_ARG
    {
        public List<uint> topics = null;
        public ulong contentId;
        public int timeOut;
        public WUNC_Subscriber.DeleteContentCB callback;
    }

    public void PostContentAsync(WUNC_Subscriber.POSTCONTENT_ARG arg)
    {
        bool ret = false;

        if (null == arg.callback)
        {
            WUNC_Core.WUNC_LOG("WUNC::PostContentAsync: Error! no callback");
            return;
        }

        // Everything after this point works on the object returned by Clone, not on the caller's
        // arg; the plugin writes asyncId into that object by ref.
        POSTCONTENT_ARG coreArg = arg.Clone<POSTCONTENT_ARG>();

        // A false result ends the call before the plugin request is started and before anything is
        // added to the frequency list.
        if (base.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_POSTCONTENT, coreArg) == false)
        {
            return;
        }

        ret = WiiUNexPlugin.Subscriber_PostContentAsync(ref coreArg.asyncId, ref coreArg.param, coreArg.timeOut);

        // CoreAfter is called whether or not the plugin call started, so it sees both outcomes.
        base.CoreAfter(ret, coreArg);

        // The return value of GuidelineSafeSubscriber is ignored, so going over the limit only
        // writes a log line and the request still goes ahead.
        if (ret == true)
        {
            GuidelineSafeSubscriber(/*投稿*/1);
        }
    }

    public void GetContentsAsync(WUNC_Subscriber.GETCONTENTS_ARG arg)
    {
        bool ret = false;

        if (null == arg.callback)
        {
            WUNC_Core.WUNC_LOG("WUNC::GetContentsAsync: Error! no callback");
            return;
        }

        GETCONTENTS_ARG coreArg = arg.Clone<GETCONTENTS_ARG>();

        if (base.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS, coreArg) == false)
        {
            return;
        }

        ret = WiiUNexPlugin.Subscriber_GetContentsAsync(ref coreArg.asyncId, ref coreArg.paramList, coreArg.timeOut);

        base.CoreAfter(ret, coreArg);

        if (ret == true)
        {
            // Type 3 takes the type >= 3 branch in GuidelineSafeSubscriber, which is the only
            // branch where m_Period lowers the limit.
            GuidelineSafeSubscriber(/*取得*/3);
        }
    }

    public void DeleteContentAsync(WUNC_Subscriber.DELETECONTENT_ARG arg)
    {
        bool ret = false;

        if (null == arg.callback)
        {
            WUNC_Core.WUNC_LOG("WUNC::DeleteContentAsync: Error! no callback");
            return;
        }

        DELETECONTENT_ARG coreArg = arg.Clone<DELETECONTENT_ARG>();

        if (base.CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_DELETECONTENT, coreArg) == false)
        {
            return;
        }

        ret = WiiUNexPlugin.Subscriber_DeleteContentAsync(ref coreArg.asyncId, ref coreArg.topics, coreArg.contentId, coreArg.timeOut);

        base.CoreAfter(ret, coreArg);

        if (ret == true)
        {
            GuidelineSafeSubscriber(/*削除*/2);
        }
    }

    /// <summary>
    /// Dispatches on coreArg.asyncNum; an asyncNum that matches none of the three cases is silently
    /// ignored.
    /// </summary>
    protected override void innerCoreCallback(bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, WUNC_Core.ASYNCRESULT assetResult, WUNC_Core.CORE_ARG coreArg, CALLBACK_CASE callbackCase)
    {
        switch (coreArg.asyncNum)
        {
            // 投稿
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_POSTCONTENT:
                {
                    // 親子登録処理時
                    if (callbackCase == CALLBACK_CASE.CHILD_PARENT && ret == true)
                    {
                        // Re-entering PostContentAsync clones coreArg again and, if the request
                        // starts, records another post in the frequency list.
                        this.PostContentAsync((WUNC_Subscriber.POSTCONTENT_ARG)coreArg);
                    }
                    // コンテンツ取得時
                    else
                    {
                        // Stays 0 unless the plugin reports success and fills it in from
                        // pluginResult.
                        ulong contentId = 0;

                        if (ret == true)
                        {
                            WiiUNexPlugin.Subscriber_PostContentResult(ref pluginResult, ref contentId);
                        }

                        // 親に返す
                        ((WUNC_Subscriber.POSTCONTENT_ARG)coreArg).callback(ret, assetResult, contentId);
                    }
                }
                break;
            // 取得
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS:
                {
                    // 親子登録処理時
                    if (callbackCase == CALLBACK_CASE.CHILD_PARENT && ret == true)
                    {
                        this.GetContentsAsync((WUNC_Subscriber.GETCONTENTS_ARG)coreArg);
                    }
                    // コンテンツ取得時
                    else
                    {
                        // Created before the ret check so that the callback gets an empty list,
                        // not null, when the request failed.
                        List<List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>> resultContents = new List<List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>>();

                        if (ret == true)
                        {
                            WiiUNexPlugin.Subscriber_GetContentsResult(ref pluginResult, ref resultContents);
                        }

                        // 親に返す
                        ((WUNC_Subscriber.GETCONTENTS_ARG)coreArg).callback(ret, assetResult, resultContents);
                    }
                }
                break;
            // 削除
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_DELETECONTENT:
                {
                    // 親子登録処理時
                    if (callbackCase == CALLBACK_CASE.CHILD_PARENT && ret == true)
                    {
                        this.DeleteContentAsync((WUNC_Subscriber.DELETECONTENT_ARG)coreArg);
                    }
                    // コンテンツ取得時
                    else
                    {
                        ((WUNC_Subscriber.DELETECONTENT_ARG)coreArg).callback(ret, assetResult);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Records one access of the given type (1 post, 2 delete, 3 fetch) and reports whether that
    /// type has gone over its limit in the last 60 seconds. Entries are inserted at index 0, so
    /// times decrease as the index grows. Entries older than the window are cut off the tail, and
    /// only entries of the same type are counted. The list is static, so all subscriber instances
    /// share the same window.
    /// </summary>
    private bool GuidelineSafeSubscriber(int type)
    {
        bool guidelineOver = false;

        WUNC_Core.GUIDELINE_ACCESS_FREQUENCY data = new WUNC_Core.GUIDELINE_ACCESS_FREQUENCY();
        data.type = type;
        // Time.realtimeSinceStartup is not scaled by Time.timeScale, so pausing the game does not
        // stretch the window.
        data.time = Time.realtimeSinceStartup;
        WUNC_Core.s_SafeGuidelineSubscriberList.Insert(0, data);

        // 60秒経過したものを削除
        for (int index = 0; index < WUNC_Core.s_SafeGuidelineSubscriberList.Count; ++index)
        {
            // Because the times decrease, the first entry more than 60 seconds older than the
            // newest one marks where the cut starts, and everything after it is older still.
            // Example: times [100, 70, 39, 20]: index 2 gives 100-39=61>60, so 39 and 20 are
            // removed and 2 entries remain.
            if ((WUNC_Core.s_SafeGuidelineSubscriberList[0].time - WUNC_Core.s_SafeGuidelineSubscriberList[index].time) > 60f)
            {
                WUNC_Core.s_SafeGuidelineSubscriberList.RemoveRange(index, WUNC_Core.s_SafeGuidelineSubscriberList.Count - index);
                break;
            }
        }

        // ガイドライン制限に関わる通信のカウント
        int subscriberGuidelineCount = 0;
        // The count includes the entry just inserted, so the first call of a type counts as 1.
        for (int index = 0; index < WUNC_Core.s_SafeGuidelineSubscriberList.Count; ++index)
        {
            WUNC_Core.GUIDELINE_ACCESS_FREQUENCY targetData = WUNC_Core.s_SafeGuidelineSubscriberList[index];
            if (targetData.type == type)
            {
                ++subscriberGuidelineCount;
            }
        }

        // ガイドラインに関わる制限チェック
        if (type >= 3)
        {
            int checkValue = 10;
            if (this.m_Period == true)
            {
                checkValue = 1;
            }
            // 取得は1分間10回。ただし、投稿システムを使用している場合は1分間に1回
            if (subscriberGuidelineCount > checkValue)
            {
                guidelineOver = true;
                switch (type)
                {
                    case /*取得*/3:
                        WUNC_LOG("コンテンツ取得頻度が1分間10回を越えています");
                        break;
                }
            }
        }
        else
        {
            // 投稿、削除は1分間10回
            if (subscriberGuidelineCount > 10)
            {
                guidelineOver = true;
                switch (type)
                {
                    case /*投稿*/1:
                        WUNC_LOG("コンテンツ投稿頻度が1分間10回を越えています");
                        break;
                    case /*削除*/2:
                        WUNC_LOG("コンテンツ削除頻度が1分間10回を越えています");
                        break;
                }
            }
        }

        return guidelineOver;
    }
}
