/*
 * Wraps the session layer of the WiiUNexPlugin for a Unity component. Inspector fields hold
 * startup, room-creation and search settings, and the public Async methods forward requests to the
 * plugin's Session_ functions. Awake copies the startup fields into the static s_StartUpSetting,
 * which SetUpStartUpSetting later turns into the plugin's startup structure. Each request checks
 * for a callback, clones its argument, tags it with an async number and passes the plugin's
 * boolean to CoreAfter; the overridden innerCoreCallback later casts the argument by that number
 * and calls the caller's delegate. Create, browse, join and random join start the session first
 * when needed, parking the request in s_CoreArgList and replaying it once startup succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ラッパークラス
/// PIA API用ラッパークラス
/// </summary>
public class WUNA_PiaSession : WUNC_Core
{
    /// <summary>
    /// Number of session attribute slots. It bounds the loops in GetCreateParam and GetSearchParam,
    /// so each six-element list above, each inner list of m_SearchAttributeList, and the plugin's
    /// Attributes and AttributeList collections must hold at least this many entries, or indexing
    /// fails.
    /// </summary>
    public const int MAX_ATTRIBUTE = 6;

    //-----------------------------------------
    //   起動パラメーター関係
    //-----------------------------------------

    /// <summary>
    /// 起動パラメーター折り畳みフラグ
    /// </summary>
    [SerializeField]
    public bool m_FoldStartUpParam = false;

    /// <summary>
    /// ハンドル名
    /// </summary>
    [SerializeField]
    public string m_UseName = "Player Name";

    /// <summary>
    /// 言語
    /// </summary>
    [SerializeField]
    public byte m_Language = 0;

    /// <summary>
    /// ホスト移行モード
    /// </summary>
    [SerializeField]
    public bool m_HostMigrationMode = false;

    // -----------------------------------------------------
    // 起動パラメーター設定
    // -----------------------------------------------------

    /// <summary>
    /// キープアライブパケット送信間隔
    /// </summary>
    [SerializeField]
    public int m_SessionKeepAliveInterval = 1000;

    /// <summary>
    /// 通信相手からのパケットが一定時間(ミリ秒)受け取れない場合、切断とみなす。
    /// </summary>
    [SerializeField]
    public int m_SessionMaxSilenceTime = 10000;

    /// <summary>
    /// 通信速度のチェック方法を指定する。
    /// 0より大きく、1280以下を指定すると、1画面転送分のパケットを使用した帯域チェックを行う。
    /// ただし、最大MTUサイズは1280バイトです。
    /// それ以外を指定すると固定のパケットを使用した帯域チェックを行う。
    /// </summary>
    [SerializeField]
    public int m_BitRateCheckPacketSize = 0;

    /// <summary>
    /// 帯域幅を計測するときの計測期間を指定する。
    /// 期間が短すぎると正しい測定ができない。
    /// </summary>
    [SerializeField]
    public int m_BitRateMeasuringSpan = 1000;

    /// <summary>
    /// アップリンク帯域下限値。
    /// </summary>
    [SerializeField]
    public int m_UplinkBitRateLowerLimit = -1;

    /// <summary>
    /// 帯域チェックをスキップするかどうか
    /// </summary>
    [SerializeField]
    public bool m_IsSkipBitRateCheck = false;

    /// <summary>
    /// [将来実装用]パケット通信の暗号化モード 
    /// </summary>
    [SerializeField]
    public Mode m_CryptoMode;

    // -----------------------------------------------------
    // 設定１：部屋状態の初期値
    // -----------------------------------------------------
    /// <summary>
    /// 部屋条件設定折り畳みフラグ
    /// </summary>
    [SerializeField]
    public bool m_FoldMatchParam = false;

    /// <summary>
    /// プレイ状態の初期値
    /// </summary>
    [SerializeField]
    public string m_GameMode = "0";

    /// <summary>
    /// セッション属性設定
    /// </summary>
    [SerializeField]
    public bool m_AttributeFlag = false;

    /// <summary>
    /// [Not Implements]セッション属性
    /// 6つ固定。不使用の場合は0を入れておく。
    /// </summary>
    [SerializeField]
    public List<string> m_Attribute = new List<string>()
    {
        "0",
        "0",
        "0",
        "0",
        "0",
        "0",
    };

    /// <summary>
    /// ゲームモード開放フラグ
    /// </summary>
    [SerializeField]
    public SessionType m_SystemType;

    /// <summary>
    /// 参加者募集開始／終了フラグ
    /// </summary>
    [SerializeField]
    public bool m_OpenParticipation = true;

    /// <summary>
    /// Session説明文
    /// </summary>
    [SerializeField]
    public string m_Description = string.Empty;

    /// <summary>
    /// 最低ゲーム参加人数
    /// 
    /// 制約：m_MaxParticipants &gt;= m_MinParticipants
    /// </summary>
    [SerializeField]
    public int m_MinParticipants = 1;

    /// <summary>
    /// 最大参加人数
    /// </summary>
    [SerializeField]
    public int m_MaxParticipants = 4;

    /// <summary>
    /// パスワード
    /// </summary>
    [SerializeField]
    public string m_UserPassword = string.Empty;

    /// <summary>
    /// [Not Implements]GEO IP使用フラグ
    /// 今後、GEO IPの特性を詳しく調査後、追加を行う。
    /// </summary>
    [SerializeField]
    public bool m_GeoIp = false;   // Not Implements

    /// <summary>
    /// [Not Implements]切断率
    /// 0-100 %指示
    /// </summary>
    [SerializeField]
    public string m_DisconnectionRate = "0";

    /// <summary>
    /// [Not Implements]国別部屋設定
    /// </summary>
    [SerializeField]
    public string m_NintendoCountryCode = "0";

    /// <summary>
    /// [Not Implements]レーティング値
    /// 0 or 1000以上を指定する。
    /// </summary>
    [SerializeField]
    public string m_RatingValue = "0";

    /// <summary>
    /// [Not Implements]違反率
    /// 0-100 %指示
    /// </summary>
    [SerializeField]
    public string m_ViolationRate = "0";

    // -----------------------------------------------------
    // 設定２：検索条件
    // -----------------------------------------------------

    /// <summary>
    /// 部屋条件オプション折り畳みフラグ
    /// </summary>
    [SerializeField]
    public bool m_FoldSearchParam = false;

    /// <summary>
    /// ゲームモードを検索条件に含めるフラグ
    /// </summary>
    [SerializeField]
    public bool m_UseGameMode = false;

    /// <summary>
    /// ゲームモード
    /// </summary>
    [SerializeField]
    public string m_SearchGameMode = "0";

    /// <summary>
    /// 最低ゲーム参加人数の指定方法
    /// </summary>
    [SerializeField]
    public WUPP_SESSION_PARTICIPANTSMODE m_MinParticipantsType;

    /// <summary>
    /// 最低ゲーム参加人数
    /// </summary>
    [SerializeField]
    public int m_SearchMinParticipants = 1;

    /// <summary>
    /// 最低ゲーム参加人数Range指定（最小値）
    /// </summary>
    [SerializeField]
    public int m_SearchMin0Participants = 1;

    /// <summary>
    /// 最低ゲーム参加人数Range指定（最大値）
    /// </summary>
    [SerializeField]
    public int m_SearchMin1Participants = 1;

    /// <summary>
    /// 最大参加人数の指定方法
    /// </summary>
    [SerializeField]
    public WUPP_SESSION_PARTICIPANTSMODE m_MaxParticipantsType;

    /// <summary>
    /// 最大参加人数
    /// </summary>
    [SerializeField]
    public int m_SearchMaxParticipants = 4;

    /// <summary>
    /// 最大参加人数Range指定（最小値）
    /// </summary>
    [SerializeField]
    public int m_SearchMax0Participants = 4;

    /// <summary>
    /// 最大参加人数Range指定（最大値）
    /// </summary>
    [SerializeField]
    public int m_SearchMax1Participants = 4;

    /// <summary>
    /// セッション属性を検索条件に含めるフラグ
    /// </summary>
    [SerializeField]
    public bool m_SearchAttributeFlag = false;

    /// <summary>
    /// セッション属性を検索条件に含めるか
    /// </summary>
    [SerializeField]
    public List<bool> m_UseSearchAttr = new List<bool>()
    {
        false,
        false,
        false,
        false,
        false,
        false,
    };

    /// <summary>
    /// セッション属性type
    /// </summary>
    [SerializeField]
    public List<WUPP_SESSION_ATTRIBUTEMODE> m_SearchAttrType = new List<WUPP_SESSION_ATTRIBUTEMODE>()
    {
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
        WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NONE,
    };

    /// <summary>
    /// セッション属性
    /// </summary>
    [SerializeField]
    public List<string> m_SearchAttr = new List<string>()
    {
        "0",
        "0",
        "0",
        "0",
        "0",
        "0",
    };

    /// <summary>
    /// セッション属性Range指定（最小値）
    /// </summary>
    [SerializeField]
    public List<string> m_SearchAttr0 = new List<string>()
    {
        "0",
        "0",
        "0",
        "0",
        "0",
        "0",
    };

    /// <summary>
    /// セッション属性Range指定（最大値）
    /// </summary>
    [SerializeField]
    public List<string> m_SearchAttr1 = new List<string>()
    {
        "0",
        "0",
        "0",
        "0",
        "0",
        "0",
    };

    /// <summary>
    /// セッション属性リスト
    /// </summary>
    [SerializeField]
    public List<List<string>> m_SearchAttributeList = new List<List<string>>()
    {
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
        new List<string>()
        {
            "0",
            "0",
            "0",
            "0",
            "0",
            "0",
        },
    };

    /// <summary>
    /// ゲームモードの開放モード
    /// </summary>
    [SerializeField]
    public SessionType m_SearchSystemType;

    /// <summary>
    /// ゲームモードの除外指定
    /// </summary>
    [SerializeField]
    public bool m_ExcludeLock = false;

    /// <summary>
    /// ゲームモードの参加可能人数の空きがある条件での検索
    /// </summary>
    [SerializeField]
    public bool m_VacantOnly = false;

    /// <summary>
    /// ゲームモードの呼び出し者除外
    /// </summary>
    [SerializeField]
    public bool m_ExcludeNonHostPrincipalId = false;

    /// <summary>
    /// ユーザーパスワードパスワードの除外指定。
    /// trueを指定した場合は、パスワードの設定されていないセッションが返る。
    /// </summary>
    [SerializeField]
    public bool m_UseUserPassword = false;

    /// <summary>
    /// 検索結果を取得する本数
    /// </summary>
    [SerializeField]
    public string m_ResultRangeSize = "10";

    /// <summary>
    /// 検索結果 オフセット
    /// </summary>
    [SerializeField]
    public string m_ResultRangeOffset = "0";

    /// <summary>
    /// 入室をまとめて行うかどうか
    /// </summary>
    [SerializeField]
    public bool m_JointSession = false;

    // -----------------------------------------------------
    // 参加者選出
    // -----------------------------------------------------

    /// <summary>
    /// 部屋の選択方法
    /// </summary>
    [SerializeField]
    public SelectionMethod m_SelectionMethod;

    // -----------------------------------------------------
    // 設定３：スコア計算モード
    // -----------------------------------------------------

    /// <summary>
    /// [Not Implements]GEO IP使用フラグ
    /// 今後、GEO IPの特性を詳しく調査後、追加を行う。
    /// </summary>
    [SerializeField]
    public bool m_SearchGeoIp = false;   // Not Implements

    /// <summary>
    /// [不使用]スコア初版
    /// </summary>
    [SerializeField]
    public string m_ScoreSettingIndex = "0";

    /// <summary>
    /// [Not Implements]切断率
    /// 0-100 %指示
    /// </summary>
    [SerializeField]
    public string m_SearchDisconnectionRate = "0";

    /// <summary>
    /// [Not Implements]国別部屋設定
    /// </summary>
    [SerializeField]
    public string m_SearchNintendoCountryCode = "0";

    /// <summary>
    /// [Not Implements]レーティング値
    /// 0 or 1000以上を指定する。
    /// </summary>
    [SerializeField]
    public string m_SearchRatingValue = "0";

    /// <summary>
    /// [Not Implements]違反率
    /// 0-100 %指示
    /// </summary>
    [SerializeField]
    public string m_SearchViolationRate = "0";

    /// <summary>
    /// Static, so every WUNA_PiaSession instance shares one startup setting. Whichever instance
    /// last ran Awake, ResetSessionStartUpParam or SetSessionStartUpParam decides the values that
    /// SetUpStartUpSetting reads. Being a struct, it is stored by value, although its token list is
    /// still a shared reference.
    /// </summary>
    private static PIASESSIONSTART_UP_SETTING s_StartUpSetting;
    /// <summary>
    /// Single static listener for session-update data, invoked by PiaSessionUpdateCallback after
    /// each queued update. SetSessionUpdateCallback, or a request argument that carries
    /// sessionUpdateCB, replaces it rather than chaining onto it.
    /// </summary>
    private static SessionUpdateCB s_SessionUpdateCallback = null;

    /// <summary>
    /// Awakeメソッドです。
    /// 基底クラスで行われている初期化と、起動パラメーター生成を行います。
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Snapshots the Inspector values into s_StartUpSetting, so later edits to those fields do
        // not affect startup until ResetSessionStartUpParam runs. m_GameServerId must parse as
        // hexadecimal here, or Convert.ToUInt32 throws and the rest of Awake is skipped.
        GetSessionStartUpParam(ref s_StartUpSetting);
    }

    /// <summary>
    /// Startメソッドです。
    /// Awake処理を抜けた場合に、基底クラスの処理を行います。
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// OnApplicationQuit
    /// Unity終了時、終了ログ出力を行います。
    /// </summary>
    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    /// <summary>
    /// Updateメソッドです。
    /// 基底クラスの処理を行い、コールバック登録を行います。
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Draining the queue here runs station-list updates and the listener from Unity's Update,
        // which means on the main thread and once per frame.
        if (s_PiaSessionUpdateList.Count > 0)
        {
            WUNC_LOG("session update.count " + s_PiaSessionUpdateList.Count);
            // Count is re-read on every iteration, so entries appended by a callback during the
            // loop are handled in this same pass, before the Clear.
            for (int i = 0; i < s_PiaSessionUpdateList.Count; ++i)
            {
                // Each queued WUPP_SESSION_UPDATEDATA goes first to the station list and then to
                // the listener, in queue order.
                PiaSessionUpdateCallback(s_PiaSessionUpdateList[i]);
            }
            // The list is cleared once after the loop, not per item. If a callback throws, the
            // exception leaves Update before this line and the whole batch, including entries
            // already handled, is replayed next frame.
            s_PiaSessionUpdateList.Clear();
            WUNC_LOG("session update.end " + s_PiaSessionUpdateList.Count);
        }
    }
    /// <summary>
    /// LateUpdateメソッドです。
    /// 基底クラスの処理を行います。
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    /// <summary>
    /// セッション情報更新時のコールバックを登録する。
    /// </summary>
    public static void SetSessionUpdateCallback(SessionUpdateCB callback)
    {
        // Overwrites any listener installed earlier, including one taken from a request argument's
        // sessionUpdateCB. Passing null stops PiaSessionUpdateCallback from forwarding updates;
        // the station list is still updated.
        s_SessionUpdateCallback = callback;
    }

    /// <summary>
    /// 起動パラメータ設定を外部から渡したものに差し替えます。
    /// </summary>
    public void SetSessionStartUpParam(PIASESSIONSTART_UP_SETTING startUpArg)
    {
        // Replaces the Inspector-derived settings with a copy of the passed struct. Only silence
        // time, keep-alive interval, host migration, player name and language reach the plugin
        // through SetUpStartUpSetting. matchMakeGameId is recomputed from m_GameServerId whatever
        // value is passed here.
        s_StartUpSetting = startUpArg;
    }

    /// <summary>
    /// セッションの初期化を行います。NEX_StartUp（セッション拡張含む）
    /// 使用する前に、CoreMakeStationCache を呼ぶ必要があります。
    /// </summary>
    public void PiaSessionStartUpAsync(ref PIASESSION_START_ARG arg)
    {
        // Unlike create, browse and join, this entry point calls neither CoreBefore nor
        // Session_IsStartUped. The ref parameter is only read, because the request travels as a
        // clone.
        bool ret = false;

        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionStartUpAsync: Error! no callback");
            // A request without a callback is dropped after this log line. Nothing is sent to the
            // plugin and no delegate is called, so the log is the caller's only signal; every
            // method below that performs this check behaves the same way.
            return;
        }

        // Built fresh on each call from s_StartUpSetting, so it reflects the latest Awake,
        // ResetSessionStartUpParam or SetSessionStartUpParam.
        var setting = SetUpStartUpSetting();

        // The clone, not the caller's object, carries the asyncId filled in by the plugin call.
        // Its STARTUP asyncNum makes innerCoreCallback cast it back to PIASESSION_START_ARG when
        // the result arrives.
        var sendArg = arg.Clone<PIASESSION_START_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_STARTUP;

        // 非同期API実行
        ret = Session_Startup(ref sendArg.asyncId, setting.matchMakeGameId, ref setting);
        // CoreAfter receives both the plugin's immediate boolean and the clone, so what happens
        // when the call is refused is decided there, not in this method.
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションを終了します。
    /// NEX_CleanUp（セッション拡張含む）を実行します。
    /// </summary>
    public void PiaSessionCleanUpAsync(PIASESSION_CLEAN_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionCleanUpAsync: Error! no callback");
            return;
        }

        // Tagged CLEANUP, so innerCoreCallback calls this clone's callback when reached with any
        // case other than SESSION_LEAVE. PiaSessionLeaveAndCleanAsync reuses this method as the
        // second step of its chain.
        var sendArg = arg.Clone<PIASESSION_CLEAN_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP;

        bool ret = Session_Cleanup(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// ランダムマッチを行う。
    /// 事前に、セッションの初期化が完了している必要あり、
    /// セッション検索を行い、結果が０件だった場合に、新規部屋を作成する。
    /// </summary>
    public void PiaSessionRandomJoinAsync(RANDOM_SESSION_ARG arg)
    {
        // Runs in two passes when the session is not yet started. The first pass queues a startup
        // and returns; after a successful startup, innerCoreCallback calls this method again with
        // the stored argument. If the startup fails, the callback receives false with bitrate 0.
        bool ret = false;

        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionRandomJoinAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<RANDOM_SESSION_ARG>();
        // CoreBefore can stop the request, and then nothing is sent. On the replay pass it is
        // called again with the already stored clone, which is cloned once more above.
        if (!CoreBefore(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOM, sendArg))
        {
            return;
        }

        // False means one of two things: a startup was just queued and this request parked in
        // s_CoreArgList, or the startup call was refused and CoreErrorCB was given the request. In
        // both cases this pass ends here.
        if (!innerSessionStartUp(sendArg))
        {
            return;
        }
        // Reached only once the session is started, so a deferred request installs its listener
        // during the replay. The listener replaces the previous static one rather than adding to
        // it.
        if (sendArg.sessionUpdateCB != null)
        {
            // Storing Invoke wraps the delegate that sendArg.sessionUpdateCB holds right now, so
            // reassigning that field later does not change the installed listener.
            s_SessionUpdateCallback = sendArg.sessionUpdateCB.Invoke;
        }

        // 非同期API実行
        ret = Session_JoinRandomSessionAsync(ref sendArg.asyncId, ref sendArg.createSetting, ref sendArg.searchSettingList);
        // Both settings are passed by ref from the clone, so any field the plugin reassigns
        // changes the clone, not the caller's original argument.
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 進行中のランダムマッチ処理をキャンセルする。
    /// </summary>
    public void PiaSessionRandomJoinCancelAsync(RANDOM_SESSION_CANCEL_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionRandomJoinCancelAsync: Error! no callback");
            return;
        }

        // Cancel requests skip CoreBefore and the startup check, so they go straight to the plugin
        // even when no session has been started.
        var sendArg = arg.Clone<RANDOM_SESSION_CANCEL_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOINRANDOM;

        bool ret = Session_CancelJoinRandomSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションの新規作成を行う。
    /// 事前に、セッションの初期化が完了している必要あり。
    /// </summary>
    public void PiaSessionCreateAsync(CREATE_SESSION_ARG arg)
    {
        // Uses the same two-pass startup handling as PiaSessionRandomJoinAsync. The CREATE case of
        // innerCoreCallback replays the request after a successful startup; otherwise it reports
        // the result with no extra payload.
        bool ret = false;

        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionCreateAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<CREATE_SESSION_ARG>();
        if (!CoreBefore(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CREATE, sendArg))
        {
            return;
        }

        if (!innerSessionStartUp(sendArg))
        {
            return;
        }
        if (sendArg.sessionUpdateCB != null)
        {
            s_SessionUpdateCallback = sendArg.sessionUpdateCB.Invoke;
        }

        // 非同期API実行
        ret = Session_CreateSessionAsync(ref sendArg.asyncId, ref sendArg.createSetting);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションの検索を行う。
    /// 事前に、セッションの初期化が完了している必要あり。
    /// </summary>
    public void PiaSessionBrowseAsync(BROWSE_SESSION_ARG arg)
    {
        // Defers for startup like create and join, but installs no session-update listener. The
        // BROWSE case reads the found sessions only on success, so a failure delivers an empty
        // list rather than null.
        bool ret = false;

        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionBrowseAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<BROWSE_SESSION_ARG>();
        if (!CoreBefore(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_BROWSE, sendArg))
        {
            return;
        }

        if (!innerSessionStartUp(sendArg))
        {
            return;
        }

        // 非同期API実行
        ret = Session_BrowseSessionAsync(ref sendArg.asyncId, ref sendArg.searchSetting);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションへの入室を行う。
    /// 事前に、セッションの初期化が完了している必要あり。
    /// </summary>
    public void PiaSessionJoinAsync(JOIN_SESSION_ARG arg)
    {
        // Follows the create and random-join pattern. The JOIN case of innerCoreCallback delivers
        // the bitrate read by Session_JoinSessionResult, or 0 when ret is false.
        bool ret = false;

        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionJoinAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<JOIN_SESSION_ARG>();
        if (!CoreBefore(WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOIN, sendArg))
        {
            return;
        }

        if (!innerSessionStartUp(sendArg))
        {
            return;
        }
        if (sendArg.sessionUpdateCB != null)
        {
            s_SessionUpdateCallback = sendArg.sessionUpdateCB.Invoke;
        }

        // 非同期API実行
        ret = Session_JoinSessionAsync(ref sendArg.asyncId, ref sendArg.joinSetting);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 進行中の入室処理をキャンセルする。
    /// </summary>
    public void PiaSessionJoinCancelAsync(JOIN_CANCEL_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionJoinCancelAsync: Error! no callback");
            return;
        }

        // Like the random-join cancel, this goes to the plugin without CoreBefore or a startup
        // check.
        var sendArg = arg.Clone<JOIN_CANCEL_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOIN;

        bool ret = Session_CancelJoinSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションから離脱を行う。
    /// </summary>
    public void PiaSessionLeaveAsync(LEAVE_SESSION_ARG arg)
    {
        // Unlike its siblings, this method has no callback check and sends the request even when
        // callback is null. The result is forwarded by the LEAVE case of innerCoreCallback.
        var sendArg = arg.Clone<LEAVE_SESSION_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_LEAVE;

        bool ret = Session_LeaveSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッションから離脱を行う(切断後、Cleanする)
    /// </summary>
    public void PiaSessionLeaveAndCleanAsync(PIASESSION_CLEAN_ARG cleanUpArg)
    {
        // 入力データチェック
        if (cleanUpArg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionLeaveAndCleanAsync: Error! no callback");
            return;
        }
        // This clone is the argument that finally receives the cleanup result, whether the chain
        // runs through a leave first or goes straight to PiaSessionCleanUpAsync.
        var sendArg = cleanUpArg.Clone<PIASESSION_CLEAN_ARG>();

        // Any station ID other than this constant sends a leave before the cleanup; with exactly
        // this value the method goes straight to cleanup.
        if (GetStationID() != 0xFFFFFFFFFFFFFFFDul)
        {
            WUNC_LOG("U::Pia PiaSessionLeaveAndCleanAsync. Leave.");
            // セッションに参加している場合はセッションから離脱する
            var leaveArg = new LEAVE_SESSION_ARG();
            // The leave is tagged CLEANUP rather than LEAVE, and its callback is the internal
            // bridge, so its completion continues the chain instead of reporting a finished leave
            // to the caller.
            leaveArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP;
            leaveArg.callback = innerPiaSessionFromLeaveToCleanCallBack;

            // 非同期API実行
            bool ret = Session_LeaveSessionAsync(ref leaveArg.asyncId);
            // If the plugin refuses the leave, execution falls through to a direct cleanup, as if
            // no session were joined.
            if (ret)
            {
                // On success the leave is registered directly with innerSessionPluginCB, not
                // through CoreAfter, so its result reaches
                // innerPiaSessionFromLeaveToCleanCallBack.
                leaveArg.coreCallback = innerSessionPluginCB;
                // 終了通知の受けとり設定
                AddNexResultCallback(leaveArg.asyncId, leaveArg.coreCallback);
                // 引数管理リストに追加
                s_CoreArgList.Add(leaveArg);
                // クリーンアップ時、セッション、NEXのクリーンアップをあわせて行うので、クリーンアップの引数へ離脱の引数コピー
                sendArg.asyncId = leaveArg.asyncId;
                // The cleanup clone shares the leave's asyncId, and leaveArg is added to
                // s_CoreArgList first. innerSessionPluginCB's Find therefore takes leaveArg, and
                // the bridge's later Find with the same asyncId takes this clone; reversing the
                // two Add calls would give the first Find the cleanup argument instead.
                sendArg.asyncNum = leaveArg.asyncNum;
                s_CoreArgList.Add(sendArg);
                // The cleanup is issued later, from innerCoreCallback's CLEANUP case, once the
                // leave completes.
                return;
            }
        }

        // セッションに参加していない場合
        PiaSessionCleanUpAsync(sendArg);
    }


    /// <summary>
    /// 新規入室の受付開始
    /// ※非推奨：新規入室を受付開始する前に、OM_GetLockFlag()でロック状態が変更可能かをチェックしてください。
    /// @note 新規に部屋にコネクトできるようにする。
    /// @note グループ管理側のロック状態は WiiUNexPlugin.WUNP_R_SessionPrincipalInfo.IsGatheringLocked で確認できる。
    /// </summary>
    public void PiaSessionOpenParticipationAsync(OPEN_PARTICIPATION_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionOpenParticipationAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<OPEN_PARTICIPATION_ARG>();
        // This request and the later state-changing ones (participation, open and close, settings,
        // attributes, application data, passwords, priority) skip CoreBefore and the startup
        // check. Each one tags its clone and leaves innerCoreCallback to call the matching
        // delegate.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPENPARTICIPATION;

        // 非同期API実行
        bool ret = Session_OpenParticipationAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 新規入室の受付終了
    /// ※非推奨：新規入室を受付開始する前に、OM_GetLockFlag()でロック状態が変更可能かをチェックしてください。
    /// @note 新規に部屋にコネクトできないようにする。
    /// @note グループ管理側のロック状態は WiiUNexPlugin.WUNP_R_SessionPrincipalInfo.IsGatheringLocked で確認できる。
    /// @note bitRateはstatus_Closedが入ってくる
    /// </summary>
    public void PiaSessionCloseParticipationAsync(CLOSE_PARTICIPATION_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionCloseParticipationAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<CLOSE_PARTICIPATION_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSEPARTICIPATION;

        // 非同期API実行
        bool ret = Session_CloseParticipationAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 新規に部屋にコネクトできるようにする。
    /// @note グループ管理側を開放状態に設定する。（ロック状態はFALSE）
    /// @note グループ管理側のロック状態は WiiUNexPlugin.WUNP_R_SessionPrincipalInfo.IsGatheringLocked で確認できる。
    /// @note セッション開始（JoinSession, CreateSession、OK）から１回、クローズ（Leave、Clean、OK）の間に複数回呼び出すことができる。
    /// </summary>
    public void PiaSessionOpenAsync(OPEN_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionOpenAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<OPEN_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPEN;

        // 非同期API実行
        bool ret = Session_OpenSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 新規に部屋にコネクトできないようにする。
    /// @note グループ管理側を開放状態に設定する。（ロック状態はTRUE）
    /// @note グループ管理側のロック状態は WiiUNexPlugin.WUNP_R_SessionPrincipalInfo.IsGatheringLocked で確認できる。
    /// @note セッション開始（JoinSession, CreateSession、OK）から１回、クローズ（Leave、Clean、OK）の間に複数回呼び出すことができる。
    /// @note MatchMaking::M_SetConnectionLockFlag、M_IterateM_ConnectionLockFlagAsync 内部から呼んではいけません。
    /// @note bitRateはstatus_Openedが入ってくる。
    /// </summary>
    public void PiaSessionCloseAsync(CLOSE_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionCloseAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<CLOSE_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSE;

        // 非同期API実行
        bool ret = Session_CloseSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッション情報更新処理を行う。
    /// </summary>
    public void PiaSessionUpdateSettingAsync(UPDATE_SESSION_SETTING_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionUpdateSettingAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<UPDATE_SESSION_SETTING_ARG>();
        // The settings travel by ref from the clone, so the plugin receives the values the caller
        // put in param before cloning.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESESSIONSETTING;

        // 非同期API実行
        bool ret = Session_UpdateSessionSettingAsync(ref sendArg.asyncId, ref sendArg.param);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// プレイ状態（属性値）を変更する。
    /// </summary>
    public void PiaSessionModifyAttributeAsync(MODIFY_ATTRIBUTE_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionModifyAttributeAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<MODIFY_ATTRIBUTE_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_MODIFYATTRIBUTE;

        // 非同期API実行
        bool ret = Session_ModifyAttributeAsync(ref sendArg.asyncId, sendArg.attributeIndex, sendArg.newValue);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// アプリケーションデータ更新
    /// </summary>
    public void PiaSessionUpdateApplicationDataAsync(UPDATE_APPLICATIONDATA_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionUpdateApplicationDataAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<UPDATE_APPLICATIONDATA_ARG>();
        // appData is passed by ref from the clone, so the plugin sees the byte array referenced by
        // the clone's field.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATEAPPLICATIONDATA;

        // 非同期API実行
        bool ret = Session_UpdateApplicationDataAsync(ref sendArg.asyncId, ref sendArg.appData);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// システム生成の仮パスワード発行
    /// 遊んでいるゲームとは関係のないパスワードが生成され、ホストのsystemPassword内に格納されます。（NEXコアのユーザーパスワードとは別のものです）
    /// </summary>
    public void PiaSessionGenerateSystemPasswordAsync(GENERATE_SYSTEM_PASSWORD_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionGenerateSystemPasswordAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<GENERATE_SYSTEM_PASSWORD_ARG>();
        // The GENERATE_SYSTEMPASSWORD case reads the new password only on success, so a failed
        // request delivers string.Empty to the callback.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GENERATE_SYSTEMPASSWORD;

        // 非同期API実行
        bool ret = Session_GenerateSystemPasswordAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// システム生成の仮パスワードクリアパスワード発行
    /// GenerateSystemPasswordで確定されていたパスワードをクリアします。
    /// </summary>
    public void PiaSessionClearSystemPasswordAsync(CLEAR_SYSTEM_PASSWORD_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionClearSystemPasswordAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<CLEAR_SYSTEM_PASSWORD_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEAR_SYSTEMPASSWORD;

        // 非同期API実行
        bool ret = Session_ClearSystemPasswordAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// システム生成の仮パスワード取得
    /// </summary>
    public void PiaSessionGetSystemPasswordAsync(GET_SYSTEM_PASSWORD_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionGetSystemPasswordAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<GET_SYSTEM_PASSWORD_ARG>();
        // The GET_SYSTEMPASSWORD case reads the password with
        // Session_GetSessionSystemPasswordResult only when ret is true, and otherwise passes
        // string.Empty.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GET_SYSTEMPASSWORD;

        // 非同期API実行
        bool ret = Session_GetSessionSystemPassword(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 部屋の選択優先度を更新します。
    /// 本メソッドで決定した選択優先度は NEX_[StartUp&#124;CleanUp] までの有効です。
    /// </summary>
    public void PiaSessionUpdateSelectionPriorityAsync(UPDATE_PRIORITY_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionUpdateSelectionPriorityAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<UPDATE_PRIORITY_ARG>();
        // priority is a byte, so only values 0 to 255 can be requested.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESELECTIONPRIORITY;

        // 非同期API実行
        bool ret = Session_UpdateSelectionPriority(ref sendArg.asyncId, sendArg.priority);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 部屋の優先度更新の可能かどうかを確認する。
    /// </summary>
    public void PiaSessionIsUpdateSelectionPriorityAsync(IS_UPDATE_PRIORITY_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionIsUpdateSelectionPriorityAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<IS_UPDATE_PRIORITY_ARG>();
        // Differs from the update request only in its asyncNum. The outcome is reported through
        // the ret flag and ASYNCRESULT, with no extra payload.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_ISUPDATABLESELECTIONPRIORITY;

        // 非同期API実行
        bool ret = Session_IsUpdatableSelectionPriority(ref sendArg.asyncId, sendArg.priority);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 入室をまとめて行うランダムマッチを行う。
    /// 事前に、セッションの初期化が完了している必要あり、
    /// セッション検索を行い、結果が０件だった場合に、新規部屋を作成する。
    /// ArgumentException:不正な引数です｡
    /// ArgumentOutOfRangeException:引数が範囲外の値です｡
    /// InvalidOperationException:実行に適した状態ではありません｡
    /// NotSupportedException:現在のOSバージョンではサポートしていないAPI関数です｡
    /// NullReferenceException:セッションマネージャーが生成されていません｡
    /// </summary>
    public void PiaSessionJointRandomJoinAsync(RANDOM_JOINTSESSION_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionJointRandomJoinAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<RANDOM_JOINTSESSION_ARG>();
        // Unlike PiaSessionRandomJoinAsync, there is no CoreBefore, no automatic startup and no
        // session-update listener, so the session must already be started. The
        // JOINRANDOMJOINTSESSION case passes only ret and the result.
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOMJOINTSESSION;

        // 非同期API実行
        bool ret = Session_JoinRandomJointSessionAsync(ref sendArg.asyncId, ref sendArg.createSetting, ref sendArg.searchSettingList);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// 入室をまとめて行うセッション（joint）を破棄する。
    /// ArgumentException:不正な引数です｡
    /// ArgumentOutOfRangeException:引数が範囲外の値です｡
    /// InvalidOperationException:実行に適した状態ではありません｡
    /// NotSupportedException:現在のOSバージョンではサポートしていないAPI関数です｡
    /// NullReferenceException:セッションマネージャーが生成されていません｡
    /// </summary>
    public void PiaSessionDestroyJointAsync(DESTORY_JOINTSESSION_ARG arg)
    {
        // 入力データチェック
        if (arg.callback == null)
        {
            WUNC_LOG("WUNA::PiaSessionDestroyJointAsync: Error! no callback");
            return;
        }

        var sendArg = arg.Clone<DESTORY_JOINTSESSION_ARG>();
        sendArg.asyncNum = WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_DESTROYJOINTSESSION;

        // 非同期API実行
        bool ret = Session_DestroyJointSessionAsync(ref sendArg.asyncId);
        CoreAfter(ret, sendArg);
    }

    /// <summary>
    /// セッション　ホスト状態確認メソッド
    /// </summary>
    public bool IsSessionHost()
    {
        return Session_IsHost();
    }

    /// <summary>
    /// セッションIDの取得メソッド
    /// </summary>
    public uint GetSessionID()
    {
        // Starts at 0, which is what the caller gets unless Session_GetSessionId writes an ID.
        uint sessionID = 0;
        Session_GetSessionId(ref sessionID);

        return sessionID;
    }

    /// <summary>
    /// 現在のセッションステータスを取得メソッド
    /// </summary>
    public static Status GetSessionStatus()
    {
        // STATUS_NOT_CONNECTED is the value returned unless Session_GetStatus writes another one.
        Status status = Status.STATUS_NOT_CONNECTED;
        Session_GetStatus(ref status);

        return status;
    }

    /// <summary>
    /// ホスト権移行機能（有効／無効）確認メソッド
    /// </summary>
    public static bool IsUsingHostMigration()
    {
        return Session_IsUsingHostMigration();
    }

    /// <summary>
    /// セッションが切断された原因を取得
    /// </summary>
    public static DisconnectReason GetSessionDisconnectReason()
    {
        // UNKNOWN_REASON is returned unless the plugin call writes a reason.
        DisconnectReason reason = DisconnectReason.UNKNOWN_REASON;
        Session_GetSessionDisconnectReason(ref reason);
        return reason;
    }

    /// <summary>
    /// 入室をまとめて行うセッション（joint）のホストかどうかを確認する。
    /// ArgumentException:引数が正しくありません。
    /// NotSupportedException : OSのバージョンが対応していない。
    /// InvalidOperationException : APIの実行に不正な状態。
    /// NullReferenceException : NullReferenceExceptionがスローされた。
    /// </summary>
    public static bool IsJointSessionHost()
    {
        return WiiUNexPlugin.Session_IsJointSessionHost();
    }

    #region 非公開メソッド
    // -----------------------------------------------------
    //   非公開メソッド
    // -----------------------------------------------------

    /// <summary>
    /// 起動パラメーターのセットアップを行う。
    /// </summary>
    WUPP_SESSION_STARTUPSETTING SetUpStartUpSetting()
    {
        // Combines two sources. matchMakeGameId is parsed again from m_GameServerId on every call,
        // while silence time, keep-alive, host migration, player name and language come from
        // s_StartUpSetting.
        var setting = new WUPP_SESSION_STARTUPSETTING();
        // Packet size, uplink limit and crypto mode are fixed here, so m_BitRateCheckPacketSize,
        // m_UplinkBitRateLowerLimit and m_CryptoMode reach s_StartUpSetting but not the plugin.
        // bitRateMeasuringSpan and isSkipBitRateCheck are not set here at all.
        setting.bitRateCheckPacketSize = 0;       // Not Implements
        // Hexadecimal parse: "1A2B" gives 6699. A string with non-hex characters throws
        // FormatException, and more than eight significant hex digits throw OverflowException.
        setting.matchMakeGameId = System.Convert.ToUInt32(m_GameServerId, 16);

        setting.cryptoMode = Mode.MODE_NOTHING;     // Not Implements 
        setting.maxSilenceTime = s_StartUpSetting.maxSilenceTime;
        setting.keepAliveSendingInterval = s_StartUpSetting.keepAliveSendingInterval;
        setting.uplinkBitRateLowerLimit = 0;      // Not Implements
        setting.isUsingHostMigration = s_StartUpSetting.bUsingHostMigration;
        setting.playerName = s_StartUpSetting.sessionName;
        setting.language = s_StartUpSetting.language;

        return setting;
    }

    /// <summary>
    /// 現在の保持情報を元に、セッション起動パラメーターを更新する。
    /// </summary>
    public void ResetSessionStartUpParam()
    {
        // Call this after changing Inspector fields at runtime. Until then, startups use the
        // snapshot from Awake or from the last SetSessionStartUpParam.
        GetSessionStartUpParam(ref s_StartUpSetting);
    }

    /// <summary>
    /// セッション起動用パラメーター取得処理
    /// </summary>
    public void GetSessionStartUpParam(ref PIASESSIONSTART_UP_SETTING startUpArg)
    {
        // 起動パラメーター
        startUpArg.matchMakeGameId = System.Convert.ToUInt32(m_GameServerId, 16);
        // Every field except token is written, so a token already set on the passed struct
        // survives. matchMakeGameId uses the same hexadecimal parse as SetUpStartUpSetting.
        startUpArg.bUsingHostMigration = m_HostMigrationMode;                       // ホスト移行モード
        startUpArg.sessionName = m_UseName;                                         // ハンドル名
        startUpArg.language = m_Language;                                           // 語学情報
        // The uint casts wrap negative values: an Inspector value of -1 for silence time or
        // keep-alive becomes 4294967295.
        startUpArg.maxSilenceTime = (uint)m_SessionMaxSilenceTime;                  // 切断とみなす時間
        startUpArg.keepAliveSendingInterval = (uint)m_SessionKeepAliveInterval;     // キープアライブパケット送信間隔
        startUpArg.bitRateCheckPacketSize = m_BitRateCheckPacketSize;               // チェックモード(0の場合、大クライアント)
        startUpArg.bitRateMeasuringSpan = m_BitRateMeasuringSpan;                   // 計測時間
        startUpArg.uplinkBitRateLowerLimit = m_UplinkBitRateLowerLimit;             // 帯域下限値
        startUpArg.isSkipBitRateCheck = m_IsSkipBitRateCheck;                       // 帯域チェックスキップ
        startUpArg.cryptoMode = m_CryptoMode;                                       // 暗号化モード
    }

    /// <summary>
    /// セッション参加用パラメーター取得処理
    /// </summary>
    public void GetRandomSessionParam(ref RANDOM_SESSION_ARG randomSessionArg)
    {
        // 作成用検索情報
        var createSetting = new WUPP_CREATE_SESSION_SETTING();
        // 検索情報
        var searchSetting = new List<WUPP_SESSION_SEARCH_CRITERIA>();

        // Produces one create setting and a search list with exactly one criterion, both built
        // from the Inspector fields. The empty list assigned a few lines below is replaced by
        // searchSetting before the method returns.
        GetCreateParam(ref createSetting);
        randomSessionArg.createSetting = createSetting;
        var searchParam = new WUPP_SESSION_SEARCH_CRITERIA();
        randomSessionArg.searchSettingList = new List<WUPP_SESSION_SEARCH_CRITERIA>();
        GetSearchParam(ref searchParam);
        searchSetting.Add(searchParam);
        randomSessionArg.searchSettingList = searchSetting;

    }

    /// <summary>
    /// セッション参加用パラメーター取得処理
    /// </summary>
    public void GetJointRandomSessionParam(ref RANDOM_JOINTSESSION_ARG jointRandomSessionArg)
    {
        // 作成用検索情報
        var createSetting = new WUPP_CREATE_SESSION_SETTING();
        // 検索情報
        var searchSetting = new List<WUPP_SESSION_SEARCH_CRITERIA>();

        // Same construction as GetRandomSessionParam, filling the joint variant's argument with
        // one create setting and a single search criterion.
        GetCreateParam(ref createSetting);
        jointRandomSessionArg.createSetting = createSetting;
        var searchParam = new WUPP_SESSION_SEARCH_CRITERIA();
        jointRandomSessionArg.searchSettingList = new List<WUPP_SESSION_SEARCH_CRITERIA>();
        GetSearchParam(ref searchParam);
        searchSetting.Add(searchParam);
        jointRandomSessionArg.searchSettingList = searchSetting;
    }

    /// <summary>
    /// セッション生成用パラメーター取得処理
    /// </summary>
    public void GetCreateParam(ref WUPP_CREATE_SESSION_SETTING createSetting)
    {
        // Each numeric text field goes through uint.TryParse with 0 as the fallback. "3" gives 3,
        // while "", "-1", "3.5", "abc" or anything above 4294967295 gives 0.
        uint tmpGameMode = 0;
        if (!uint.TryParse(m_GameMode, out tmpGameMode))
        {
            tmpGameMode = 0;
        }
        createSetting.GameMode = tmpGameMode;                            // ゲームモード
        // The ushort casts truncate silently in the default unchecked context: 70000 becomes 4464,
        // and -1 becomes 65535.
        createSetting.MaxParticipants = (ushort)m_MaxParticipants;      // 最大参加人数 
        createSetting.MinParticipants = (ushort)m_MinParticipants;      // 最低ゲーム参加人数
        createSetting.SessionType = m_SystemType;                        // Session状態
        createSetting.UserPassword = m_UserPassword;                     // パスワード
        createSetting.Description = m_Description;                       // セッション説明文

        // プレイ状態。6つ固定。不使用の場合は0を入れておく。
        for (int index = 0; index < MAX_ATTRIBUTE; ++index)
        {
            // Slot index of Attributes comes from m_Attribute[index], so with the default list
            // every slot is 0.
            uint tmpAttr = 0;
            if (!uint.TryParse(m_Attribute[index], out tmpAttr))
            {
                tmpAttr = 0;
            }
            // Assumes createSetting.Attributes already holds MAX_ATTRIBUTE elements, because this
            // method assigns by index and never allocates it.
            createSetting.Attributes[index] = tmpAttr;
        }

        createSetting.OpenParticipation = m_OpenParticipation;          // 参加者募集開始active/終了inactive
        createSetting.GeoIp = m_GeoIp;                                  // GEO IP使用フラグ  
        uint tmpDisConnectRate = 0;
        if (!uint.TryParse(m_DisconnectionRate, out tmpDisConnectRate))
        {
            tmpDisConnectRate = 0;
        }
        createSetting.DisconnectionRate = tmpDisConnectRate;            // 切断率  
        uint tmpNintendoCountryCode = 0;
        if (!uint.TryParse(m_NintendoCountryCode, out tmpNintendoCountryCode))
        {
            tmpNintendoCountryCode = 0;
        }
        createSetting.NintendoCountryCode = tmpNintendoCountryCode;    // 国別部屋設定
        uint tmpRatingValue = 0; // 今後値を変えたい場合は、こっちで調整
        if (!uint.TryParse(m_RatingValue, out tmpRatingValue))
        {
            tmpRatingValue = 0;
        }
        createSetting.RatingValue = tmpRatingValue;                     // レーティング値  
        uint tmpViolationRate = 0;
        if (!uint.TryParse(m_ViolationRate, out tmpViolationRate))
        {
            tmpViolationRate = 0;
        }
        createSetting.ViolationRate = tmpViolationRate;                 // 違反率  
    }

    /// <summary>
    /// セッション検索用パラメーター取得処理
    /// </summary>
    public void GetSearchParam(ref WUPP_SESSION_SEARCH_CRITERIA searchSetting)
    {
        // Maps the search-side Inspector fields onto one search criterion. Text fields use the
        // same TryParse-or-0 rule as GetCreateParam.
        uint tmpGameMode = 0;
        if (!uint.TryParse(m_SearchGameMode, out tmpGameMode))
        {
            tmpGameMode = 0;
        }
        searchSetting.GameMode = tmpGameMode;

        uint tmpOffset = 0;
        if (!uint.TryParse(m_ResultRangeOffset, out tmpOffset))
        {
            tmpOffset = 0;
        }
        searchSetting.ResultRangeOffset = tmpOffset;

        // A size string that fails to parse yields 0, not the field's default of 10.
        uint tmpResultRangeSize = 0;
        if (!uint.TryParse(m_ResultRangeSize, out tmpResultRangeSize))
        {
            tmpResultRangeSize = 0;
        }
        searchSetting.ResultRangeSize = tmpResultRangeSize;

        searchSetting.SessionType = m_SearchSystemType;

        // The exact value and both range bounds are copied whatever the mode; participantsMode
        // decides which of them counts. The int-to-uint casts wrap negatives, so -1 becomes
        // 4294967295.
        searchSetting.MinParticipants.participantsMode = m_MinParticipantsType;
        searchSetting.MinParticipants.participants = (uint)m_SearchMinParticipants;
        searchSetting.MinParticipants.participantsRangeMin = (uint)m_SearchMin0Participants;
        searchSetting.MinParticipants.participantsRangeMax = (uint)m_SearchMin1Participants;

        searchSetting.MaxParticipants.participantsMode = m_MaxParticipantsType;
        searchSetting.MaxParticipants.participants = (uint)m_SearchMaxParticipants;
        searchSetting.MaxParticipants.participantsRangeMin = (uint)m_SearchMax0Participants;
        searchSetting.MaxParticipants.participantsRangeMax = (uint)m_SearchMax1Participants;

        for (int index = 0; index < MAX_ATTRIBUTE; ++index)
        {
            // Each slot gets a new, empty attributes list, so a mode other than NORMAL or LIST
            // leaves the slot with no values.
            searchSetting.AttributeList[index].attributeMode = m_SearchAttrType[index];
            searchSetting.AttributeList[index].attributes = new List<uint>();
            // NORMAL example: m_SearchAttr[2] = "5" gives slot 2 the attributes [5], and an
            // unparsable string gives [0].
            if (searchSetting.AttributeList[index].attributeMode == WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_NORMAL)
            {
                uint tmpAttribute = 0;
                if (!uint.TryParse(m_SearchAttr[index], out tmpAttribute))
                {
                    tmpAttribute = 0;
                }
                searchSetting.AttributeList[index].attributes.Clear();
                searchSetting.AttributeList[index].attributes.Add(tmpAttribute);
            }
            else if (searchSetting.AttributeList[index].attributeMode == WUPP_SESSION_ATTRIBUTEMODE.ATTRIBUTEMODE_LIST)
            {
                searchSetting.AttributeList[index].attributes.Clear();
                // LIST reads all six entries of m_SearchAttributeList[index], so the slot always
                // gets exactly six candidates, with unparsable entries as 0.
                for (int list = 0; list < MAX_ATTRIBUTE; ++list)
                {
                    uint tmpAttributeList = 0;
                    if (!uint.TryParse(m_SearchAttributeList[index][list], out tmpAttributeList))
                    {
                        tmpAttributeList = 0;
                    }
                    searchSetting.AttributeList[index].attributes.Add(tmpAttributeList);
                }
            }

            // Range bounds are parsed for each slot whatever its mode. For example, m_SearchAttr0
            // "10" and m_SearchAttr1 "20" give that slot min 10 and max 20.
            uint tmp0Attribute = 0;
            if (!uint.TryParse(m_SearchAttr0[index], out tmp0Attribute))
            {
                tmp0Attribute = 0;
            }
            uint tmp1Attribute = 0;
            if (!uint.TryParse(m_SearchAttr1[index], out tmp1Attribute))
            {
                tmp1Attribute = 0;
            }
            searchSetting.AttributeList[index].attributeRangeMax = tmp1Attribute;
            searchSetting.AttributeList[index].attributeRangeMin = tmp0Attribute;
        }

        // The names cross here: m_UseUserPassword feeds ExcludeUserPasswordSet, and m_ExcludeLock
        // feeds OpenedOnly.
        searchSetting.ExcludeUserPasswordSet = m_UseUserPassword;       // ユーザにパスワードが設定されていないもののみを検索結果とする場合はＴＲＵＥを指定する。   
        searchSetting.OpenedOnly = m_ExcludeLock;                       // 参加者募集開始active/終了inactive
        searchSetting.VacantOnly = m_VacantOnly;                        // 空きがある条件での検索
        searchSetting.ExcludeNonHostPid = m_ExcludeNonHostPrincipalId;   // 呼び出し者除外
        // m_SelectionMethod, grouped under participant selection in the Inspector, is sent as part
        // of each search criterion.
        searchSetting.SelectionMethod = m_SelectionMethod;              // 部屋の選択方法

        searchSetting.GeoIp = m_SearchGeoIp;                            // GEO IP使用フラグ
        uint tmpScoreSetting = 0;
        if (!uint.TryParse(m_ScoreSettingIndex, out tmpScoreSetting))
        {
            tmpScoreSetting = 0;
        }
        searchSetting.ScoreSettingIndex = tmpScoreSetting;  // スコア指標初版

        uint tmpDisconnectionRate = 0;
        if (!uint.TryParse(m_SearchDisconnectionRate, out tmpDisconnectionRate))
        {
            tmpDisconnectionRate = 0;
        }
        searchSetting.DisconnectionRate = tmpDisconnectionRate;         // 切断率  
        uint tmpNintendoCountryCode = 0;
        if (!uint.TryParse(m_SearchNintendoCountryCode, out tmpNintendoCountryCode))
        {
            tmpNintendoCountryCode = 0;
        }
        searchSetting.NintendoCountryCode = tmpNintendoCountryCode;    // 国別部屋設定
        uint tmpRatingValue = 0;
        if (!uint.TryParse(m_SearchRatingValue, out tmpRatingValue))
        {
            tmpRatingValue = 0;
        }
        searchSetting.RatingValue = tmpRatingValue;                     // レーティング値  
        uint tmpViolationRate = 0;
        if (!uint.TryParse(m_SearchViolationRate, out tmpViolationRate))
        {
            tmpViolationRate = 0;
        }
        searchSetting.ViolationRate = tmpViolationRate;                 // 違反率
    }

    private bool innerSessionStartUp(CORE_ARG coreArg)
    {
        // Returns true only when the session is already started, telling the caller to send its
        // own request now. Otherwise it tries to start the session and returns false in every
        // case.
        bool ret = false;
        if (!Session_IsStartUped())
        {
            var startupArg = new PIASESSION_START_ARG();
            // The startup argument carries the parked request's asyncNum rather than STARTUP, and
            // its callback is the internal innerStartUpCallBack, not a caller's delegate.
            startupArg.asyncNum = coreArg.asyncNum;
            startupArg.callback = innerStartUpCallBack;

            WUPP_SESSION_STARTUPSETTING setting = SetUpStartUpSetting();

            // 非同期API実行
            ret = Session_Startup(ref startupArg.asyncId, setting.matchMakeGameId, ref setting);
            if (ret)
            {
                // Order matters below: both entries share one asyncId, and List.Find returns the
                // first match. innerSessionPluginCB must take startupArg first, so that
                // innerStartUpCallBack then finds the parked coreArg.
                startupArg.coreCallback = innerSessionPluginCB;
                // 終了通知の受けとり設定
                AddNexResultCallback(startupArg.asyncId, startupArg.coreCallback);
                // 引数管理リストに追加
                s_CoreArgList.Add(startupArg);

                // The parked request adopts the startup's asyncId but keeps its own asyncNum,
                // which innerCoreCallback later uses to replay it.
                coreArg.asyncId = startupArg.asyncId;
                // splistに追加
                s_CoreArgList.Add(coreArg);
            }
            else
            {
                // When the plugin refuses the startup, the request goes to CoreErrorCB and is not
                // parked, so no replay happens.
                CoreErrorCB(coreArg);
            }
            // Returns false even when queueing succeeded, because the caller's own request has not
            // been sent yet.
            return false;
        }
        return true;
    }

    private void innerStartUpCallBack(bool ret, ASYNCRESULT asyncResult)
    {
        // Records the startup's error and return codes on the component and calls
        // InitPiaStationInfoList before resuming the parked request.
        m_NetErrCode = asyncResult.netErrCode;
        m_ReturnCode = asyncResult.returnCode;

        InitPiaStationInfoList();

        AsyncResultLog("PiaSession:: StartUp Async End", ret, asyncResult);
        // innerSessionPluginCB has already removed startupArg, so this Find returns the parked
        // request. Passing it with INIT makes innerCoreCallback replay it on success or report the
        // failure; if nothing matches, the result is only logged.
        CORE_ARG coreArg = s_CoreArgList.Find(item => item.asyncId == asyncResult.asyncId);
        if (coreArg != null)
        {
            s_CoreArgList.Remove(coreArg);
            innerCoreCallback(ret, null, asyncResult, coreArg, CALLBACK_CASE.INIT);
        }

    }
    private void innerPiaSessionFromLeaveToCleanCallBack(bool ret, ASYNCRESULT asyncResult)
    {
        // Second step of the leave-then-clean chain. It records the codes, finds the cleanup clone
        // parked under the leave's asyncId, and passes it with SESSION_LEAVE, which makes
        // innerCoreCallback send the cleanup whatever the leave's outcome.
        m_NetErrCode = asyncResult.netErrCode;
        m_ReturnCode = asyncResult.returnCode;
        AsyncResultLog("PiaSession:: From Leave To Clean Async End", ret, asyncResult);
        CORE_ARG coreArg = s_CoreArgList.Find(item => item.asyncId == asyncResult.asyncId);
        if (coreArg != null)
        {
            s_CoreArgList.Remove(coreArg);
            innerCoreCallback(ret, null, asyncResult, coreArg, CALLBACK_CASE.SESSION_LEAVE);
        }
    }

    private void innerSessionPluginCB(WUNP_ASYNCRESULT result)
    {
        // Serves only the two internally registered requests, the deferred startup and the leave
        // before cleanup. It removes the first entry with the matching asyncId, converts the
        // plugin result to ASYNCRESULT and judges success with IsAsyncSuccess.
        CORE_ARG coreArg = s_CoreArgList.Find(item => item.asyncId == result.asyncId);
        if (coreArg != null)
        {
            s_CoreArgList.Remove(coreArg);
            ASYNCRESULT ar = new ASYNCRESULT(result);
            bool ret = IsAsyncSuccess(ar);
            // Dispatches on the asyncNum the plugin reports, not on the stored argument's. Any
            // other value removes the entry without calling anything.
            switch (result.asyncNum)
            {
                case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_STARTUP:
                    ((PIASESSION_START_ARG)coreArg).callback(ret, ar);
                    break;
                case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_LEAVE:
                    // セッション離脱~切断前に、UDP送信エラー検知により、切断通知を受け取ることがある。
                    ((LEAVE_SESSION_ARG)coreArg).callback(ret, ar);
                    break;
            }
        }
    }
    #endregion

    private void PiaSessionUpdateCallback(WUPP_SESSION_UPDATEDATA newData)
    {
        // ホスト切替中は、変更不可なため。
        if (GetSessionStatus() != WiiUNexPlugin.Status.STATUS_MIGRATING_SESSION)
        {
            // Updates that arrive while the status is STATUS_MIGRATING_SESSION are dropped, not
            // deferred, so they never reach the station list; the listener below still receives
            // them.
            UpdatePiaStationInfoList(newData);
        }

        if (s_SessionUpdateCallback != null)
        {
            s_SessionUpdateCallback(newData);
        }
    }

    protected override void innerCoreCallback(bool ret, WUNP_ASYNCRESULT pluginResult, ASYNCRESULT assetResult, CORE_ARG coreArg, CALLBACK_CASE callbackCase)
    {
        // Routes each completed session request by the stored argument's asyncNum. For create,
        // browse, join and random join, a successful INIT call replays the parked request, while a
        // failed INIT falls through to the caller's delegate with default payloads.
        switch (coreArg.asyncNum)
        {
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOM:
                // On INIT, pluginResult is null. The result readers below run only when ret is
                // true, and a successful INIT has already left here, so they never see null.
                if (callbackCase == CALLBACK_CASE.INIT && ret)
                {
                    PiaSessionRandomJoinAsync((RANDOM_SESSION_ARG)coreArg);
                    break;
                }

                // A successful join fills randomBitRate from Session_JoinRandomSessionResult; a
                // failure reports 0.
                int randomBitRate = 0;
                if (ret)
                {
                    Session_JoinRandomSessionResult(ref pluginResult, ref randomBitRate);
                }

                ((RANDOM_SESSION_ARG)coreArg).callback(ret, assetResult, randomBitRate);
                break;
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOINRANDOM:
                ((RANDOM_SESSION_CANCEL_ARG)coreArg).callback(ret, assetResult);
                break;

            // No INIT branch here, because the joint random join never defers for startup.
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOMJOINTSESSION:
                ((RANDOM_JOINTSESSION_ARG)coreArg).callback(ret, assetResult);
                break;
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_DESTROYJOINTSESSION:
                ((DESTORY_JOINTSESSION_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CREATE:
                if (callbackCase == CALLBACK_CASE.INIT && ret)
                {
                    PiaSessionCreateAsync((CREATE_SESSION_ARG)coreArg);
                    break;
                }
                ((CREATE_SESSION_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_BROWSE:
                if (callbackCase == CALLBACK_CASE.INIT && ret)
                {
                    PiaSessionBrowseAsync((BROWSE_SESSION_ARG)coreArg);
                    break;
                }
                // Created before the check, so the delegate always receives a list, which is empty
                // on failure.
                var infoList = new List<WUPP_SESSION_SESSIONINFO>();
                if (ret)
                {
                    Session_BrowseSessionResult(ref pluginResult, ref infoList);
                }
                ((BROWSE_SESSION_ARG)coreArg).callback(ret, assetResult, infoList);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_JOIN:
                if (callbackCase == CALLBACK_CASE.INIT && ret)
                {
                    PiaSessionJoinAsync((JOIN_SESSION_ARG)coreArg);
                    break;
                }
                // Stays 0 when ret is false; success fills it from Session_JoinSessionResult.
                int bitRate = 0;
                if (ret)
                {
                    Session_JoinSessionResult(ref pluginResult, ref bitRate);
                }
                ((JOIN_SESSION_ARG)coreArg).callback(ret, assetResult, bitRate);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOIN:
                ((JOIN_CANCEL_ARG)coreArg).callback(ret, assetResult);
                break;

            // セッション離脱~切断前に、UDP送信エラー検知により、切断通知を受け取ることがある。
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_LEAVE:
                ((LEAVE_SESSION_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPENPARTICIPATION:
                ((OPEN_PARTICIPATION_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSEPARTICIPATION:
                ((CLOSE_PARTICIPATION_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_OPEN:
                ((OPEN_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLOSE:
                ((CLOSE_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_STARTUP:
                // セッションのみ、セッション終了に渡される値がCreateSessionとなる場合もあり。
                ((PIASESSION_START_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP:
                // SESSION_LEAVE marks the end of the leave started by
                // PiaSessionLeaveAndCleanAsync. The cleanup is then sent even if the leave failed,
                // and the caller's delegate is not called on this pass.
                if (callbackCase == CALLBACK_CASE.SESSION_LEAVE)
                {
                    PiaSessionCleanUpAsync((PIASESSION_CLEAN_ARG)coreArg);
                }
                else
                {
                    ((PIASESSION_CLEAN_ARG)coreArg).callback(ret, assetResult);
                }
                break;
            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESESSIONSETTING:
                ((UPDATE_SESSION_SETTING_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_MODIFYATTRIBUTE:
                ((MODIFY_ATTRIBUTE_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATEAPPLICATIONDATA:
                ((UPDATE_APPLICATIONDATA_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_CLEAR_SYSTEMPASSWORD:
                ((CLEAR_SYSTEM_PASSWORD_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GENERATE_SYSTEMPASSWORD:
                // Stays empty on failure; success fills it from
                // Session_GenerateSystemPasswordResult.
                string systemPassword = string.Empty;
                if (ret)
                {
                    // 生成されたシステムパスワードを取得
                    Session_GenerateSystemPasswordResult(ref pluginResult, ref systemPassword);
                }
                ((GENERATE_SYSTEM_PASSWORD_ARG)coreArg).callback(ret, assetResult, systemPassword);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_GET_SYSTEMPASSWORD:
                string getPass = string.Empty;
                if (ret)
                {
                    // 生成されたシステムパスワードを取得
                    Session_GetSessionSystemPasswordResult(ref pluginResult, ref getPass);
                }
                ((GET_SYSTEM_PASSWORD_ARG)coreArg).callback(ret, assetResult, getPass);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_UPDATESELECTIONPRIORITY:
                ((UPDATE_PRIORITY_ARG)coreArg).callback(ret, assetResult);
                break;

            case WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_SESSION_ISUPDATABLESELECTIONPRIORITY:
                ((IS_UPDATE_PRIORITY_ARG)coreArg).callback(ret, assetResult);
                break;
        }
    }

    /// <summary>
    /// アセット内の、セッション初期化を行う関数に渡す引数
    /// </summary>
    public class PIASESSION_START_ARG : CORE_ARG
    {
        /// <summary>
        /// Each nested argument class adds its request's inputs and typed callback to CORE_ARG.
        /// innerCoreCallback casts to the class that matches asyncNum, so each class must be paired
        /// with the right number.
        /// </summary>
        public PiaSessionStartUpCB callback;
    }

    /// <summary>
    /// アセット内の、セッション解放を行う関数に渡す引数
    /// </summary>
    public class PIASESSION_CLEAN_ARG : CORE_ARG
    {
        public PiaSessionCleanupCB callback;
    }

    /// <summary>
    /// アセット内の、ランダムマッチ　関数に渡す引数
    /// </summary>
    public class RANDOM_SESSION_ARG : CORE_ARG
    {
        public WUPP_CREATE_SESSION_SETTING createSetting;           // 作成情報
        public List<WUPP_SESSION_SEARCH_CRITERIA> searchSettingList;      // 検索情報
        public RandomSessionCB callback;                         // コールバック
        /// <summary>
        /// When set, the request method installs it as the static session-update listener once the
        /// session is started.
        /// </summary>
        public SessionUpdateCB sessionUpdateCB = null;              // セッション情報更新コールバック
    }

    /// <summary>
    /// アセット内の、ランダムマッチキャンセル　関数に渡す引数
    /// </summary>
    public class RANDOM_SESSION_CANCEL_ARG : CORE_ARG
    {
        public RandomSessionCancelCB callback;                   // コールバック
    }

    /// <summary>
    /// アセット内の、セッション作成　関数に渡す引数
    /// </summary>
    public class CREATE_SESSION_ARG : CORE_ARG
    {
        public WUPP_CREATE_SESSION_SETTING createSetting;       // 作成情報
        public CreateSessionCB callback;                     // コールバック
        public SessionUpdateCB sessionUpdateCB = null;       // セッション情報更新コールバック
    }

    /// <summary>
    /// アセット内の、セッション検索　関数に渡す引数
    /// </summary>
    public class BROWSE_SESSION_ARG : CORE_ARG
    {
        public WUPP_SESSION_SEARCH_CRITERIA searchSetting;       // 検索情報
        public BrowseSessionCB callback;                       // コールバック
    }

    /// <summary>
    /// アセット内の、セッション参加　関数に渡す引数
    /// </summary>
    public class JOIN_SESSION_ARG : CORE_ARG
    {
        public WUPP_JOIN_SESSION_SETTING joinSetting;   // 参加情報
        public JoinSessionCB callback;               // コールバック
        public SessionUpdateCB sessionUpdateCB = null;         // セッション情報更新コールバック
    }

    /// <summary>
    /// アセット内の、セッション参加キャンセル　関数に渡す引数
    /// </summary>
    public class JOIN_CANCEL_ARG : CORE_ARG
    {
        public JoinCancelCB callback;                // コールバック
    }

    /// <summary>
    /// アセット内の、セッション退出　関数に渡す引数
    /// </summary>
    public class LEAVE_SESSION_ARG : CORE_ARG
    {
        public LeaveSessionCB callback;               // コールバック
    }

    /// <summary>
    /// アセット内の、セッションの参加受付開始　関数に渡す引数
    /// </summary>
    public class OPEN_PARTICIPATION_ARG : CORE_ARG
    {
        public OpenParticipationCB callback;          // コールバック
    }

    /// <summary>
    /// アセット内の、セッションの参加受付終了　関数に渡す引数
    /// </summary>
    public class CLOSE_PARTICIPATION_ARG : CORE_ARG
    {
        public CloseParticipationCB callback;           // コールバック
    }

    /// <summary>
    /// アセット内の、セッションを開く　関数に渡す引数
    /// </summary>
    public class OPEN_ARG : CORE_ARG
    {
        public OpenCB callback;                      // コールバック
    }

    /// <summary>
    /// アセット内の、セッションを閉じる　関数に渡す引数
    /// </summary>
    public class CLOSE_ARG : CORE_ARG
    {
        public CloseCB callback;                     // コールバック
    }

    /// <summary>
    /// アセット内の、セッション設定を更新する　関数に渡す引数
    /// </summary>
    public class UPDATE_SESSION_SETTING_ARG : CORE_ARG
    {
        public WUPP_UPDATE_SESSION_SETTING param;    // パラメータ
        public UpdateSettingpCB callback;            // コールバック
    }

    /// <summary>
    /// アセット内の、セッションの属性値を書き換える　関数に渡す引数
    /// </summary>
    public class MODIFY_ATTRIBUTE_ARG : CORE_ARG
    {
        public uint attributeIndex;                  // 属性インデックス
        public uint newValue;                        // 属性新規値
        public ModifyAttributeCB callback;           // コールバック
    }

    /// <summary>
    /// アセット内の、アプリケーションデータ更新　関数に渡す引数
    /// </summary>
    public class UPDATE_APPLICATIONDATA_ARG : CORE_ARG
    {
        public byte[] appData;                      // アプリデータ
        public UpdateApplicationDataCB callback;     // コールバック
    }

    /// <summary>
    /// アセット内の、 システム生成の仮パスワード発行　関数に渡す引数
    /// </summary>
    public class GENERATE_SYSTEM_PASSWORD_ARG : CORE_ARG
    {
        public GenerateSystemPasswordCB callback;     // コールバック
    }

    /// <summary>
    /// アセット内の、 システム生成の仮パスワードクリア　関数に渡す引数
    /// </summary>
    public class CLEAR_SYSTEM_PASSWORD_ARG : CORE_ARG
    {
        public ClearSystemPasswordCB callback;      // コールバック
    }

    /// <summary>
    /// アセット内の、 システム生成の仮パスワード取得　関数に渡す引数
    /// </summary>
    public class GET_SYSTEM_PASSWORD_ARG : CORE_ARG
    {
        public GetSystemPasswordCB callback;        // コールバック
    }

    /// <summary>
    /// アセット内の、部屋の選択優先度更新　関数に渡す引数
    /// </summary>
    public class UPDATE_PRIORITY_ARG : CORE_ARG
    {
        /// <summary>
        /// The priority is a byte, so only 0 to 255 can be passed to
        /// Session_UpdateSelectionPriority.
        /// </summary>
        public byte priority;                       // 更新する優先度の値
        public UpdatePriorityCB callback;           // コールバック
    }
    /// <summary>
    /// アセット内の、部屋の選択優先度更新可否確認　関数に渡す引数
    /// </summary>
    public class IS_UPDATE_PRIORITY_ARG : CORE_ARG
    {
        public byte priority;                       // 更新する優先度の値
        public IsUpdatePriorityCB callback;         // コールバック
    }

    /// <summary>
    /// アセット内の、ランダムマッチ　関数に渡す引数
    /// </summary>
    public class RANDOM_JOINTSESSION_ARG : CORE_ARG
    {
        /// <summary>
        /// Filled by GetJointRandomSessionParam from the Inspector fields, in the same way as
        /// RANDOM_SESSION_ARG.
        /// </summary>
        public WUPP_CREATE_SESSION_SETTING createSetting;       // 作成情報
        public List<WUPP_SESSION_SEARCH_CRITERIA> searchSettingList;  // 検索情報
        public RandomJointSessionCB callback;       // コールバック
    }

    /// <summary>
    /// アセット内の、ジョイントセッション破棄　関数に渡す引数
    /// </summary>
    public class DESTORY_JOINTSESSION_ARG : CORE_ARG
    {
        public DestroyJointSessionCB callback;       // コールバック
    }

    /// <summary>
    /// 起動時に使われるパラメータ
    /// </summary>
    public struct PIASESSIONSTART_UP_SETTING
    {
        /// <summary>
        /// ホスト情報に登録されるユーザーハンドル名
        /// </summary>
        public string sessionName;      // ハンドル名
        /// <summary>
        /// 言語
        /// </summary>
        public byte language;           // language
        /// <summary>
        /// マッチメイクに与えられたゲームＩＤ
        /// </summary>
        public uint matchMakeGameId;    // ゲームＩＤ

        // NexSessionStartUp用追加フィールド
        /// <summary>
        /// NEX_SESSION_USING_HOST_MIGRATION,NEX_SESSION_USING_NONE のいずれかを指定する。
        /// </summary>
        public bool bUsingHostMigration;

        // セッション拡張部分フィールド
        /// <summary>
        /// キープアライブパケットの間隔。
        /// この時間で指定した時間だけキープアライブパケットを送信する。
        /// (ms)
        /// (省略可)
        /// デフォルト:1秒
        /// </summary>
        public uint keepAliveSendingInterval;
        /// <summary>
        /// 相手からのパケットが一定時間(ミリ秒)受け取れない場合、切断とみなす。
        /// (省略可)
        /// </summary>
        public uint maxSilenceTime;
        /// <summary>
        /// 通信速度のチェック方法を指定する。
        /// 0より大きく、1280以下を指定すると、1画面転送分のパケットを使用した帯域チェックを行う。
        /// ただし、最大MTUサイズは1280バイトです。
        /// それ以外を指定すると固定のパケットを使用した帯域チェックを行う。
        /// (省略可)相手の通信速度がわかる前にある程度通信ができればアプリケーションが起動できる手法の場合のみ、
        /// nullptrを指定しても良い。
        /// </summary>
        public int bitRateCheckPacketSize;
        /// <summary>
        /// 帯域幅を計測する時の計測期間を指定する。
        /// 期間が短すぎると正しい測定ができない。
        /// (省略可)
        /// デフォルト:1秒
        /// </summary>
        public int bitRateMeasuringSpan;
        /// <summary>
        /// 帯域チェックをスキップするかどうか(省略可)
        /// </summary>
        public bool isSkipBitRateCheck;
        /// <summary>
        /// アップリンク帯域下限値。
        /// この値以下なら通信はできても部屋が見つからない、参加できなくなる、NEX_E_BITRATE_TOO_LOWエラー発生を検討する。
        /// (省略可) 
        /// デフォルト:-1(この数値以下なら通信できなくなる最小値)
        /// </summary>
        public int uplinkBitRateLowerLimit;

        /// <summary>
        /// [将来実装用]パケット通信の暗号化モード※概要への説明不足なし 
        /// </summary>
        public Mode cryptoMode;

        // 隠し
        public List<byte> token;

    }


    /// <summary>
    /// Each result delegate receives the success flag and the ASYNCRESULT. Browse, join, random
    /// join and the two password requests also receive data read in innerCoreCallback, which holds
    /// a default (an empty list, 0 or an empty string) when ret is false.
    /// </summary>
    public delegate void PiaSessionStartUpCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void BrowseSessionCB(bool ret, ASYNCRESULT asyncResult, List<WUPP_SESSION_SESSIONINFO> infoList);
    public delegate void ClearSystemPasswordCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void CloseCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void CloseParticipationCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void CreateSessionCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void DestroyJointSessionCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void GenerateSystemPasswordCB(bool ret, ASYNCRESULT asyncResult, string systemPassword);
    public delegate void GetSystemPasswordCB(bool ret, ASYNCRESULT asyncResult, string systemPassword);
    public delegate void IsUpdatePriorityCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void JoinCancelCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void JoinSessionCB(bool ret, ASYNCRESULT asyncResult, int bitrate);
    public delegate void LeaveSessionCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void ModifyAttributeCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void OpenCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void OpenParticipationCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void PiaSessionCleanupCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void RandomJointSessionCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void RandomSessionCB(bool ret, ASYNCRESULT asyncResult, int bitrate);
    public delegate void RandomSessionCancelCB(bool ret, ASYNCRESULT asyncResult);
    /// <summary>
    /// Listener type used by s_SessionUpdateCallback and the sessionUpdateCB fields. It receives
    /// each queued update without a success flag.
    /// </summary>
    public delegate void SessionUpdateCB(WUPP_SESSION_UPDATEDATA newData);
    public delegate void UpdateApplicationDataCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void UpdatePriorityCB(bool ret, ASYNCRESULT asyncResult);
    public delegate void UpdateSettingpCB(bool ret, ASYNCRESULT asyncResult);
}
