/*
 * Wraps the plugin's DataStore settings calls (HTTP thread priority, relay buffer size, HTTP
 * buffer size and data-transfer timeout) as asynchronous requests that report back through
 * caller-supplied delegates. Each public Async method checks for a callback, clones its argument,
 * passes it through CoreBefore, issues the plugin call with the clone's asyncId by reference, and
 * hands the issue result to CoreAfter. Completions come back through innerCoreCallback, which
 * switches on the asyncNum set in CoreBefore to either re-issue the request or invoke the
 * delegate. Inspector-editable settings are stored mostly as text and parsed to uint on demand. A
 * helper counts per-type calls inside a sliding one-minute window.
 */
using UnityEngine;
using UnityEngine.UI;

public class WUNC_DataStore_Core : WUNC_Core
{
    [SerializeField] public bool m_DataStoreCoreFold;
    /// <summary>
    /// Kept as strings and parsed by the matching Get...Setting method. Text that is not a valid
    /// uint, such as "abc", "-1" or an empty string, becomes 0 there rather than raising an error.
    /// </summary>
    [SerializeField] public string m_HTTPThreadPriority = "0";
    /// <summary>
    /// 16384u.ToString() stores the text "16384", which GetRelayBufferSizeSetting parses back to
    /// 16384.
    /// </summary>
    [SerializeField] public string m_RelayBufferSize = 16384u.ToString();
    [SerializeField] public string m_HTTPBufferSize = 32768u.ToString();
    /// <summary>
    /// Bytes-per-second rate paired with m_MinimumTimeoutMilliSecond. Unlike the other settings,
    /// the minimum is an int and is returned without parsing.
    /// </summary>
    [SerializeField] public string m_TimeoutBytesPerSecond = 167u.ToString();
    [SerializeField] public int m_MinimumTimeoutMilliSecond = 60000;

    //////////////////////////////////////// ARG ////////////////////////////////////////

    public class SET_HTTP_THREAD_PRIORITY_ARG : CORE_ARG
    {
        /// <summary>
        /// Forwarded to the plugin as-is. No range check is made here.
        /// </summary>
        public uint priority;
        public SetHTTPThreadPriorityCB callback;
    }

    public class GET_HTTP_THREAD_PRIORITY_ARG : CORE_ARG
    {
        public GetHTTPThreadPriorityCB callback;
    }

    public class SET_RELAYBUFFER_SIZE_ARG : CORE_ARG
    {
        public uint bufferSize;
        public SetRelayBufferSizeCB callback;
    }

    public class GET_RELAYBUFFER_SIZE_ARG : CORE_ARG
    {
        public GetRelayBufferSizeCB callback;
    }

    public class SET_HTTPBUFFER_SIZE_ARG : CORE_ARG
    {
        public uint bufferSize;
        public SetHTTPBufferSizeCB callback;
    }

    public class GET_HTTPBUFFER_SIZE_ARG : CORE_ARG
    {
        public GetHTTPBufferSizeCB callback;
    }

    public class SET_DATATRANSFER_TIMEOUT_ARG : CORE_ARG
    {
        /// <summary>
        /// Passed to the plugin before minimumTimeoutMilliSecond, in the order
        /// DataStore_SetDataTransferTimeout takes them.
        /// </summary>
        public uint timeoutBytesPerSecond;
        public int minimumTimeoutMilliSecond;
        public SetDataTransferTimeoutCB callback;
    }

    /// <summary>
    /// Every delegate receives ret and the ASYNCRESULT. The Get variants add a value, which is 0
    /// whenever ret is false because innerCoreCallback reads the plugin result only on success.
    /// </summary>
    public delegate void SetHTTPThreadPriorityCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void GetHTTPThreadPriorityCB(bool ret, ASYNCRESULT asyncResult, uint priority);
    public delegate void SetRelayBufferSizeCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void GetRelayBufferSizeCB(bool ret, ASYNCRESULT asyncResult, uint bufferSize);
    public delegate void SetHTTPBufferSizeCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void GetHTTPBufferSizeCB(bool ret, ASYNCRESULT asyncResult, uint bufferSize);
    public delegate void SetDataTransferTimeoutCB(bool ret, ASYNCRESULT asyncResult);

    //////////////////////////////////////// OVERRIDE ////////////////////////////////////////


    override public void Awake()
    {
        // Each lifecycle override only forwards to the base class, so all per-frame and startup
        // work happens there.
        base.Awake();
    }

    override public void Start()
    {
        base.Start();
    }

    override public void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    override public void Update()
    {
        base.Update();
    }

    override public void LateUpdate()
    {
        base.LateUpdate();
    }

    //////////////////////////////////////// FUNCTION ////////////////////////////////////////
    
    public void SetHTTPThreadPriorityAsync(SET_HTTP_THREAD_PRIORITY_ARG arg)
    {

        bool issued = false;
        // The callback is checked before anything else. Without one, the request is dropped after
        // a log line: CoreBefore and the plugin are never called and nothing reports back to the
        // caller.
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::SetHTTPThreadPriorityAsync: Error! no callback");
            return;
        }
        // Work is done on a clone, so the asyncId that the plugin writes by reference lands in the
        // clone rather than in the caller's argument object.
        SET_HTTP_THREAD_PRIORITY_ARG cloneArg = arg.Clone<SET_HTTP_THREAD_PRIORITY_ARG>();
        // The async number given here is the key that innerCoreCallback switches on later, so it
        // must match the case that casts coreArg back to this argument type. A false return ends
        // the call silently.
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPTHREADPRIORITY, cloneArg)){ return; }
        WUNC_LOG("WUNC::SetHTTPThreadPriorityAsync::Before cloneArg.priority" + cloneArg.priority);
        // The plugin fills cloneArg.asyncId through the ref parameter. Its bool result, whether
        // the request was issued, goes to CoreAfter.
        issued = WiiUNexPlugin.DataStore_SetHttpThreadPriority(ref cloneArg.asyncId, cloneArg.priority);
        CoreAfter(issued, cloneArg);
        WUNC_LOG("WUNC::SetHTTPThreadPriorityAsync::After cloneArg.priority" + cloneArg.priority);
    }
    
    public void GetHTTPThreadPriorityAsync(GET_HTTP_THREAD_PRIORITY_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::GetHTTPThreadPriorityAsync: Error! no callback");
            return;
        }
        GET_HTTP_THREAD_PRIORITY_ARG cloneArg = arg.Clone<GET_HTTP_THREAD_PRIORITY_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY, cloneArg)) { return; }
        // A getter sends only the id. The priority value is fetched later in innerCoreCallback
        // through DataStore_GetHttpThreadPriorityResult.
        issued = WiiUNexPlugin.DataStore_GetHttpThreadPriority(ref cloneArg.asyncId);
        CoreAfter(issued, cloneArg);
    }

    public void SetRelayBufferSizeAsync(SET_RELAYBUFFER_SIZE_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::SetRelayBufferSizeAsync: Error! no callback");
            return;
        }
        SET_RELAYBUFFER_SIZE_ARG cloneArg = arg.Clone<SET_RELAYBUFFER_SIZE_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETRELAYBUFFERSIZE, cloneArg)) { return; }
        // Any uint, including 0, is passed through unchanged. The plugin alone decides whether the
        // size is acceptable.
        issued = WiiUNexPlugin.DataStore_SetRelayBufferSize(ref cloneArg.asyncId, cloneArg.bufferSize);
        CoreAfter(issued, cloneArg);
    }

    public void GetRelayBufferSizeAsync(GET_RELAYBUFFER_SIZE_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::GetRelayBufferSizeAsync: Error! no callback");
            return;
        }
        GET_RELAYBUFFER_SIZE_ARG cloneArg = arg.Clone<GET_RELAYBUFFER_SIZE_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE, cloneArg)) { return; }
        // The buffer size itself comes back later through DataStore_GetRelayBufferSizeResult in
        // innerCoreCallback.
        issued = WiiUNexPlugin.DataStore_GetRelayBufferSize(ref cloneArg.asyncId);
        CoreAfter(issued, cloneArg);
    }

    public void SetHTTPBufferSizeAsync(SET_HTTPBUFFER_SIZE_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::SetHTTPBufferSizeAsync: Error! no callback");
            return;
        }
        SET_HTTPBUFFER_SIZE_ARG cloneArg = arg.Clone<SET_HTTPBUFFER_SIZE_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPBUFFERSIZE, cloneArg)) { return; }
        // Same flow as the relay buffer setter, using the HTTP buffer async number so that
        // completion lands in the SETHTTPBUFFERSIZE case.
        issued = WiiUNexPlugin.DataStore_SetHttpBufferSize(ref cloneArg.asyncId, cloneArg.bufferSize);
        CoreAfter(issued, cloneArg);
    }

    public void GetHTTPBufferSizeAsync(GET_HTTPBUFFER_SIZE_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::GetHTTPBufferSizeAsync: Error! no callback");
            return;
        }
        GET_HTTPBUFFER_SIZE_ARG cloneArg = arg.Clone<GET_HTTPBUFFER_SIZE_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE, cloneArg)) { return; }
        issued = WiiUNexPlugin.DataStore_GetHttpBufferSize(ref cloneArg.asyncId);
        CoreAfter(issued, cloneArg);
    }

    public void SetDataTransferTimeoutAsync(SET_DATATRANSFER_TIMEOUT_ARG arg)
    {
        bool issued = false;
        if (arg.callback == null)
        {
            WUNC_LOG("WUNC::SetDataTransferTimeoutAsync: Error! no callback");
            return;
        }
        SET_DATATRANSFER_TIMEOUT_ARG cloneArg = arg.Clone<SET_DATATRANSFER_TIMEOUT_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETDATATRANSFERTIMEOUT, cloneArg)) { return; }
        // Both timeout values travel in one request, so a single completion and callback covers
        // them together.
        issued = WiiUNexPlugin.DataStore_SetDataTransferTimeout(ref cloneArg.asyncId, cloneArg.timeoutBytesPerSecond, cloneArg.minimumTimeoutMilliSecond);
        CoreAfter(issued, cloneArg);
    }

    public uint GetHTTPThreadPrioritySetting()
    {
        uint setting = 0u;
        // For example, "32768" yields 32768u, while "  " or "4294967296" (beyond uint range) fail
        // to parse and give 0.
        if (!uint.TryParse(m_HTTPThreadPriority, out setting))
        {
            setting = 0u;
        }
        return setting;
    }
    
    public uint GetRelayBufferSizeSetting()
    {
        uint setting = 0u;
        if (!uint.TryParse(m_RelayBufferSize, out setting))
        {
            setting = 0u;
        }
        return setting;
    }
    
    public uint GetHTTPBufferSizeSetting()
    {
        uint setting = 0u;
        if (!uint.TryParse(m_HTTPBufferSize, out setting))
        {
            setting = 0u;
        }
        return setting;
    }
    
    public uint GetTimeoutBytesPerSecondSetting()
    {
        uint setting = 0u;
        if (!uint.TryParse(m_TimeoutBytesPerSecond, out setting))
        {
            setting = 0u;
        }
        return setting;
    }

    public int GetMinimumTimeoutMilliSecondSetting()
    {
        // Returned directly. Since it is an int set in the inspector, nothing stops it from being
        // negative.
        return m_MinimumTimeoutMilliSecond;
    }


   // Core Callback
    override protected void innerCoreCallback(bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, ASYNCRESULT assetResult, CORE_ARG coreArg, WUNC_Core.CALLBACK_CASE callbackCase)
    {
        // Async numbers that belong to no case in this class fall to the default case and are
        // ignored here.
        switch (coreArg.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPTHREADPRIORITY:
                    
		            // On a MAIN_THREAD_CALLBACK with ret true, the same argument object goes back
		            // through SetHTTPThreadPriorityAsync, which clones it again and runs
		            // CoreBefore and the plugin call once more. Every other combination reaches
		            // the user callback.
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
                        SetHTTPThreadPriorityAsync((SET_HTTP_THREAD_PRIORITY_ARG)coreArg);
		            }
                    else
                    {
                        SET_HTTP_THREAD_PRIORITY_ARG arg = (SET_HTTP_THREAD_PRIORITY_ARG)coreArg;
                        // The user callback receives ret and assetResult unchanged. The plugin
                        // result is not inspected for setters.
                        arg.callback(ret, assetResult);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY:
                    
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
			            GetHTTPThreadPriorityAsync((GET_HTTP_THREAD_PRIORITY_ARG)coreArg);
		            }
                    else
                    {
                        GET_HTTP_THREAD_PRIORITY_ARG arg = (GET_HTTP_THREAD_PRIORITY_ARG)coreArg;
                        uint priority = 0u;
                        // The value is read from pluginResult only when ret is true. Otherwise the
                        // callback gets priority 0, so callers should check ret before trusting
                        // it.
                        if (ret)
                        {
                            WiiUNexPlugin.DataStore_GetHttpThreadPriorityResult(ref pluginResult, ref priority);
                        }
			            arg.callback(ret, assetResult, priority);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETRELAYBUFFERSIZE:
                    
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
                        SetRelayBufferSizeAsync((SET_RELAYBUFFER_SIZE_ARG)coreArg);
		            }
                    else
                    {
                        SET_RELAYBUFFER_SIZE_ARG arg = (SET_RELAYBUFFER_SIZE_ARG)coreArg;
                        arg.callback(ret, assetResult);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE:
                    
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
			            GetRelayBufferSizeAsync((GET_RELAYBUFFER_SIZE_ARG)coreArg);
		            }
                    else
                    {
                        GET_RELAYBUFFER_SIZE_ARG arg = (GET_RELAYBUFFER_SIZE_ARG)coreArg;
                        uint bufferSize = 0u;
                        if (ret)
                        {
                            // The ref read fills bufferSize from the plugin result. On failure
                            // bufferSize stays at its initial 0.
                            WiiUNexPlugin.DataStore_GetRelayBufferSizeResult(ref pluginResult, ref bufferSize);
                        }
			            arg.callback(ret, assetResult, bufferSize);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPBUFFERSIZE:
                    
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
                        SetHTTPBufferSizeAsync((SET_HTTPBUFFER_SIZE_ARG)coreArg);
		            }
                    else
                    {
                        SET_HTTPBUFFER_SIZE_ARG arg = (SET_HTTPBUFFER_SIZE_ARG)coreArg;
                        arg.callback(ret, assetResult);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE:
                    
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
			            GetHTTPBufferSizeAsync((GET_HTTPBUFFER_SIZE_ARG)coreArg);
		            }
                    else
                    {
                        GET_HTTPBUFFER_SIZE_ARG arg = (GET_HTTPBUFFER_SIZE_ARG)coreArg;
                        uint bufferSize = 0u;
                        if (ret)
                        {
                            WiiUNexPlugin.DataStore_GetHttpBufferSizeResult(ref pluginResult, ref bufferSize);
                        }
			            arg.callback(ret, assetResult, bufferSize);
                    }
                    break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETDATATRANSFERTIMEOUT:
                    
		            // Same re-issue rule as the other cases: the main-thread success path calls
		            // SetDataTransferTimeoutAsync again with the stored timeout values.
		            if (callbackCase == WUNC_Core.CALLBACK_CASE.MAIN_THREAD_CALLBACK && ret)
		            {
                        SetDataTransferTimeoutAsync((SET_DATATRANSFER_TIMEOUT_ARG)coreArg);
		            }
                    else
                    {
                        SET_DATATRANSFER_TIMEOUT_ARG arg = (SET_DATATRANSFER_TIMEOUT_ARG)coreArg;
                        arg.callback(ret, assetResult);
                    }
                    break;

            default:
                    break;
        }
    }

   // Guideline Check
    protected bool GuidelineSafeDataStore(int type)
    {
        // Records this call and reports whether calls of the same type within the last 60 seconds
        // exceed the limit: 5 for type 14 and 10 for every other type. The call is recorded even
        // when it returns true.
        bool over = false;
        GUIDELINE_ACCESS_FREQUENCY guide = new GUIDELINE_ACCESS_FREQUENCY();
        guide.type = type;
        guide.time = Time.realtimeSinceStartup;
        // Inserting at index 0 keeps the list newest-first, which the pruning loop below relies
        // on.
        s_SafeGuidelineDataStoreList.Insert(0, guide);

        for (int i = 0; i < s_SafeGuidelineDataStoreList.Count; i++)
        {
            // Every entry is compared with the newest one at index 0. For example, with times 100,
            // 70, 39 and 10, index 2 differs by 61 seconds, so 39 and 10 are removed together and
            // the loop stops.
            if(s_SafeGuidelineDataStoreList[0].time - s_SafeGuidelineDataStoreList[i].time > 60.0f )
            {
                s_SafeGuidelineDataStoreList.RemoveRange(i, s_SafeGuidelineDataStoreList.Count - i);
                break;
            }
        }

        int count = 0;
        // The count includes the entry just inserted. With four earlier type-14 calls in the
        // window, count is 5, which is still not over the limit.
        for (int i = 0; i < s_SafeGuidelineDataStoreList.Count; i++)
        {
            if (s_SafeGuidelineDataStoreList[i].type == type)
            {
                count++;
            }
        }
        // Type 14 alone has the stricter limit of more than 5 calls. Any other value, including
        // types with no log message, uses the limit of more than 10.
        if (type == 14)
        {
            if (count > 5)
            {
                over = true;
                WUNC_LOG("オブジェクト検索頻度が1分間5回を越えています");
            }
        }
        else
        {
            if (count > 10)
            {
                over = true;
                // Only types 1 to 13 have a message here. Other types over the limit still return
                // true, but without logging.
                switch (type)
                {
                    case 1: WUNC_LOG("評価取得頻度が1分間10回を越えています"); break;
                    case 2: WUNC_LOG("評価初期化頻度が1分間10回を越えています"); break;
                    case 3: WUNC_LOG("データ削除頻度が1分間10回を越えています"); break;
                    case 4: WUNC_LOG("メタデータ取得頻度が1分間10回を越えています"); break;
                    case 5: WUNC_LOG("メタデータ変更頻度が1分間10回を越えています"); break;
                    case 6: WUNC_LOG("データ取得頻度が1分間10回を越えています"); break;
                    case 7: WUNC_LOG("データ投稿頻度が1分間10回を越えています"); break;
                    case 8: WUNC_LOG("データ更新頻度が1分間10回を越えています"); break;
                    case 9: WUNC_LOG("評価頻度が1分間10回を越えています"); break;
                    case 10: WUNC_LOG("有効期限更新頻度が1分間10回を越えています"); break;
                    case 11: WUNC_LOG("データ永続化頻度が1分間10回を越えています"); break;
                    case 12: WUNC_LOG("データ非永続化頻度が1分間10回を越えています"); break;
                    case 13: WUNC_LOG("永続化情報取得頻度が1分間10回を越えています"); break;
                }
            }
        }
        return over;
    }

}
