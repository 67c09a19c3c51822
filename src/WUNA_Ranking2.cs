/*
 * Wraps the plugin's Ranking2 requests (ranking fetch, fetch by principal ID list, score upload,
 * common data put, get and delete, category setting) as a Unity component, and can draw a fetched
 * ranking as an IMGUI scoreboard. Each public Async method checks for a callback and works on a
 * Clone of its argument. It passes that clone through the base class's CoreBefore, an optional
 * current-login ID lookup, the plugin call and CoreAfter, then records the call in a one-minute
 * frequency list. Completions arrive in innerCoreCallback, which either reissues the same request
 * or unpacks the plugin result and hands it to the caller's callback. RankingGUI ties these
 * together through m_GetResultProgress: its first call starts a GetRankingAsync, and the
 * completion stores the result in m_Ranking2Info, which later calls draw using the columns that
 * Start ordered by priority.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WUNA_Ranking2 : WUNC_Core
{
    /// <summary>
    /// Last ranking delivered by a successful GetRankingAsync completion; innerCoreCallback
    /// replaces it, and RankingGUI(GETRANKING_ARG) draws it once the state is SUCCESS.
    /// </summary>
    private WiiUNexPlugin.WUNP_RANKING2INFO m_Ranking2Info = new WiiUNexPlugin.WUNP_RANKING2INFO();

    /// <summary>
    /// Default board size in pixels, used to seed m_Ranking2BoardSize.
    /// </summary>
    private const int MENU_WIDTH  = 480;
    private const int MENU_HEIGHT = 440;
    /// <summary>
    /// Scroll offset of the ranking list, fed back into BeginScrollView on each draw so the
    /// position carries over between GUI passes.
    /// </summary>
    private Vector2 m_ScrollBarPosition = Vector2.zero;

    /// <summary>
    /// State of the fetch driven by RankingGUI: NONE starts a request, NOW waits, innerCoreCallback
    /// sets SUCCESS or ERROR, and ResetGUI returns to NONE.
    /// </summary>
    private enum GETRANKING2_PROGRESS
    {
        NONE = 0,
        NOW,
        SUCCESS,
        ERROR,
        INVALID,
    }
    private GETRANKING2_PROGRESS m_GetResultProgress;

    /// <summary>
    /// Text inputs parsed by GetRanking2Param; an unparsable category or offset becomes 0, and an
    /// unparsable length becomes 1.
    /// </summary>
    public string m_GetCategory 	= "1";
    public string m_GetBegin		= "0";
    public string m_GetLength		= "10";
    public bool m_GetParamFold;
    /// <summary>
    /// Copied unchanged into the get parameter by GetRanking2Param.
    /// </summary>
    public WiiUNexPlugin.Ranking2GetOptionFlags m_GetOptionFlag;
    public WiiUNexPlugin.Ranking2SortFlags m_GetSortFlag;

    /// <summary>
    /// The mode is sent by its numeric value; the period is sent as seasonsToGoBack after a cast to
    /// byte.
    /// </summary>
    public Ranking2Mode m_GetMode;
    public int m_GetPeriod;

    /// <summary>
    /// Parsed by GetPutParam for score entries; an unparsable category or misc value becomes 0.
    /// When a parent calls GetPutParamList, its child objects supply these values.
    /// </summary>
    public string m_UpCategory      = "1";
    public string m_UpMisc	        = "0";
    /// <summary>
    /// Returned as is by both GetCommonUserName overloads.
    /// </summary>
    public string m_CommonUserName  = string.Empty;

    public bool m_UpParamFold;
    public bool m_GuiFold;

    public bool m_Ranking2ListObject;
    public int m_Ranking2ListObjectCount;

    public string m_ScoreboardTitle = "title";
    /// <summary>
    /// Pixel height reserved for the title at the top of the board; the list area starts this far
    /// below the board's top and is this much shorter.
    /// </summary>
    public int m_TitleHeight        = 24;

    /// <summary>
    /// Column descriptions in display order, rebuilt by Start. The entries are structs, so a
    /// changed entry must be stored back into the list before it takes effect.
    /// </summary>
    private List<COLUMN_ARG> m_ColumnList = new List<COLUMN_ARG>();

    /// <summary>
    /// Used only when m_GuiPosType is ALIGN. The margin is added for TOP, LEFT and CENTER, and
    /// subtracted from the far edge for BOTTOM and RIGHT.
    /// </summary>
    public int m_GuiPosMargin_v         = 0;
    public int m_GuiPosMargin_h         = 0;

    public enum GUIPOSITION_TYPE
    {
        ALIGN = 0,
        INPUT,
    };
    /// <summary>
    /// ALIGN derives the board position from screen size, alignment and margins; INPUT takes
    /// m_Ranking2BoardPosition directly.
    /// </summary>
    public GUIPOSITION_TYPE m_GuiPosType = GUIPOSITION_TYPE.INPUT;

    public enum GUIPOSITION_ALIGN_V
    {
        TOP = 0,
        CENTER,
        BOTTOM,
    };
    public GUIPOSITION_ALIGN_V m_GuiPosAlign_v  = GUIPOSITION_ALIGN_V.CENTER;

    public enum GUIPOSITION_ALIGN_H
    {
        LEFT = 0,
        CENTER,
        RIGHT,
    };
    public GUIPOSITION_ALIGN_H m_GuiPosAlign_h  = GUIPOSITION_ALIGN_H.CENTER;

    /// <summary>
    /// Top-left corner in GUI pixels when m_GuiPosType is INPUT; the error panel uses it in every
    /// case.
    /// </summary>
    public Vector2 m_Ranking2BoardPosition = Vector2.zero;

	public enum GUISIZE_TYPE
	{
		PIXEL = 0,
		PERCENTAGE,
	}
	/// <summary>
	/// PIXEL takes the board size from m_Ranking2BoardSize. PERCENTAGE scales the screen size by
	/// m_Ranking2BoardPercentage, where 100 means the full width or height. The error panel always
	/// uses m_Ranking2BoardSize.
	/// </summary>
	public GUISIZE_TYPE m_GuiSizeType 				= GUISIZE_TYPE.PIXEL;
	public Vector2 m_Ranking2BoardSize 				= new Vector2( MENU_WIDTH, MENU_HEIGHT );
	public Vector2 m_Ranking2BoardPercentage 		= new Vector2( 100, 100 );

    /// <summary>
    /// Bit flags choosing which columns are shown; Start tests each bit on its own, so any
    /// combination joined with | works.
    /// </summary>
    public enum GUIINDEX
    {
        PID     = 1 << 0,
        UID     = 1 << 1,
        RANK    = 1 << 2,
        SCORE   = 1 << 3,
        MISC    = 1 << 4,
        COMMON  = 1 << 5,
    }
    /// <summary>
    /// By default the PID, Rank and Score columns are shown, and UID, Misc and Common are hidden.
    /// </summary>
    public GUIINDEX m_GuiIndex = ( GUIINDEX.PID | GUIINDEX.RANK | GUIINDEX.SCORE );

    /// <summary>
    /// Identifies which field of a rank entry a column prints; unlike GUIINDEX, these are plain
    /// ordinals rather than bits.
    /// </summary>
    private enum GUIINDEX_NUM
    {
        RANK = 0,
        PID,
        UID,
        SCORE,
        MISC,
        COMMON,
        MAX,
    }

    /// <summary>
    /// Column order keys: Start places lower values further left. Columns with equal priority keep
    /// Start's order: Rank, PID, UID, Score, Misc, Common.
    /// </summary>
    public int      m_ColumnPidPriority     = 1;
    public int      m_ColumnUidPriority     = 2;
    public int      m_ColumnScorePriority   = 3;
    public int      m_ColumnRankPriority    = 4;
    public int      m_ColumnMiscPriority    = 5;
    public int      m_ColumnCommonPriority  = 6;
    
    /// <summary>
    /// Width in pixels given to each column's box, and the heading printed above its values.
    /// </summary>
    public int      m_ColumnPid             = 128;
    public string   m_ColumnPidTitle        = "PID";
    public int      m_ColumnUid             = 192;
    public string   m_ColumnUidTitle        = "UID";
    public int      m_ColumnScore           = 128;
    public string   m_ColumnScoreTitle      = "Score";
    public int      m_ColumnRank            = 128;
    public string   m_ColumnRankTitle       = "Rank";
    public int      m_ColumnMisc            = 128;
    public string   m_ColumnMiscTitle       = "Misc";
    public int      m_ColumnCommon          = 128;
    public string   m_ColumnCommonTitle     = "Common";

    public string m_CommonText = string.Empty;

    public GUISkin m_GuiSkin;

    private const int COLUMN_SIZE   = 128;
    private const int COLUMN_SIZE_L = 192;

    /// <summary>
    /// Each completion callback receives ret from the core; when ret is false, the result argument
    /// is a freshly constructed value that was never filled.
    /// </summary>
    public delegate void GetRankingCB( bool ret, ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKING2INFO rankInfo );
    public delegate void GetRankingByListCB( bool ret, ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKING2INFO rankInfo );
    public delegate void PutScoreCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void PutCommonCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void GetCommonCB( bool ret, ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKING2COMMONDATA ranking2CommonData );
    public delegate void DeleteCommonCB( bool ret, ASYNCRESULT asyncResult );
    public delegate void GetCategoryCB( bool ret, ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKING2CATEGORYSETTING categorySetting );

    /// <summary>
    /// When a UseCurrentLogin flag is set, the matching ID comes from the current login rather than
    /// from the caller. For this argument both IDs live in param, as principalId and nexUniqueId.
    /// </summary>
    public class GETRANKING_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKING2GETPARAM param;
        public bool uniqueIdUseCurrentLogin;
        public bool principalIdUseCurrentLogin;
        public int timeOut;
        public GetRankingCB callback = null;
    }
    /// <summary>
    /// The principal ID list goes to the plugin by ref along with param. This argument has no login
    /// flags, so no ID lookup or unique-ID retry happens for it.
    /// </summary>
    public class GETRANKINGBYLIST_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKING2GETBYLISTPARAM param;
        public List<uint> principalIdList                      = null;
        public int timeOut;
        public GetRankingByListCB callback                     = null;
    }
    /// <summary>
    /// uniqueId is sent as given unless uniqueIdUseCurrentLogin is set; every entry of paramList
    /// goes out in a single request.
    /// </summary>
    public class PUTSCORE_ARG : CORE_ARG
    {
        public List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA> paramList = null;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public PutScoreCB callback = null;
    }
    public class PUTCOMMON_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKING2COMMONDATA param;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public PutCommonCB callback = null;
    }
    public class GETCOMMON_ARG : CORE_ARG
    {
        public WiiUNexPlugin.Ranking2GetOptionFlags optionFlags;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public bool principalIdUseCurrentLogin;
        public uint principalId;
        public int timeOut;
        public GetCommonCB callback = null;
    }
    public class DELETECOMMON_ARG : CORE_ARG
    {
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public DeleteCommonCB callback = null;
    }
    /// <summary>
    /// Has no login flags, so its request skips the ID lookup and is never retried for a unique ID.
    /// </summary>
    public class GETCATEGORY_ARG : CORE_ARG
    {
        public uint category;
        public int timeOut;
        public GetCategoryCB callback = null;
    }

    /// <summary>
    /// Puts the GUI fetch state back to NONE after the base setup, so the first RankingGUI call
    /// issues a request.
    /// </summary>
    public override void Awake()
	{
		base.Awake();
        
        m_GetResultProgress = GETRANKING2_PROGRESS.NONE;
    }

    public override void Start()
    {
        base.Start();

        // Rebuilds the column list from the inspector fields. Since this runs only here, later
        // changes to priorities, widths, titles or m_GuiIndex do not reach m_ColumnList.
        m_ColumnList.Clear();
        
        // Rank is added directly while the list is empty, and every later column goes through
        // CreateColumn. With the default priorities (Rank 4, PID 1, UID 2, Score 3, Misc 5, Common
        // 6), the list grows as [Rank], [PID, Rank], [PID, UID, Rank], [PID, UID, Score, Rank].
        // Misc and Common then append, giving PID, UID, Score, Rank, Misc, Common.
        COLUMN_ARG columnArgR = new COLUMN_ARG();
        columnArgR.indexType    = GUIINDEX_NUM.RANK;
        columnArgR.priority     = m_ColumnRankPriority;
        columnArgR.size         = m_ColumnRank;
        columnArgR.title        = m_ColumnRankTitle;
        columnArgR.disp         = false;
        // A column is shown when its bit is set in m_GuiIndex; hidden columns still keep their
        // place in the list.
        if( ( m_GuiIndex & GUIINDEX.RANK ) > 0 ) columnArgR.disp     = true;
        m_ColumnList.Add( columnArgR );

        COLUMN_ARG columnArgP = new COLUMN_ARG();
        columnArgP.indexType    = GUIINDEX_NUM.PID;
        columnArgP.priority     = m_ColumnPidPriority;
        columnArgP.size         = m_ColumnPid;
        columnArgP.title        = m_ColumnPidTitle;
        columnArgP.disp         = false;
        if( ( m_GuiIndex & GUIINDEX.PID ) > 0 ) columnArgP.disp     = true;
        CreateColumn( ref columnArgP );

        COLUMN_ARG columnArgU = new COLUMN_ARG();
        columnArgU.indexType    = GUIINDEX_NUM.UID;
        columnArgU.priority     = m_ColumnUidPriority;
        columnArgU.size         = m_ColumnUid;
        columnArgU.title        = m_ColumnUidTitle;
        columnArgU.disp         = false;
        if( ( m_GuiIndex & GUIINDEX.UID ) > 0 ) columnArgU.disp     = true;
        CreateColumn( ref columnArgU );

        COLUMN_ARG columnArgS = new COLUMN_ARG();
        columnArgS.indexType    = GUIINDEX_NUM.SCORE;
        columnArgS.priority     = m_ColumnScorePriority;
        columnArgS.size         = m_ColumnScore;
        columnArgS.title        = m_ColumnScoreTitle;
        columnArgS.disp         = false;
        if( ( m_GuiIndex & GUIINDEX.SCORE ) > 0 ) columnArgS.disp     = true;
        CreateColumn( ref columnArgS );

        COLUMN_ARG columnArgM = new COLUMN_ARG();
        columnArgM.indexType    = GUIINDEX_NUM.MISC;
        columnArgM.priority     = m_ColumnMiscPriority;
        columnArgM.size         = m_ColumnMisc;
        columnArgM.title        = m_ColumnMiscTitle;
        columnArgM.disp         = false;
        if( ( m_GuiIndex & GUIINDEX.MISC ) > 0 ) columnArgM.disp     = true;
        CreateColumn( ref columnArgM );
        
        COLUMN_ARG columnArgC = new COLUMN_ARG();
        columnArgC.indexType    = GUIINDEX_NUM.COMMON;
        columnArgC.priority     = m_ColumnCommonPriority;
        columnArgC.size         = m_ColumnCommon;
        columnArgC.title        = m_ColumnCommonTitle;
        columnArgC.disp         = false;
        if( ( m_GuiIndex & GUIINDEX.COMMON ) > 0 ) columnArgC.disp     = true;
        CreateColumn( ref columnArgC );
    }

    /// <summary>
    /// Describes one scoreboard column: which field it prints, its sort key, its pixel width, its
    /// heading and whether it is drawn.
    /// </summary>
    private struct COLUMN_ARG
    {
        public GUIINDEX_NUM indexType;
        public int priority;
        public int param;
        public int size;
        public string title;
        public bool disp;
    }

    private void CreateColumn( ref COLUMN_ARG columnArg )
    {
        // Inserts the column before the first entry with a strictly greater priority, or appends
        // it when none is greater, which keeps the list sorted ascending. Example: with priorities
        // [1, 4], a new priority 3 goes to index 1, while a new 4 goes after the existing 4.
        bool setFlag = false;

        for( int i = 0; i < m_ColumnList.Count; i ++ )
        {
            if( m_ColumnList[ i ].priority > columnArg.priority )
            {
                m_ColumnList.Insert( i, columnArg );
                setFlag = true;
                break;
            }
        }

        if( setFlag == false )
        {
            m_ColumnList.Add( columnArg );
        }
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

    //---API----

    /// <summary>
    /// ランキングデータを取得する
    /// </summary>
    public void GetRankingAsync( GETRANKING_ARG arg )
    {
        bool ret = false;

        // Without a callback nothing is sent and the caller never hears back; this check comes
        // before the argument is cloned or the core is consulted.
        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::GetRankingAsync: Error! no callback");

            return;
        }

        // Everything after this works on the clone. The retry paths in innerCoreCallback pass that
        // same object back in, and it is cloned again here.
        var arg1 = arg.Clone<GETRANKING_ARG>();

        // CoreBefore gets the operation number that innerCoreCallback later switches on; when it
        // returns false, the request is not sent from here.
        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKING, arg1 ) == false ) return;

        // The principal ID is written into the request parameter itself, replacing whatever the
        // caller set.
        if( arg1.principalIdUseCurrentLogin == true )
        {
            arg1.param.principalId = GetPid();
        }
        
        // When CoreGetUID returns false, no plugin call is made here. innerCoreCallback's UNIQUEID
        // branch reissues the request with this flag cleared and param.nexUniqueId set from
        // GetUid, so the second pass skips this block.
        if( arg1.uniqueIdUseCurrentLogin == true )
        {
            if( CoreGetUID( arg1 ) == false ) return;
        }

        ret = WiiUNexPlugin.Ranking2_GetRankingAsync( ref arg1.asyncId, ref arg1.param, arg1.timeOut );

        // CoreAfter receives the plugin's return value whether or not the send succeeded.
        CoreAfter( ret, arg1 );

        // Only requests that were sent are counted. Type 5 is shared with GetRankingByListAsync,
        // so both kinds of ranking fetch count toward the same limit of 20 per minute.
        if( ret == true ) GuidelineSafeRanking2( 5 );
    }

    /// <summary>
    /// ランキングデータを非同期で取得する
    /// </summary>
    public void GetRankingByListAsync( GETRANKINGBYLIST_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::GetRankingByListAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<GETRANKINGBYLIST_ARG>();

        // Unlike GetRankingAsync, no principal or unique ID is taken from the current login; the
        // list and param are sent as given.
        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKINGBYLISTPARAM, arg1 ) == false ) return;

        ret = WiiUNexPlugin.Ranking2_GetRankingByListAsync( ref arg1.asyncId, ref arg1.param, ref arg1.principalIdList, arg1.timeOut );

        CoreAfter( ret, arg1 );

        if( ret == true ) GuidelineSafeRanking2( 5 );
    }

    /// <summary>
    /// スコアデータを登録する
    /// </summary>
    public void PutScoreAsync( PUTSCORE_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::PutScoreAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<PUTSCORE_ARG>();

        // Same sequence as GetRankingAsync, except that there is no principal ID step and the
        // unique ID lands in the argument's uniqueId field.
        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTSCORE, arg1 ) == false ) return;

        if( arg1.uniqueIdUseCurrentLogin == true )
        {
            if( CoreGetUID( arg1 ) == false ) return;
        }

        ret = WiiUNexPlugin.Ranking2_PutScoreAsync( ref arg1.asyncId, ref arg1.paramList, arg1.uniqueId, arg1.timeOut );
        
        CoreAfter( ret, arg1 );

        // Counted as type 1, which warns once more than 10 uploads fall within one minute.
        if( ret == true ) GuidelineSafeRanking2( 1 );
    }

    /// <summary>
    /// 個人データを登録する
    /// </summary>
    public void PutCommonAsync( PUTCOMMON_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::PutCommonAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<PUTCOMMON_ARG>();

        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTCOMMONDATA, arg1 ) == false ) return;

        if( arg1.uniqueIdUseCurrentLogin == true )
        {
            if( CoreGetUID( arg1 ) == false ) return;
        }

        ret = WiiUNexPlugin.Ranking2_PutCommonDataAsync( ref arg1.asyncId, ref arg1.param, arg1.uniqueId, arg1.timeOut );

        CoreAfter( ret, arg1 );

        // Counted as type 2, with a limit of 10 per minute.
        if( ret == true ) GuidelineSafeRanking2( 2 );
    }

    /// <summary>
    /// 個人データを取得する
    /// </summary>
    public void GetCommonAsync( GETCOMMON_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::GetCommonAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<GETCOMMON_ARG>();

        // Both login IDs may be filled: principalId from GetPid, and uniqueId through CoreGetUID
        // or the later retry.
        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCOMMONDATA, arg1 ) == false ) return;

        if( arg1.principalIdUseCurrentLogin == true )
        {
            arg1.principalId = GetPid();
        }

        if( arg1.uniqueIdUseCurrentLogin == true )
        {
            if( CoreGetUID( arg1 ) == false ) return;
        }

        ret = WiiUNexPlugin.Ranking2_GetCommonDataAsync( ref arg1.asyncId, arg1.optionFlags, arg1.principalId, arg1.uniqueId, arg1.timeOut );

        CoreAfter( ret, arg1 );

        // Counted as type 3, with a limit of 10 per minute.
        if( ret == true ) GuidelineSafeRanking2( 3 );
    }

    /// <summary>
    /// 個人データを削除する
    /// </summary>
    public void DeleteCommonAsync( DELETECOMMON_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::DeleteCommonAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<DELETECOMMON_ARG>();

        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_DELETECOMMONDATA, arg1 ) == false ) return;

        if( arg1.uniqueIdUseCurrentLogin == true )
        {
            if( CoreGetUID( arg1 ) == false ) return;
        }

        ret = WiiUNexPlugin.Ranking2_DeleteCommonDataAsync( ref arg1.asyncId, arg1.uniqueId, arg1.timeOut );

        CoreAfter( ret, arg1 );

        // Counted as type 4, with a limit of 10 per minute.
        if( ret == true ) GuidelineSafeRanking2( 4 );
    }

    /// <summary>
    /// ランキングのカテゴリ設定を取得する
    /// </summary>
    public void GetCategorySettingAsync( GETCATEGORY_ARG arg )
    {
        bool ret = false;

        if( arg.callback == null )
        {
            WUNC_LOG("WUNA::GetCategorySettingAsync: Error! no callback");

            return;
        }

        var arg1 = arg.Clone<GETCATEGORY_ARG>();

        if( this.CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCATEGORYSETTING, arg1 ) == false )  return;

        ret = WiiUNexPlugin.Ranking2_GetCategorySettingAsync( ref arg1.asyncId, arg1.category, arg1.timeOut );

        CoreAfter( ret, arg1 );

        // Counted as type 6, with a limit of 20 per minute, apart from the ranking fetches.
        if( ret == true ) GuidelineSafeRanking2( 6 );
    }

    /// <summary>
    /// ランキング取得パラメータの取得
    /// </summary>
    public void GetRanking2Param(ref WiiUNexPlugin.WUNP_RANKING2GETPARAM pGetParam)
    {
        //カテゴリの設定
        uint tmpUint;
        // Copies the inspector text fields into pGetParam; only the fields written below change.
        // Category and offset fall back to 0 when the text is not a valid uint, for example "-1"
        // or "abc".
        if(uint.TryParse(m_GetCategory, out tmpUint) == false)
        {
            tmpUint	= 0;
        }
        pGetParam.category	= tmpUint;

        //開始の設定
        if(uint.TryParse(m_GetBegin, out tmpUint) == false)
        {
            tmpUint	= 0;
        }
        pGetParam.offset	= tmpUint;

        //取得個数の設定
        byte tmpByte;
        // byte.TryParse rejects anything outside 0–255, so "300" or an empty field sends a length
        // of 1, not 0.
        if(byte.TryParse(m_GetLength, out tmpByte) == false)
        {
            tmpByte	= 1;
        }
        // The flags that follow are copied unchanged. The mode is converted by numeric value from
        // this class's Ranking2Mode. m_GetPeriod is cast to byte, so in an unchecked context 257
        // would become 1.
        pGetParam.length	= tmpByte;

        //オプションフラグの設定
        pGetParam.optionFlags	= m_GetOptionFlag;

        //ソートフラグの設定
        pGetParam.sortFlags		= m_GetSortFlag;


        //モードの設定
        pGetParam.mode				= (WiiUNexPlugin.Ranking2Mode)m_GetMode;

        //過去何シーズン分のランキングを取得するか
        pGetParam.seasonsToGoBack	= (byte)m_GetPeriod;
    }

    /// <summary>
    /// ランキング登録パラメータの取得
    /// </summary>
    public void GetPutParam(ref WiiUNexPlugin.WUNP_RANKING2SCOREDATA pPutParam)
    {
        //カテゴリの設定
        uint tmpUint;
        // Writes only category and misc into pPutParam, parsed from this object's m_UpCategory and
        // m_UpMisc with 0 as the fallback. Other fields, score included, keep whatever the caller
        // put there.
        if(uint.TryParse(m_UpCategory, out tmpUint) == false)
        {
            tmpUint	= 0;
        }
        pPutParam.category	= tmpUint;

        //Miscの設定
        ulong tmpUlong;
        if(ulong.TryParse(m_UpMisc, out tmpUlong) == false)
        {
            tmpUlong	= 0;
        }
        pPutParam.misc	= tmpUlong;
    }

    public void GetPutParam(ref List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA> pPutParamList, uint score )
    {
        // Builds a full entry from this object's category and misc plus the given score, then
        // appends it. pPutParamList must already exist, since Add is called on it without a check.
        WiiUNexPlugin.WUNP_RANKING2SCOREDATA putParam = new WiiUNexPlugin.WUNP_RANKING2SCOREDATA();
        {
            //カテゴリの設定
            uint tmpUint;
            if( uint.TryParse( m_UpCategory, out tmpUint ) == false )
            {
                tmpUint = 0;
            }
            putParam.category = tmpUint;

            //Miscの設定
            ulong tmpUlong;
            if( ulong.TryParse( m_UpMisc, out tmpUlong ) == false )
            {
                tmpUlong = 0;
            }
            putParam.misc = tmpUlong;

            putParam.score = score;
        }

        pPutParamList.Add( putParam );
    }

    public bool GetPutParamList( ref List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA> pPutParamList )
    {
        // A null list is reported and rejected before any child is examined.
        if( pPutParamList == null )
        {
            WUNC_LOG( "WUNA_Ranking2:: pPutParamList = null" );
            return false;
        }

        // Only direct children are scanned, in hierarchy order, and only those with a
        // WUNA_Ranking2 component contribute; this object's own fields are not used.
        List<WUNA_Ranking2> children = new List<WUNA_Ranking2>();

        for( int i = 0; i < this.transform.childCount; ++i )
        {
            GameObject go           = this.transform.GetChild( i ).gameObject;
            WUNA_Ranking2 findChild = go.GetComponent<WUNA_Ranking2>();
            
            if( findChild != null ) children.Add( findChild );
        }

        // With no qualifying children the method fails, and pPutParamList keeps its old contents.
        if( children.Count == 0 )
        {
            WUNC_LOG( "WUNA_Ranking2:: Child Object Count = 0" );
            return false;
        }

        uint listCount = (uint)children.Count;

        // The list is cleared only after all checks pass, so it ends with exactly one entry per
        // child, each holding that child's category and misc.
        pPutParamList.Clear();

        for( uint i = 0; i < listCount; i ++ )
        {
            WiiUNexPlugin.WUNP_RANKING2SCOREDATA putParam = new WiiUNexPlugin.WUNP_RANKING2SCOREDATA();

            children[ (int)i ].GetPutParam( ref putParam );

            pPutParamList.Add( putParam );
        }

        return true;
    }

    /// <summary>
    /// Like GetPutParamList, but takes the half-open child range [offset, end). With 3 children,
    /// offset 1 and end 3 yield entries from children 1 and 2. Offset 0 and end 4 fail because end
    /// exceeds the count. The defaults take only the first child.
    /// </summary>
    public bool GetPutParamListRange( ref List<WiiUNexPlugin.WUNP_RANKING2SCOREDATA> pPutParamList, uint offset = 0, uint end = 1 )
    {
        if( pPutParamList == null )
        {
            WUNC_LOG( "WUNA_Ranking2:: pPutParamList = null" );
            return false;
        }

        List<WUNA_Ranking2> children = new List<WUNA_Ranking2>();
        
        for( int i = 0; i < this.transform.childCount; ++i )
        {
            GameObject go           = this.transform.GetChild( i ).gameObject;
            WUNA_Ranking2 findChild = go.GetComponent<WUNA_Ranking2>();

            if( findChild != null ) children.Add( findChild );
        }

        if( children.Count == 0 )
        {
            WUNC_LOG( "WUNA_Ranking2:: Child Object Count = 0" );
            return false;
        }

        // The checks run in this order; each failure logs and returns false with the list
        // untouched. An empty range, such as offset equal to end, is rejected as well.
        if( offset >= end )
        {
            WUNC_LOG( "WUNA_Ranking2:: offset >= end" );
            return false;
        }
        
        // The uint bounds are compared with the int count after both widen to long, so no
        // wraparound occurs.
        if( offset >= children.Count )
        {
            WUNC_LOG( "WUNA_Ranking2:: Child Object Count <= offset" );
            return false;
        }
        
        if( end > children.Count )
        {
            WUNC_LOG( "WUNA_Ranking2:: Child Object Count < end" );
            return false;
        }

        pPutParamList.Clear();

        for( uint i = offset; i < end; i ++ )
        {
            WiiUNexPlugin.WUNP_RANKING2SCOREDATA putParam = new WiiUNexPlugin.WUNP_RANKING2SCOREDATA();

            children[ (int)i ].GetPutParam( ref putParam );

            pPutParamList.Add( putParam );
        }

        return true;
    }

    /// <summary>
    /// 個人データのユーザーネーム取得
    /// </summary>
    public void GetCommonUserName( ref string userName )
    {
        userName = m_CommonUserName;
    }
    public string GetCommonUserName()
    {
        return m_CommonUserName;
    }

    /// <summary>
    /// Byte-backed mode choice; its numeric values are what GetRanking2Param sends as the plugin's
    /// mode.
    /// </summary>
    public enum Ranking2Mode : byte
    {
        USER_RANKING = 0,
        NEAR_RANKING,
        RANGE_RANKING,
        FRIEND_RANKING,
    };

    //--- GUI---

    /// <summary>
    /// ランキング情報の表示
    /// </summary>
    public void RankingGUI( GETRANKING_ARG getArg )
    {
        // In state NONE, the call starts the fetch and draws nothing; in state NOW it also draws
        // nothing. If getArg has no callback, GetRankingAsync returns without sending, and the
        // state stays NOW until ResetGUI is called.
        if( m_GetResultProgress == GETRANKING2_PROGRESS.NONE )
        {
            m_GetResultProgress = GETRANKING2_PROGRESS.NOW;

            GetRankingAsync( getArg );

            return;
        }
        else if( m_GetResultProgress == GETRANKING2_PROGRESS.NOW )
        {
            return;
        }

        // innerCoreCallback sets ERROR and SUCCESS on any GetRankingAsync completion, not only on
        // fetches started here.
        if( m_GetResultProgress == GETRANKING2_PROGRESS.ERROR )
        {
            InrRankingGUIError( m_Ranking2Info );

            return;
        }
        else if( m_GetResultProgress == GETRANKING2_PROGRESS.SUCCESS )
        {
            InrRankingGUI( m_Ranking2Info );
        }
    }
    public void RankingGUI( WiiUNexPlugin.WUNP_RANKING2INFO ranking2Info )
    {
        // Draws the given data directly, bypassing the fetch state and m_Ranking2Info.
        InrRankingGUI( ranking2Info );
    }

    private void InrRankingGUI( WiiUNexPlugin.WUNP_RANKING2INFO ranking2Info )
    {
        // The skin is assigned only when one is set; otherwise the current GUI.skin is used.
        if( m_GuiSkin != null ) GUI.skin = m_GuiSkin;

        float posX    = 0;
        float posY    = 0;
        float sizeW   = 0;
        float sizeH   = 0;
		
		//Sizeの決定
		if( m_GuiSizeType == GUISIZE_TYPE.PIXEL )
		{
			sizeW	= this.m_Ranking2BoardSize.x;
			sizeH	= this.m_Ranking2BoardSize.y;
		}
		else if( m_GuiSizeType == GUISIZE_TYPE.PERCENTAGE )
		{
			// Example: on a 1280×720 screen with percentages (50, 100), the board is 640×720.
			sizeW	= Screen.width	* ( m_Ranking2BoardPercentage.x / 100f );
			sizeH	= Screen.height	* ( m_Ranking2BoardPercentage.y / 100f );
		}

        // With INPUT, the alignment enums and margins are ignored.
        if( m_GuiPosType == GUIPOSITION_TYPE.ALIGN )
        {
            if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.TOP )
            {
                posY = m_GuiPosMargin_v;
            }
            else if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.CENTER )
            {
                // Screen.height / 2 is integer division, so an odd height drops the half pixel.
                // Example: height 720, sizeH 440 and margin 0 give 360 − 220 = 140.
                posY = ( ( Screen.height / 2 ) - ( sizeH / 2f ) + m_GuiPosMargin_v );
            }
            else if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.BOTTOM )
            {
                // The margin is subtracted here, so it moves the board up from the bottom edge.
                posY = Screen.height - sizeH - m_GuiPosMargin_v;
            }

            if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.LEFT )
            {
                posX = m_GuiPosMargin_h;
            }
            else if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.CENTER )
            {
                // Example: width 1280, sizeW 480 and margin 10 give 640 − 240 + 10 = 410.
                posX = ( ( Screen.width / 2 ) - ( sizeW / 2f ) + m_GuiPosMargin_h );
            }
            else if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.RIGHT )
            {
                // The margin pushes the board left from the right edge.
                posX = Screen.width - sizeW - m_GuiPosMargin_h;
            }
        }
        else
        {
            posX = m_Ranking2BoardPosition.x;
            posY = m_Ranking2BoardPosition.y;
        }

        // area1 covers the whole board for the title box. area2 starts m_TitleHeight lower and is
        // that much shorter, for example 440 − 24 = 416 pixels with the defaults.
        Rect area1 = new Rect( posX, posY,              sizeW, sizeH             );
        Rect area2 = new Rect( posX, posY + m_TitleHeight, sizeW, sizeH - m_TitleHeight );

        GUILayout.BeginArea( area1 );
        // The box fills area1 and shows the title; the list is drawn afterwards in area2.
        GUILayout.Box( m_ScoreboardTitle, GUILayout.Width( sizeW ), GUILayout.Height( sizeH ) );
        GUILayout.EndArea();


        //スクロールバーを表示する
        GUILayout.BeginArea( area2 );

        // With no entries, a fixed message is shown instead of the columns.
        if( ranking2Info.ranking2RankData.Count > 0 )
        {
            m_ScrollBarPosition = GUILayout.BeginScrollView( m_ScrollBarPosition, GUILayout.Width( sizeW ), GUILayout.Height( sizeH - m_TitleHeight ) );

            // Columns are laid side by side, each a vertical box listing every entry's value for
            // its field. Rows line up because every column walks the same entries in the same
            // order.
            GUILayout.BeginHorizontal( "box" );
            {
                for( int m = 0; m < m_ColumnList.Count; m ++ )
                {
                    // Hidden columns are skipped here but stay in m_ColumnList, so setting disp on
                    // an entry needs no re-sort.
                    if( m_ColumnList[ m ].disp == false ) continue;

                    GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnList[ m ].size ) );
                    {
                        GUILayout.Label( m_ColumnList[ m ].title );

                        for(int i = 0; i < ranking2Info.ranking2RankData.Count; i++)
                        {
                            string strM = string.Empty;

                            // Each value becomes text through string concatenation; the COMMON
                            // column prints the user name from the entry's common data.
                            switch( m_ColumnList[ m ].indexType )
                            {
                                case GUIINDEX_NUM.RANK:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].rank;
                                    break;
                                case GUIINDEX_NUM.PID:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].principalId;
                                    break;
                                case GUIINDEX_NUM.UID:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].nexUniqueId;
                                    break;
                                case GUIINDEX_NUM.SCORE:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].score;
                                    break;
                                case GUIINDEX_NUM.MISC:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].misc;
                                    break;
                                case GUIINDEX_NUM.COMMON:
                                    strM = string.Empty + ranking2Info.ranking2RankData[ i ].ranking2CommonData.userName;
                                    break;
                                default:
                                    break;
                            }

                            GUILayout.Label( strM );
                        }
                    }
                    GUILayout.EndVertical();
                }                
            }
            GUILayout.EndHorizontal();

            GUILayout.EndScrollView();
        }
        else
        {
            GUILayout.BeginVertical( "box" );
            GUILayout.Label( "None Ranking Result" );
            GUILayout.EndVertical();
        }

        GUILayout.EndArea();
    }

    private void InrRankingGUIError( WiiUNexPlugin.WUNP_RANKING2INFO ranking2Info )
    {
        if( m_GuiSkin != null ) GUI.skin = m_GuiSkin;

        // Unlike InrRankingGUI, this panel always uses the pixel size and m_Ranking2BoardPosition,
        // whatever m_GuiSizeType and m_GuiPosType say.
        Rect area1 = new Rect( m_Ranking2BoardPosition.x, m_Ranking2BoardPosition.y,
            m_Ranking2BoardSize.x, m_Ranking2BoardSize.y );
        Rect area2 = new Rect( m_Ranking2BoardPosition.x, m_Ranking2BoardPosition.y + m_TitleHeight,
            m_Ranking2BoardSize.x, m_Ranking2BoardSize.y - m_TitleHeight );

        GUILayout.BeginArea( area1 );
        GUILayout.Box( m_ScoreboardTitle, GUILayout.Width( m_Ranking2BoardSize.x ), GUILayout.Height( m_Ranking2BoardSize.y ) );
        GUILayout.EndArea();
        

        GUILayout.BeginArea( area2 );
        {
            GUILayout.BeginVertical( "box" );
            GUILayout.Label( "Error Get Ranking" );
            GUILayout.EndVertical();
        }
        GUILayout.EndArea();
    }

    public void ResetGUI()
    {
        // Only the state is reset, so the next RankingGUI(GETRANKING_ARG) call starts a new
        // request. m_Ranking2Info keeps the last result until a later successful fetch replaces
        // it.
        m_GetResultProgress = GETRANKING2_PROGRESS.NONE;
    }

    //--- Core Section ---
    protected override void innerCoreCallback( bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult, ASYNCRESULT assetResult, CORE_ARG coreArg, CALLBACK_CASE callbackCase )
    {
        // Dispatches on coreArg.asyncNum. Where a branch exists, a UNIQUEID case with ret true
        // reissues the request with the login unique ID filled in, and a NONE case with ret true
        // reissues the same argument unchanged. Every other combination, including any ret false,
        // ends the request and calls the caller's callback.
        switch( coreArg.asyncNum )
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKING:
                
                if(      ( callbackCase == CALLBACK_CASE.UNIQUEID ) && ( ret == true ) )
                {
                    //ユニークIDのみで失敗した場合
                    GETRANKING_ARG sendArg1 = (GETRANKING_ARG)coreArg;
                    
                    // The flag is cleared before reissuing so the next pass does not ask
                    // CoreGetUID again; for this operation the ID goes into param.nexUniqueId.
                    sendArg1.uniqueIdUseCurrentLogin    = false;
                    sendArg1.param.nexUniqueId          = GetUid();
                    
                    GetRankingAsync( sendArg1 );
                }
                else if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    GetRankingAsync( (GETRANKING_ARG)coreArg );
                }
                else
                {

					// ERROR is set first and replaced by SUCCESS only once the result is unpacked,
					// so a failed fetch leaves m_Ranking2Info as it was.
					m_GetResultProgress = GETRANKING2_PROGRESS.ERROR;
                
                    WiiUNexPlugin.WUNP_RANKING2INFO getResult = new WiiUNexPlugin.WUNP_RANKING2INFO();

                    // On failure, the callback receives an empty WUNP_RANKING2INFO rather than the
                    // stored one.
                    if( ret == true )
                    {
                        WiiUNexPlugin.Ranking2_GetRankingResult( ref pluginResult, ref getResult );

						m_Ranking2Info		= getResult;
						m_GetResultProgress = GETRANKING2_PROGRESS.SUCCESS;
                    }

                    ( (GETRANKING_ARG)coreArg ).callback( ret, assetResult, getResult );
                }

                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKINGBYLISTPARAM:
                
                // There is no UNIQUEID branch here because this request never looks up the unique
                // ID; it also leaves the GUI state and m_Ranking2Info alone.
                if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    GetRankingByListAsync( (GETRANKINGBYLIST_ARG)coreArg );
                }
                else
                {
                    WiiUNexPlugin.WUNP_RANKING2INFO getResult = new WiiUNexPlugin.WUNP_RANKING2INFO();

                    if( ret == true ) WiiUNexPlugin.Ranking2_GetRankingByListResult( ref pluginResult, ref getResult );

                    ( (GETRANKINGBYLIST_ARG)coreArg ).callback( ret, assetResult, getResult );
                }
                
                break;
            
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTSCORE:
            
                if(      ( callbackCase == CALLBACK_CASE.UNIQUEID ) && ( ret == true ) )
                {
                    //ユニークIDのみで失敗した場合
                    PUTSCORE_ARG sendArg1 = (PUTSCORE_ARG)coreArg;

                    // The unique ID goes into the argument's own uniqueId field before
                    // PutScoreAsync runs again.
                    sendArg1.uniqueIdUseCurrentLogin = false;
                    sendArg1.uniqueId                = GetUid();

                    PutScoreAsync( sendArg1 );
                }
                else if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    PutScoreAsync( (PUTSCORE_ARG)coreArg );
                }
                else
                {
                    ( (PUTSCORE_ARG)coreArg ).callback( ret, assetResult );
                }

                break;
                
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_PUTCOMMONDATA:
                
                if(      ( callbackCase == CALLBACK_CASE.UNIQUEID ) && ( ret == true ) )
                {
                    //ユニークIDのみで失敗した場合
                    PUTCOMMON_ARG sendArg1 = (PUTCOMMON_ARG)coreArg;

                    sendArg1.uniqueIdUseCurrentLogin = false;
                    sendArg1.uniqueId                = GetUid();

                    PutCommonAsync( sendArg1 );
                }
                else if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    PutCommonAsync( (PUTCOMMON_ARG)coreArg );
                }
                else
                {
                    ( (PUTCOMMON_ARG)coreArg ).callback( ret, assetResult );
                }

                break;
            
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCOMMONDATA:
                
                if(      ( callbackCase == CALLBACK_CASE.UNIQUEID ) && ( ret == true ) )
                {
                    //ユニークIDのみで失敗した場合
                    GETCOMMON_ARG sendArg1 = (GETCOMMON_ARG)coreArg;

                    sendArg1.uniqueIdUseCurrentLogin = false;
                    sendArg1.uniqueId                = GetUid();

                    GetCommonAsync( sendArg1 );
                }
                else if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    GetCommonAsync( (GETCOMMON_ARG)coreArg );
                }
                else
                {
                    // Filled from pluginResult only when ret is true; otherwise the caller gets
                    // the default-constructed value.
                    WiiUNexPlugin.WUNP_RANKING2COMMONDATA result1 = new WiiUNexPlugin.WUNP_RANKING2COMMONDATA();

                    if( ret == true ) WiiUNexPlugin.Ranking2_GetCommonDataResult( ref pluginResult, ref result1 );

                    ( (GETCOMMON_ARG)coreArg ).callback( ret, assetResult, result1 );
                }

                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_DELETECOMMONDATA:
                
                if(      ( callbackCase == CALLBACK_CASE.UNIQUEID ) && ( ret == true ) )
                {
                    //ユニークIDのみで失敗した場合
                    DELETECOMMON_ARG sendArg1 = (DELETECOMMON_ARG)coreArg;

                    sendArg1.uniqueIdUseCurrentLogin = false;
                    sendArg1.uniqueId                = GetUid();

                    DeleteCommonAsync( sendArg1 );
                }
                else if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    DeleteCommonAsync( (DELETECOMMON_ARG)coreArg );
                }
                else
                {
                    ( (DELETECOMMON_ARG)coreArg ).callback( ret, assetResult );
                }

                break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RANKING2_GETCATEGORYSETTING:
                
                // Only the NONE retry applies here, and the category setting is unpacked only on
                // success.
                if( ( callbackCase == CALLBACK_CASE.NONE ) && ( ret == true ) )
                {
                    //まだinitialize前に実行した場合
                    GetCategorySettingAsync( (GETCATEGORY_ARG)coreArg );
                }
                else
                {
                    WiiUNexPlugin.WUNP_RANKING2CATEGORYSETTING result1 = new WiiUNexPlugin.WUNP_RANKING2CATEGORYSETTING();

                    if( ret == true ) WiiUNexPlugin.Ranking2_GetCategorySettingResult( ref pluginResult, ref result1 );

                    ( (GETCATEGORY_ARG)coreArg ).callback( ret, assetResult, result1 );
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ランキングのGuideLine対応
    /// </summary>
    /// <param name="type">1:スコア登録 2:個人データ登録 3:個人データ取得 4:個人データ削除 5:ランキング取得 6:カテゴリ設定</param>
    private bool GuidelineSafeRanking2( int type )
    {
        // Logs a warning when one kind of Ranking2 request is sent too often: more than 10 per
        // minute for types 1 to 4, or more than 20 for types 5 and 6. In that case it returns
        // true; it does nothing to the request itself.
        bool ret = false;

        GUIDELINE_ACCESS_FREQUENCY tmpG = new GUIDELINE_ACCESS_FREQUENCY();

        tmpG.type = type;
        // Uses real time since startup, so the game's time scale does not stretch the window.
        tmpG.time = Time.realtimeSinceStartup;

        // The newest entry goes first, so the list stays ordered from newest to oldest as long as
        // real time only moves forward.
        s_SafeGuidelineRanking2List.Insert( 0, tmpG );

        for( int i = 0; i < s_SafeGuidelineRanking2List.Count; i ++ )
        {
            // Cuts at the first entry more than 60 s older than the new one, dropping it and
            // everything after it. Example: times [70, 50, 5] give differences 0, 20 and 65, so
            // only the entry at 5 is removed. The window is shared by all types, while the count
            // below is per type.
            if( ( s_SafeGuidelineRanking2List[ 0 ].time - s_SafeGuidelineRanking2List[ i ].time ) > 60f )
            {
                s_SafeGuidelineRanking2List.RemoveRange( i, ( s_SafeGuidelineRanking2List.Count - i ) );

                break;
            }
        }

        // Counts entries of the current type, including the one just added. For example, the 11th
        // score upload within 60 s gives 11 > 10 and triggers the warning.
        int loopResult = 0;

        for( int i = 0; i < s_SafeGuidelineRanking2List.Count; i ++ )
        {
            if( s_SafeGuidelineRanking2List[ i ].type == type ) loopResult ++;
        }

        // Types 1 to 4 (score and common data) use the limit of 10; types 5 and 6 (ranking and
        // category fetches) use 20.
        if( type < 5 )
        {
            if( loopResult > 10 )
            {
                ret = true;

                switch( type )
                {
                    case 1:
                        WUNC_LOG( "スコア登録頻度が1分間10回を越えています" );
                        break;
                    case 2:
                        WUNC_LOG( "共通データ登録頻度が1分間10回を越えています" );
                        break;
                    case 3:
                        WUNC_LOG( "共通データ取得頻度が1分間10回を越えています" );
                        break;
                    case 4:
                        WUNC_LOG( "共通データ削除頻度が1分間10回を越えています" );
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if( loopResult > 20 )
            {
                ret = true;

                switch( type )
                {
                    case 5:
                        WUNC_LOG( "ランキングデータ取得頻度が1分間20回を越えています" );
                        break;
                    case 6:
                        WUNC_LOG( "カテゴリ設定取得頻度が1分間20回を越えています" );
                        break;
                    default:
                        break;
                }
            }
        }

        return ret;
    }
}
